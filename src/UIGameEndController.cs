/*
 * Runs the game-over screen. Start totals the score and distance, decides which side died and
 * works out how many respawns remain; ShowModel then spawns the character models in death and
 * celebration poses. From here the player can quit to the stats UI, pay to respawn, or share, and
 * a successful share reply grants one free respawn. The static instance lets game code push new
 * results through GameEnd while the screen is open. Respawn cost and availability come from
 * respawnMoneyArray, indexed by the dead player's respawnTimes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGameEndController : MonoBehaviour {
    public GameObject                   leftPlayer;
    public GameObject                   rightPlayer;

    public GameObject                   leftLight;
    public GameObject                   rightLight;

    public GameObject                   root;
    public GameObject                   alpaca;

    public UILabel                      pointsLabel;
    public UILabel                      distanceLabel;

    public GameObject                   respawnBtnObj;
    public GameObject                   grayBtnObj;

    public UILabel                      labelShare;

    public GameObject                   panelShare;
    public GameObject                   Control_Share;

    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null whenever no end screen exists.
    /// </summary>
    public static UIGameEndController   instance       = null;

    /// <summary>
    /// Respawn prices by respawn count: one zero per free life granted by the item effect, followed
    /// by respawnMoney.
    /// </summary>
    private List<int>                   respawnMoneyArray;
    /// <summary>
    /// Base prices. ConfirmRespawn charges half of each, so 2, 4, 8, 16 and 32.
    /// </summary>
    private int[]                       respawnMoney   = {
        4, 8, 16, 32, 64
    };

    /// <summary>
    /// Decides which side is shown dead and whose respawn count and price are used; it stays true
    /// when there is no left player.
    /// </summary>
    private bool                        _isLeftPlayerDead = true;

    private void Start() {
        instance                        = this;
        AudioManager.instance.PlaySound("lose", 0.8f, AudioManager.DefaultPriority, false);

        respawnMoneyArray               = new List<int>();

        NGUITools.SetActive(alpaca, false);

        if (Config.hasShare2Weixin) { // Already shared
            labelShare.text             = StringManager.Instance.stringMapper.share;
        }

        // Without a GameManager, the labels, buttons and models are left as they are in the scene.
        if (GameManager.instance != null) {
            // Distance is truncated to an int for display.
            int distance             = (int)GameStateManager.TotalDistance;
            int points               = 0;
            PlayerController leftPlayer = GameManager.instance.GetLeftPlayer();
            if (leftPlayer != null) {
                // Each present player's score counts. An ADD_SCORE item adds its percentage,
                // truncated; for example, a score of 1000 with 20 adds 200, for a total of 1200.
                points              += GameStateManager.LeftTotalScore;
                int leftId           = GameAttribute.instance.leftId;
                if (ItemManager.Instance.GetItemEffectTypeById(leftId) == ItemEffectType.ADD_SCORE) {
                    int percentage          = GameAttribute.instance.GetEffectById(leftId);
                    int add                 = (int)(GameStateManager.LeftTotalScore * percentage / 100.0f);
                    points                 += add;
                }
                // Only the left player's state is read; the right side is treated as dead whenever
                // the left one is alive.
                _isLeftPlayerDead   = leftPlayer.isDead;
            }
            PlayerController rightPlayer = GameManager.instance.GetRightPlayer();
            if (rightPlayer != null) {
                points              += GameStateManager.RightTotalScore;
                int rightId          = GameAttribute.instance.rightId;
                if (ItemManager.Instance.GetItemEffectTypeById(rightId) == ItemEffectType.ADD_SCORE) {
                    int percentage          = GameAttribute.instance.GetEffectById(rightId);
                    int add                 = (int)(GameStateManager.RightTotalScore * percentage / 100.0f);
                    points                 += add;
                }
            }

            pointsLabel.text    = points.ToString();
            distanceLabel.text  = distance.ToString();

            // init respawnMoneyArray
            if (_isLeftPlayerDead) {
                // A FREE_LIFE item prepends that many free respawns; for example, 2 gives 0, 0, 4,
                // 8, 16, 32, 64.
                int leftId = GameAttribute.instance.leftId;
                if (ItemManager.Instance.GetItemEffectTypeById(leftId) == ItemEffectType.FREE_LIFE) {
                    int free = GameAttribute.instance.GetEffectById(leftId);
                    for (int i = 0; i < free; i++) {
                        respawnMoneyArray.Add(0);
                    }
                }

                respawnMoneyArray.AddRange(respawnMoney);

                // init respawnBtnObj and grayBtnObj
                if (leftPlayer.respawnTimes < respawnMoneyArray.Count) {
                    // The respawn button stays active while respawnTimes is still a valid index.
                    // With no free life this allows five respawns, after which the grey button
                    // replaces it.
                    NGUITools.SetActive(grayBtnObj, false);
                    NGUITools.SetActive(respawnBtnObj, true);
                } else {
                    NGUITools.SetActive(grayBtnObj, true);
                    NGUITools.SetActive(respawnBtnObj, false);
                }
            } else if (rightPlayer != null) {
                // Same setup, using the right player's item and respawn count, when the left
                // player survived.
                int rightId = GameAttribute.instance.rightId;
                if (ItemManager.Instance.GetItemEffectTypeById(rightId) == ItemEffectType.FREE_LIFE) {
                    int free = GameAttribute.instance.GetEffectById(rightId);
                    for (int i = 0; i < free; i++) {
                        respawnMoneyArray.Add(0);
                    }
                }

                respawnMoneyArray.AddRange(respawnMoney);
                // init respawnBtnObj and grayBtnObj
                if (rightPlayer.respawnTimes < respawnMoneyArray.Count) {
                    NGUITools.SetActive(grayBtnObj, false);
                    NGUITools.SetActive(respawnBtnObj, true);
                } else {
                    NGUITools.SetActive(grayBtnObj, true);
                    NGUITools.SetActive(respawnBtnObj, false);
                }
            }

            StartCoroutine("ShowModel");
        }
    }

    void OnDestroy() {
        instance                        = null;
    }


    private IEnumerator ShowModel() {
        // WaitForSeconds uses scaled time, so multiplying by Time.timeScale keeps the real delay
        // near 0.1 s while the scale is above zero.
        yield return new WaitForSeconds(0.1f * Time.timeScale);

        // Begin to instantiate
        if (!GameAttribute.instance.isSinglePlay) {
            // Single play loads only the left model; every other case uses the two-prefab
            // overload.
            BeginToShow(Resources.Load(GameAttribute.instance.GetLeftUIPlayerName()) as GameObject, Resources.Load(GameAttribute.instance.GetRightUIPlayerName()) as GameObject);
        } else {
            BeginToShow(Resources.Load(GameAttribute.instance.GetLeftUIPlayerName()) as GameObject);
        }

        yield return 0;
    }

    private void BeginToShow(GameObject leftPlayerPrefab) {
        leftPlayer                      = GameObject.Instantiate(leftPlayerPrefab);
        leftPlayer.transform.parent     = root.transform;
        // Copies the prefab's local transform after parenting, so the instance keeps its authored
        // placement under root; the top object also takes root's layer.
        leftPlayer.transform.localPosition  = leftPlayerPrefab.transform.localPosition;
        leftPlayer.transform.localRotation  = leftPlayerPrefab.transform.localRotation;
        leftPlayer.transform.localScale     = leftPlayerPrefab.transform.localScale;
        leftPlayer.layer                = root.layer;

        Animator leftAnimator           = leftPlayer.GetComponent<Animator>();
        Item leftItem                   = ItemManager.Instance.GetItemById(GameAttribute.instance.leftId);
        // Body type, and then item IDs 301 and 302, choose a fixed pose; any other item keeps the
        // prefab's transform.
        if (leftItem.type == ItemType.MALE) {
            leftPlayer.transform.localPosition = new Vector3(-100, -204, -200);
            leftPlayer.transform.localRotation = Quaternion.Euler(new Vector3(20, 180, 0));
        } else if (leftItem.type == ItemType.FEMALE) {
            leftPlayer.transform.localPosition = new Vector3(-100, -170, -200);
            leftPlayer.transform.localRotation = Quaternion.Euler(new Vector3(20, 180, 0));
        } else if (leftItem.id == 301) {
            leftPlayer.transform.localPosition = new Vector3(-120, -150, -200);
            leftPlayer.transform.localRotation = Quaternion.Euler(new Vector3(10, 180, 0));
            leftPlayer.transform.localScale    = new Vector3(180, 180, 180);
        } else if (leftItem.id == 302) {
            leftPlayer.transform.localPosition = new Vector3(-180, -160, -200);
            leftPlayer.transform.localRotation = Quaternion.Euler(new Vector3(10, 180, 0));
            leftPlayer.transform.localScale    = new Vector3(160, 160, 160);
        }

        // Switches to the Dead state with no blend time, starting 60 percent of the way through
        // its clip.
        leftAnimator.CrossFade("Dead", 0.0f, -1, 0.6f);
        // In single play, only the left side is lit.
        NGUITools.SetActive(alpaca, true);
        NGUITools.SetActive(leftLight, true);
        NGUITools.SetActive(rightLight, false);
    }

    private void BeginToShow(GameObject leftPlayerPrefab, GameObject rightPlayerPrefab) {
        leftPlayer                      = GameObject.Instantiate(leftPlayerPrefab);
        leftPlayer.transform.parent     = root.transform;
        leftPlayer.transform.localPosition  = leftPlayerPrefab.transform.localPosition;
        leftPlayer.transform.localRotation  = leftPlayerPrefab.transform.localRotation;
        leftPlayer.transform.localScale     = leftPlayerPrefab.transform.localScale;

        leftPlayer.layer                = root.layer;

        rightPlayer                     = GameObject.Instantiate(rightPlayerPrefab);
        rightPlayer.transform.parent    = root.transform;
        rightPlayer.transform.localPosition = rightPlayerPrefab.transform.localPosition;
        rightPlayer.transform.localRotation = rightPlayerPrefab.transform.localRotation;
        rightPlayer.transform.localScale    = rightPlayerPrefab.transform.localScale;

        rightPlayer.layer               = root.layer;

        Animator leftAnimator           = leftPlayer.GetComponent<Animator>();
        Animator rightAnimator          = rightPlayer.GetComponent<Animator>();

        // The dead side gets the death pose and the light. The other side celebrates only in
        // TwoPlayers mode; otherwise it keeps its prefab pose.
        if (_isLeftPlayerDead) {
            Item leftItem               = ItemManager.Instance.GetItemById(GameAttribute.instance.leftId);
            if (leftItem.type == ItemType.MALE) {
                leftPlayer.transform.localPosition = new Vector3(-100, -204, -200);
                leftPlayer.transform.localRotation = Quaternion.Euler(new Vector3(20, 180, 0));
            } else if (leftItem.type == ItemType.FEMALE) {
                leftPlayer.transform.localPosition = new Vector3(-100, -170, -200);
                leftPlayer.transform.localRotation = Quaternion.Euler(new Vector3(20, 180, 0));
            } else if (leftItem.id == 301) {
                leftPlayer.transform.localPosition = new Vector3(-120, -150, -200);
                leftPlayer.transform.localRotation = Quaternion.Euler(new Vector3(10, 180, 0));
                leftPlayer.transform.localScale    = new Vector3(180, 180, 180);
            } else if (leftItem.id == 302) {
                leftPlayer.transform.localPosition = new Vector3(-180, -160, -200);
                leftPlayer.transform.localRotation = Quaternion.Euler(new Vector3(10, 180, 0));
                leftPlayer.transform.localScale    = new Vector3(160, 160, 160);
            }



            leftAnimator.CrossFade("Dead", 0.0f, -1, 0.6f);

            if (GameAttribute.instance.currentMode == GameAttribute.Mode.TwoPlayers) {
                rightPlayer.transform.localPosition     = new Vector3(150, -170, -200);
                rightPlayer.transform.localRotation     = Quaternion.Euler(new Vector3(0, 180, 0));
                rightAnimator.SetTrigger("Happy");
            }
            NGUITools.SetActive(leftLight, true);
            NGUITools.SetActive(rightLight, false);
        } else {
            // The left player survived, so it celebrates and the light moves to the right side.
            leftPlayer.transform.localPosition  = new Vector3(-150, -180, -200);
            leftPlayer.transform.localRotation  = Quaternion.Euler(new Vector3(0, 180, 0));
            leftAnimator.SetTrigger("Happy");

            // The right model is posed dead only in TwoPlayers mode.
            if (GameAttribute.instance.currentMode == GameAttribute.Mode.TwoPlayers) {
                Item rightItem               = ItemManager.Instance.GetItemById(GameAttribute.instance.rightId);
                if (rightItem.type == ItemType.MALE) {
                    rightPlayer.transform.localPosition = new Vector3(210, -190, -200);
                    rightPlayer.transform.localRotation = Quaternion.Euler(new Vector3(10, 180, 0));
                } else if (rightItem.type == ItemType.FEMALE) {
                    rightPlayer.transform.localPosition = new Vector3(210, -165, -200);
                    rightPlayer.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                } else if (rightItem.id == 301) {
                    rightPlayer.transform.localPosition = new Vector3(170, -170, -200);
                    rightPlayer.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                } else if (rightItem.id == 302) {
                    rightPlayer.transform.localPosition = new Vector3(130, -170, -200);
                    rightPlayer.transform.localRotation = Quaternion.Euler(new Vector3(10, 180, 0));
                    rightPlayer.transform.localScale    = new Vector3(160, 160, 160);
                }
                rightAnimator.CrossFade("Dead", 0.0f, -1, 0.6f);
            }
            NGUITools.SetActive(leftLight, false);
            NGUITools.SetActive(rightLight, true);
        }
    }

    /// <summary>
    /// Lets game code refresh an open end screen with new results and rebuild both models; it does
    /// nothing when no end screen exists.
    /// </summary>
    public static void GameEnd(GameObject leftPlayerPrefab, GameObject rightPlayerPrefab, bool isLeftPlayerDead, int points, int distance) {
        if (instance != null) {
            instance.pointsLabel.text               = points.ToString();
            instance.distanceLabel.text             = distance.ToString();
            instance._isLeftPlayerDead              = isLeftPlayerDead;
            instance.BeginToShow(leftPlayerPrefab, rightPlayerPrefab);
        }
    }

    public void DiscardRespawn() {
        // Clear all runnerSystem
        GameManager.instance.runnerSystem.Clear();

        // Redirect to main menu
        GUIController.instance.EnableStatsUI();
        // Frees assets that are no longer referenced once the run has been cleared.
        Resources.UnloadUnusedAssets();
    }

    public void Respawn() {
        // Reads the dead side's respawn count to price the next respawn.
        int respawn = GameManager.instance.GetLeftPlayer().respawnTimes;
        if (!_isLeftPlayerDead) {
            respawn = GameManager.instance.GetRightPlayer().respawnTimes;
        }
        // The first respawn while the flag is false skips the confirmation. The flag then stays
        // set, so later respawns ask first.
        if (!Config.isNeedShowRespawnAlert) {
            Config.isNeedShowRespawnAlert       = true;
            ConfirmRespawn();
        } else {
            // Shows half the array value, matching what ConfirmRespawn charges; for example, a
            // count of 1 with no free lives shows 4.
            GameAttribute.ShowAlert(string.Format(StringManager.Instance.stringMapper.sure_to_respawn, respawnMoneyArray[respawn] / 2), StringManager.Instance.stringMapper.ok, new EventDelegate(ConfirmRespawn));
        }
    }

    public void ConfirmRespawn() {
        int respawn = GameManager.instance.GetLeftPlayer().respawnTimes;
        if (!_isLeftPlayerDead) {
            respawn = GameManager.instance.GetRightPlayer().respawnTimes;
        }
        // Integer halving of the negated price means free lives charge 0, and a price of 8 charges
        // 4. When ChangeChargeValue returns false, the no_money alert offers BuyItem and nothing
        // else changes.
        if (!GameAttribute.instance.ChangeChargeValue(ItemType.RMB, (-respawnMoneyArray[respawn]) / 2)) {
            GameAttribute.ShowAlert(StringManager.Instance.stringMapper.no_money, StringManager.Instance.stringMapper.ok, new EventDelegate(PlatformManager.instance.BuyItem));
        } else {
            if (_isLeftPlayerDead) {
                // The count is raised before respawning, so the next price comes from the
                // following index.
                GameManager.instance.GetLeftPlayer().respawnTimes++;
            } else {
                GameManager.instance.GetRightPlayer().respawnTimes++;
            }
            GameManager.instance.Respawn();
            GUIController.instance.CloseEndUI();
        }
        // Runs on both the paid and the unpaid path.
        Resources.UnloadUnusedAssets();
    }

    public void Share() {
        NGUITools.SetActive(panelShare, true);
        // The share panel shows the same points text as this screen.
        panelShare.GetComponent<UIShareController>().labelPoints.text = pointsLabel.text;
    }

    private IEnumerator PostWXScreenshot() {
        // Waits for the frame to finish rendering, so ReadPixels captures the complete screen.
        yield return new WaitForEndOfFrame();

        var width                           = Screen.width;
        var height                          = Screen.height;
        var tex                             = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Copies the whole screen into the texture, and Apply commits the pixels before the
        // texture is sent.
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        yield return 0;

        GameAttribute.DismissLoading();
        WeiXinManager.Instance.ChangeScene(WeiXinManager.WXScene.WXSceneTimeline);
        // Sends the screenshot to the timeline scene with onRespResult as the reply handler; the
        // texture is destroyed as soon as SendImage returns.
        WeiXinManager.Instance.SendImage(tex, onRespResult);
        Object.Destroy(tex);
    }

    public void onRespResult(string ret) {
        if (Config.hasShare2Weixin) {  // Already rewarded
            return;
        }
        // Only the reply "0" counts as success. It marks the share as done and respawns without
        // charging or raising respawnTimes.
        if (!string.IsNullOrEmpty(ret) && ret.Equals("0")) {
            Config.hasShare2Weixin = true;
            GameManager.instance.Respawn();

            GUIController.instance.CloseEndUI();
        }
    }
}
