/*
 * Shows the end-of-game results screen. On Start it reads the run's scores, coins and distance
 * from GameStateManager, adds item-based bonuses, updates the high score, plays music, then spawns
 * the player models and starts their height tweens. Bonus and total values are kept as EncryptUtil
 * DES strings and read back through the private properties, which return 0 while a string is
 * unset. Update then runs a timed count-up over two tweenDuration periods, then sets the final
 * labels and the win, lose or draw animator triggers. Buttons call Confirm, Retry, RemoveCheerUI
 * and ShowShopVigour.
 */
using System;
using UnityEngine;
using Tools;

public class UIGameStatsController : MonoBehaviour
{
    public const string UIKey = "Prefabs/UI/StatsUI_";

    /// <summary>
    /// Set in Start and cleared in OnDestroy.
    /// </summary>
    private static UIGameStatsController instance = null;
    private static int showTimes;

    public GameObject panelCheer;
    public float tweenDuration = 1f;
    public UILabel highScoreLabel;
    public UIPanel panelShare;
    public UILabel totalPointsLabel;
    public UILabel totalEMoneyLabel;
    public UILabel distanceLabel;
    public UILabel leftEMoneyLabel;
    public UILabel rightEMoneyLabel;
    public TweenHeight leftTween;
    public TweenHeight rightTween;
    public GameObject leftPlayer;
    public GameObject rightPlayer;
    public GameObject leftLight;
    public GameObject rightLight;
    public GameObject rightSide;
    public GameObject alpaca;
    public UILabel titleLabel;
    /// <summary>
    /// Holds EncryptDES output; a null or empty string reads as 0 through the matching property.
    /// </summary>
    private string leftBounsEMoneyStr;
    private string rightBonusEMoneyStr;
    private string totalPointsStr;
    private string bonusPointsStr;

    private int LeftBounsEMoney
    {
        get
        {
            return string.IsNullOrEmpty(leftBounsEMoneyStr) ? 0 : EncryptUtil.DecryptDES2Int(leftBounsEMoneyStr);
        }
    }

    private int RightBonusEMoney
    {
        get
        {
            return string.IsNullOrEmpty(rightBonusEMoneyStr) ? 0 : EncryptUtil.DecryptDES2Int(rightBonusEMoneyStr);
        }
    }

    /// <summary>
    /// Read in InvokeShow before anything is written, where the empty-string case makes the running
    /// sum start at 0.
    /// </summary>
    private int TotalPoints
    {
        get
        {
            return string.IsNullOrEmpty(totalPointsStr) ? 0 : EncryptUtil.DecryptDES2Int(totalPointsStr);
        }
    }

    private int BonusPoints
    {
        get
        {
            return string.IsNullOrEmpty(bonusPointsStr) ? 0 : EncryptUtil.DecryptDES2Int(bonusPointsStr);
        }
    }

    /// <summary>
    /// Modes other than Single and TwoPlayers leave the title untouched; InvokeShow runs after the
    /// title is set.
    /// </summary>
    void Start()
    {
        instance = this;
        if (GameAttribute.instance.currentMode == GameAttribute.Mode.Single)
        {
            titleLabel.text = StringManager.Instance.stringMapper.single_mode;
        }
        else if (GameAttribute.instance.currentMode == GameAttribute.Mode.TwoPlayers)
        {
            titleLabel.text = StringManager.Instance.stringMapper.double_mode;
        }
        InvokeShow();
    }

