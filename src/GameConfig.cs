/*
 * Static gameplay tuning: player speed by distance run, obstacle speed and two count values by
 * difficulty, reward values, and a quality hook called from GameAttribute.Awake. The lookups are
 * plain threshold and switch functions over public static fields, which can be reassigned at
 * runtime to retune the game without touching the methods.
 */
using UnityEngine;
public class GameConfig: MonoBehaviour {

	public static bool isRunning = false;

	public const float  Speed_Reward = 9f;
	
	public const int Reward_Single_Value = 200;
	public const int Reward_Muti_Value = 300;
	
	public const int MaxRotateY = 45;
	
	public  const float  OpeningSprintSpeed = 20f;
	
	public const string UIKey = "Prefabs/Player/Player_";
	
	public static float fSinglePlayerLv0Speed = 7f;
	public static float fSinglePlayerLv1Speed = 8f;
	public static float fSinglePlayerLv2Speed = 8.5f;
	
	public static float fMultiPlayerLv0Speed = 6f;
	public static float fMultiPlayerLv1Speed = 6.5f;
	public static float fMultiPlayerLv2Speed = 7f;

	public static float fObstacleSpeedVeasy = 5f;
	public static float fObstacleSpeedEasy = 5f;
	public static float fObstacleSpeedNormal = 5f;
	public static float fObstacleSpeedHard = 8f;

	/// <summary>
	/// Vector3 is a struct, so callers of GetLiandianCount get copies and cannot change these
	/// fields through them.
	/// </summary>
	public static Vector3 v3LiandianCounVeasy = new Vector3(1, 1, 1);
	public static Vector3 v3LiandianCounEasy = new Vector3(1, 2, 3);
	public static Vector3 v3LiandianCounNormal = new Vector3(2, 3, 5);
	public static Vector3 v3LiandianCounHard = new Vector3(3, 5, 7);

	public static int iCapingCountVeasy = 3;
	public static int iCapingCountEasy = 3;
	public static int iCapingCountNormal = 3;
	public static int iCapingCountHard = 6;

	public static float runDistanceVeasyToEasyForSinglePlayer = 300;
	public static float runDistanceEasyToNormalForSinglePlayer = 1100;
	public static float runDistanceNormalToHardForSinglePlayer = 2000;

	public static float runDistanceStupidToVeasyForMultiPlayer = 300;
	public static float runDistanceVeasyToEasyForMultiPlayer = 600;
	public static float runDistanceEasyToNormalForMultiPlayer = 1400;
	public static float runDistanceNormalToHardForMultiPlayer = 2300;


	public static float runDistanceEasyToNormalForReward = 50;
	public static float runDistanceNormalToHardForReward = 150;

	/// <summary>
	/// Distances at which GetPlayerSpeed steps up; a distance equal to a threshold still gets the
	/// lower speed.
	/// </summary>
	public static float runDistanceLv1SpeedForSinglePlayer = 300;
	public static float runDistanceLv2SpeedForSinglePlayer = 1200;
	public static float runDistanceLv1SpeedForMultiPlayer = 600;
	public static float runDistanceLv2SpeedForMultiPlayer = 1550;

	/// <summary>
	/// Reads GameAttribute.instance.isSinglePlay, so GameAttribute must have run Start first. In
	/// single play 300 gives 7, 301 gives 8 and 1201 gives 8.5; multiplayer uses thresholds 600 and
	/// 1550 with speeds 6, 6.5 and 7.
	/// </summary>
	public static float GetPlayerSpeed(float currentDistance) {
		if (GameAttribute.instance.isSinglePlay) {
			if (currentDistance <= runDistanceLv1SpeedForSinglePlayer) {
				return fSinglePlayerLv0Speed;
			} else if (currentDistance <= runDistanceLv2SpeedForSinglePlayer) {
				return fSinglePlayerLv1Speed;
			}
			return fSinglePlayerLv2Speed;
		}

		if (currentDistance <= runDistanceLv1SpeedForMultiPlayer) {
			return fMultiPlayerLv0Speed;
		} else if (currentDistance <= runDistanceLv2SpeedForMultiPlayer) {
			return fMultiPlayerLv1Speed;
		}
		return fMultiPlayerLv2Speed;
	}

	/// <summary>
	/// Levels outside the four cases fall back to the Easy value.
	/// </summary>
	public static float GetObstacleSpeed(GameLevel level) {
		switch(level) {
		case GameLevel.Veasy: return fObstacleSpeedVeasy;
		case GameLevel.Easy: return fObstacleSpeedEasy;
		case GameLevel.Normal: return fObstacleSpeedNormal;
		case GameLevel.Hard: return fObstacleSpeedHard;
		}
		return fObstacleSpeedEasy;
	}

	/// <summary>
	/// Same Easy fallback; each level holds three values, e.g. 2, 3 and 5 for Normal.
	/// </summary>
	public static Vector3 GetLiandianCount(GameLevel level) {
		switch(level) {
		case GameLevel.Veasy: return v3LiandianCounVeasy;
		case GameLevel.Easy: return v3LiandianCounEasy;
		case GameLevel.Normal: return v3LiandianCounNormal;
		case GameLevel.Hard: return v3LiandianCounHard;
		}
		return v3LiandianCounEasy;
	}

	/// <summary>
	/// Hard gives 6, while the other named levels and the fallback give 3.
	/// </summary>
	public static int GetCapingCount(GameLevel level) {
		switch(level) {
		case GameLevel.Veasy: return iCapingCountVeasy;
		case GameLevel.Easy: return iCapingCountEasy;
		case GameLevel.Normal: return iCapingCountNormal;
		case GameLevel.Hard: return iCapingCountHard;
		}
		return iCapingCountEasy;
	}









	#region "画质设置"
	
	public static void SetGameQuality() {

	}
	
	#endregion
}
