/*
 * Keeps accumulated totals in static state. The distance and each side's score and coin are held
 * only as strings produced by EncryptUtil; they are decoded on every read and re-encoded on every
 * Plus call. The Total properties add the live distance or player values from GameManager when
 * those exist. Reset returns the strings and both PlayerState records to their starting values.
 */
using UnityEngine;
using Tools;

public class GameStateManager
{
    public static float Distance
    {
        get
        {
            // A null or empty string reads as 0, so a reset or never-set value needs no decoding.
            if(string.IsNullOrEmpty(distanceStr))
                return 0;
            return (float)EncryptUtil.DecryptDES2Double(distanceStr);
        }
    }

    public static float TotalDistance
    {
        get
        {
            // Without a GameManager instance only the stored distance is reported.
            if(GameManager.instance != null)
                return Distance + GameManager.instance.GetDisplayDistance();
            return Distance;
        }
    }

    /// <summary>
    /// Decodes the current value, adds dis and stores the encoded sum, so each call performs one
    /// decode and one encode.
    /// </summary>
    public static void PlusDistance(double dis)
    {
        distanceStr = EncryptUtil.EncryptDES(Distance + dis);
    }

    public static int LeftTotalScore
    {
        get
        {
            // Live score is added only when both GameManager and its left player exist; the other
            // three totals follow the same pattern.
            if(GameManager.instance != null && GameManager.instance.GetLeftPlayer() != null)
                return leftPlayerState.Score + GameManager.instance.GetLeftPlayer().Score;
            return leftPlayerState.Score;
        }
    }

    public static int LeftTotalCoin
    {
        get
        {
            if(GameManager.instance != null && GameManager.instance.GetLeftPlayer() != null)
                return leftPlayerState.Coin + GameManager.instance.GetLeftPlayer().Coin;
            return leftPlayerState.Coin;
        }
    }

    public static int RightTotalScore
    {
        get
        {
            if(GameManager.instance != null && GameManager.instance.GetRightPlayer() != null)
                return rightPlayerState.Score + GameManager.instance.GetRightPlayer().Score;
            return rightPlayerState.Score;
        }
    }

    public static int RightTotalCoin
    {
        get
        {
            if(GameManager.instance != null && GameManager.instance.GetRightPlayer() != null)
                return rightPlayerState.Coin + GameManager.instance.GetRightPlayer().Coin;
            return rightPlayerState.Coin;
        }
    }

	/// <summary>
	/// Null means zero distance; Distance decodes it on each read.
	/// </summary>
	public static string distanceStr = null;

    public static PlayerState leftPlayerState = new PlayerState();
    public static PlayerState rightPlayerState = new PlayerState();

    public static void Reset()
    {
        distanceStr = null;
        leftPlayerState.Reset();
        rightPlayerState.Reset();
    }

    /// <summary>
    /// Reset restores life to 1 and respawnTimes to 0 and clears score and coin, but powerType and
    /// powerupStartTime keep their values.
    /// </summary>
    public class PlayerState
    {
        public int life = 1;
        public int respawnTimes = 0;

        public PowerUpType powerType;
        public float powerupStartTime;

        public string scoreStr = null;
        public int Score
        {
            get
            {
                if(string.IsNullOrEmpty(scoreStr))
                    return 0;
                return EncryptUtil.DecryptDES2Int(scoreStr);
            }
        }

        /// <summary>
        /// Example: with Score 40, PlusScore(5) stores the encoding of 45, and a negative argument
        /// lowers the total.
        /// </summary>
        public void PlusScore(int score)
        {
            scoreStr = EncryptUtil.EncryptDES(Score + score);
        }

        public string coinStr = null;
        public int Coin
        {
            get
            {
                if(string.IsNullOrEmpty(coinStr))
                    return 0;
                return EncryptUtil.DecryptDES2Int(coinStr);
            }
        }

        public void PlusCoin(int coin)
        {
            coinStr = EncryptUtil.EncryptDES(Coin + coin);
        }

        public void Reset()
        {
            life = 1;
            respawnTimes = 0;

            scoreStr = null;
            coinStr = null;
        }
    }
}