    /// <summary>
    /// Seconds since BeginToShow reset it; compared with tweenDuration to pick the animation phase.
    /// </summary>
    private float time;
    /// <summary>
    /// Set by BeginToShow and cleared once the final phase has written its values, so Update only
    /// works during the count-up.
    /// </summary>
    private bool animating = false;
    void Update()
    {
        if (animating)
        {
            // Values are read again and decrypted every frame rather than cached.
            int leftTotalMoney = GameStateManager.LeftTotalCoin;
            int leftBonus = LeftBounsEMoney;
            int rightTotalMoney = GameStateManager.RightTotalCoin;
            int rightBonus = RightBonusEMoney;
            int bonus = BonusPoints;
            int total = TotalPoints;

            // Keeps each model 4 units below the current tween height, which overrides the y set
            // in BeginToShow from the first animated frame on.
            if (leftPlayer != null)
            {
                Vector3 pos = leftPlayer.transform.localPosition;
                leftPlayer.transform.localPosition = new Vector3(pos.x, leftTween.value - 4, pos.z);
            }

            if (rightPlayer != null && rightTween != null)
            {
                Vector3 pos = rightPlayer.transform.localPosition;
                rightPlayer.transform.localPosition = new Vector3(pos.x, rightTween.value - 4, pos.z);
            }

            // First phase, 0 to tweenDuration: each side's coins-plus-bonus label counts up. With
            // money 100, tweenDuration 1 and time 0.5, the label shows min(100, 51) = 51; the +1
            // makes the first frame show 1 instead of 0.
            if (time < tweenDuration)
            {
                int money = leftTotalMoney + leftBonus;
                // A side with zero money keeps whatever text its label already has.
                if (money > 0)
                {
                    money = Mathf.Min(money, (int)(money * time / tweenDuration + 1));
                    leftEMoneyLabel.text = money.ToString();
                }
                
                money = rightTotalMoney + rightBonus;
                if (money > 0)
                {
                    money = Mathf.Min(money, (int)(money * time / tweenDuration + 1));
                    rightEMoneyLabel.text = money.ToString();
                }
            }
            else if (time <= tweenDuration + tweenDuration)
            {
                // Second phase, up to twice tweenDuration: totals rise from their pre-bonus values
                // by the bonus. With total 200, bonus 30, tweenDuration 1 and time 1.5, points
                // show (int)(0.5 * 30) + 200 = 215.
                if (bonus > 0)
                {
                    totalPointsLabel.text = ((int)((time - tweenDuration) * bonus / tweenDuration) + total).ToString();
                }

                if (leftBonus + rightBonus > 0)
                {
                    totalEMoneyLabel.text = ((int)((time - tweenDuration) * (leftBonus + rightBonus) / tweenDuration) + leftTotalMoney + rightTotalMoney).ToString();
                }
            }
            else
            {
                // Final phase, run once: labels get the exact sums, because the count-up can stop
                // short of them.
                leftEMoneyLabel.text = (leftTotalMoney + leftBonus).ToString();
                rightEMoneyLabel.text = (rightTotalMoney + rightBonus).ToString();

                // A non-null rightPlayer means the two-model layout. The side with more coins plus
                // bonus gets Win and its light; equal sums give both Draw with both lights off.
                if (rightPlayer != null)
                {
                    rightEMoneyLabel.text = (rightTotalMoney + rightBonus).ToString();

                    Animator leftAnimator = leftPlayer.GetComponent<Animator>();
                    Animator rightAnimator = rightPlayer.GetComponent<Animator>();
                    if (leftTotalMoney + leftBonus > rightTotalMoney + rightBonus)
                    {
                        leftAnimator.SetTrigger("Win");
                        rightAnimator.SetTrigger("Lose");

                        NGUITools.SetActive(leftLight, true);
                        NGUITools.SetActive(rightLight, false);
                    }
                    else if (leftTotalMoney + leftBonus < rightTotalMoney + rightBonus)
                    {
                        leftAnimator.SetTrigger("Lose");
                        rightAnimator.SetTrigger("Win");

                        NGUITools.SetActive(leftLight, false);
                        NGUITools.SetActive(rightLight, true);
                    }
                    else
                    {
                        leftAnimator.SetTrigger("Draw");
                        rightAnimator.SetTrigger("Draw");

                        NGUITools.SetActive(leftLight, false);
                        NGUITools.SetActive(rightLight, false);
                    }
                }
                else
                {
                    // With no right model, the left model always gets Win and its light.
                    Animator leftAnimator = leftPlayer.GetComponent<Animator>();
                    leftAnimator.SetTrigger("Win");

                    NGUITools.SetActive(leftLight, true);
                    NGUITools.SetActive(rightLight, false);
                }
                
                totalPointsLabel.text = (bonus + total).ToString();
                totalEMoneyLabel.text = (leftTotalMoney + leftBonus + rightTotalMoney + rightBonus).ToString();

                // Clearing the flag ends all further per-frame work; time still advances once more
                // below.
                animating = false;
            }
            // Advanced after the checks, so the first animated frame uses time 0.
            time += Time.deltaTime;
        }
    }

    public void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Does nothing when GameManager.instance is null, in which case no models spawn and animating
    /// stays false.
    /// </summary>
    private void InvokeShow()
    {
        if (GameManager.instance != null)
        {
            int distance = (int)GameStateManager.TotalDistance;
            PlayerController left = GameManager.instance.GetLeftPlayer();
            if (left != null)
            {
                // TotalPoints is still 0 here because totalPointsStr is unset; the right branch
                // adds its score to this.
                totalPointsStr = EncryptUtil.EncryptDES(TotalPoints + GameStateManager.LeftTotalScore);
                int itemId = GameAttribute.instance.leftId;
                // An ADD_SCORE item gives a percentage of the side's score as bonus points: score
                // 1000 with rate 20 gives (int)(1000 * 20 / 100.0) = 200.
                if (ItemManager.Instance.GetItemEffectTypeById(itemId) == ItemEffectType.ADD_SCORE)
                {
                    int rate = GameAttribute.instance.GetEffectById(itemId);
                    bonusPointsStr = EncryptUtil.EncryptDES((int)(GameStateManager.LeftTotalScore * rate / 100.0f));
                }

                // An ADD_ECOIN item works the same way on the side's coins, stored separately per
                // side.
                if (ItemManager.Instance.GetItemEffectTypeById(itemId) == ItemEffectType.ADD_ECOIN)
                {
                    int rate = GameAttribute.instance.GetEffectById(itemId);
                    leftBounsEMoneyStr = EncryptUtil.EncryptDES((int)(GameStateManager.LeftTotalCoin * rate / 100.0f));
                }
            }

            PlayerController right = GameManager.instance.GetRightPlayer();
            if (right != null)
            {
                // Adds the right score to any left score already stored, so two-player totals are
                // combined.
                totalPointsStr = EncryptUtil.EncryptDES(TotalPoints + GameStateManager.RightTotalScore);
                int itemId = GameAttribute.instance.rightId;
                if (ItemManager.Instance.GetItemEffectTypeById(itemId) == ItemEffectType.ADD_SCORE)
                {
                    int rate = GameAttribute.instance.GetEffectById(itemId);
                    // Unlike the left branch, this adds to the existing bonus, and truncation to
                    // int happens after the addition.
                    bonusPointsStr = EncryptUtil.EncryptDES((int)(BonusPoints + GameStateManager.RightTotalScore * rate / 100.0f));
                }

                if (ItemManager.Instance.GetItemEffectTypeById(itemId) == ItemEffectType.ADD_ECOIN)
                {
                    int rate = GameAttribute.instance.GetEffectById(itemId);
                    rightBonusEMoneyStr = EncryptUtil.EncryptDES((int)(GameStateManager.RightTotalCoin * rate / 100.0f));
                }
            }
            // The high score is checked against points plus bonus, while the points label below
            // starts without the bonus and Update counts it in.
            bool isNewRecord = GameAttribute.instance.UpdateHighScore(TotalPoints + BonusPoints, GameAttribute.instance.currentMode);
            if (isNewRecord)
            {
                NGUITools.SetActive(panelCheer, true);
                AudioManager.instance.PlayMusic("level", 0.3f);
                // Called by name after 3 seconds, so renaming PlayMusic breaks this call; it
                // restarts the track with 1f in place of 0.3f.
                Invoke("PlayMusic", 3);

                AudioManager.instance.PlaySound("win", 0.8f, AudioManager.DefaultPriority);
            }
            else
            {
                AudioManager.instance.StopSound();
                AudioManager.instance.PlayMusic("level", 1f);
            }

            highScoreLabel.text = GameAttribute.instance.GetHighScore(GameAttribute.instance.currentMode).ToString();

            totalPointsLabel.text = (TotalPoints).ToString();
            // Starts at the raw coins; Update adds the bonuses during its count-up.
            totalEMoneyLabel.text = (GameStateManager.LeftTotalCoin + GameStateManager.RightTotalCoin).ToString();
            distanceLabel.text = distance + "M";

            // Passes both sides' coins plus both bonuses, the same sum the final total label
            // shows.
            GameAttribute.instance.ChangeChargeValue(ItemType.E_COIN, GameStateManager.LeftTotalCoin + GameStateManager.RightTotalCoin + LeftBounsEMoney + RightBonusEMoney);
            // The two-player layout shows the right side and hides the alpaca; single play does
            // the reverse and spawns only the left model.
            if (!GameAttribute.instance.isSinglePlay)
            {
                NGUITools.SetActive(rightSide, true);
                NGUITools.SetActive(alpaca, false);
                BeginToShow(Resources.Load(GameAttribute.instance.GetLeftUIPlayerName()) as GameObject, Resources.Load(GameAttribute.instance.GetRightUIPlayerName()) as GameObject);
            }
            else
            {
                NGUITools.SetActive(rightSide, false);
                NGUITools.SetActive(alpaca, true);
                BeginToShow(Resources.Load(GameAttribute.instance.GetLeftUIPlayerName()) as GameObject);
            }
        }
    }

    void PlayMusic()
    {
        AudioManager.instance.PlayMusic("level", 1f);
    }

    /// <summary>
    /// Resets time and sets animating so Update starts the count-up, then spawns the model under
    /// the left tween object at local y 116 - 4 - 6 = 106, z -200. Rotation and scale are copied
    /// from the prefab after parenting, and the layer is matched to the tween's object. In this
    /// single-model case the tween always targets 274.
    /// </summary>
    private void BeginToShow(GameObject leftPlayerPrefab)
    {
        time = 0;
        animating = true;

        int offset = 116;

        leftPlayer = GameObject.Instantiate(leftPlayerPrefab) as GameObject;
        leftPlayer.transform.parent = leftTween.gameObject.transform;
        leftPlayer.transform.localPosition = new Vector3(0, offset - 4 - 6, -200);
        leftPlayer.transform.localRotation = leftPlayerPrefab.transform.localRotation;
        leftPlayer.transform.localScale = leftPlayerPrefab.transform.localScale;
        leftPlayer.layer = leftTween.gameObject.layer;
        leftTween.to = 274;
        leftTween.PlayForward();
    }

    /// <summary>
    /// Same setup for both models, with each tween target chosen from coins plus bonus. The higher
    /// side goes to 274; the other goes to 200 if its sum is above 0, otherwise it keeps its
    /// existing to value. Example: left 50, right 30 gives 274 and 200; a tie at 40 each gives both
    /// 200.
    /// </summary>
    private void BeginToShow(GameObject leftPlayerPrefab, GameObject rightPlayerPrefab)
    {
        time = 0;
        animating = true;

        int leftOffset = 116;
        int rightOffset = 116;

        leftPlayer = GameObject.Instantiate(leftPlayerPrefab) as GameObject;
        leftPlayer.transform.parent = leftTween.gameObject.transform;
        leftPlayer.transform.localPosition = new Vector3(0, leftOffset - 4 - 6, -200);
        leftPlayer.transform.localRotation = leftPlayerPrefab.transform.localRotation;
        leftPlayer.transform.localScale = leftPlayerPrefab.transform.localScale;
        leftPlayer.layer = leftTween.gameObject.layer;

        rightPlayer = GameObject.Instantiate(rightPlayerPrefab) as GameObject;
        rightPlayer.transform.parent = rightTween.gameObject.transform;
        rightPlayer.transform.localPosition = new Vector3(0, rightOffset - 4 - 6, -200);
        rightPlayer.transform.localRotation = rightPlayerPrefab.transform.localRotation;
        rightPlayer.transform.localScale = rightPlayerPrefab.transform.localScale;
        rightPlayer.layer = rightTween.gameObject.layer;

        if (GameStateManager.LeftTotalCoin + LeftBounsEMoney > GameStateManager.RightTotalCoin + RightBonusEMoney)
        {
            leftTween.to = 274;
        }
        else if (GameStateManager.LeftTotalCoin + LeftBounsEMoney > 0)
        {
            leftTween.to = 200;
        }

        if (GameStateManager.LeftTotalCoin + LeftBounsEMoney < GameStateManager.RightTotalCoin + RightBonusEMoney)
        {
            rightTween.to = 274;
        }
        else if (GameStateManager.RightTotalCoin + RightBonusEMoney > 0)
        {
            rightTween.to = 200;
        }

        leftTween.PlayForward();
        rightTween.PlayForward();
    }

    /// <summary>
    /// Calls GameManager.Quit before unloading unused assets.
    /// </summary>
    public void Confirm()
    {
        GameManager.instance.Quit();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unloads unused assets first, then loads the scene named LoadScene.
    /// </summary>
    public void Retry()
    {
        Resources.UnloadUnusedAssets();
        Application.LoadLevel("LoadScene");
    }

    /// <summary>
    /// Destroys the cheer panel shown for a new record.
    /// </summary>
    public void RemoveCheerUI()
    {
        GameObject.Destroy(panelCheer);
    }

    /// <summary>
    /// Spawns the shop UI as a sibling of this object at z -500 with unit scale, and opens tab 5.
    /// </summary>
    public void ShowShopVigour()
    {
        GameObject prefab = Resources.Load("Prefabs/UI/Shop/ShopUI") as GameObject;
        GameObject obj = GameObject.Instantiate(prefab) as GameObject;
        obj.transform.parent = transform.parent;
        obj.transform.localPosition = new Vector3(0, 0, -500);
        obj.transform.localScale = Vector3.one;

        UIShopController shopView = obj.GetComponent<UIShopController>();
        shopView.SetDefaultTab(5);
    }
}
