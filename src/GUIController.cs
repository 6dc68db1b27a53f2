/*
 * Routes game events to the UI. It is a scene-wide singleton reached through the static instance,
 * and it forwards most run-time updates to the UIGameRunController: power-ups, player info, tips,
 * distance and countdown. It also keeps the reward bar value, activating the first RewardValue
 * progress items. It creates and destroys overlay screens loaded from Resources under rootUI.
 * EnableEndUI adds an end screen only when neither an end nor a stats screen is present, and
 * EnableStatsUI removes any end screen before adding its own.
 */
using UnityEngine;

public class GUIController : MonoBehaviour {

    /// <summary>
    /// Assigned in Start, so callers running before this component's Start see null.
    /// </summary>
    public static GUIController instance;

    public GameObject rootUI;

    public GameObject pauseUI;

    public GameObject startShopUI;

	public UIGameRunController runUIController;

    /// <summary>
    /// Hold the end and stats screens currently shown, or null when none; EnableEndUI checks both
    /// before creating anything.
    /// </summary>
    GameObject endGameUI;
    GameObject statsUI;

    /// <summary>
    /// Replaced by ShowRewardTutorial with a fresh instance and cleared by HideRewardTutorial.
    /// </summary>
    public GameObject shakeTutorial;

    void Start()
    {
        instance = this;
    }

    private void OnPause()
    {
        runUIController.PausePlayScaleEffect();
    }

    private void OnResume()
    {
        runUIController.ResumePlayScaleEffect();
    }

    public void Init()
    {
        NGUITools.SetActive(startShopUI, false);
        runUIController.InitUI();
    }

    public void StartGameUI()
    {
        runUIController.GameStart();
    }

    public void ShowStartShopUI()
    {
        NGUITools.SetActive(startShopUI,true);
        // The shop controller is looked up among the children and re-initialized every time the
        // shop is shown.
        startShopUI.GetComponentInChildren<UIGameStartShopController>().Init();
    }

    /// <summary>
    /// Hiding the pre-run shop here also calls GameManager.StartGame, so this is the step that
    /// begins play after the shop.
    /// </summary>
    public void CloseStartShopUI()
    {
        NGUITools.SetActive(startShopUI,false);
        GameManager.instance.StartGame();
    }

    /// <summary>
    /// Any controller that is not the left player, including null, is treated as the right player;
    /// the three methods below use the same dispatch.
    /// </summary>
    public void StartUsePowerUp(PlayerController pc)
    {
	    if(pc == GameManager.instance.GetLeftPlayer())
        {
            runUIController.LeftPlayerStartPowerUp();
        }
        else
        {
            runUIController.RightPlayerStartPowerUp();
        }
    }

    public void EndUsePowerUp(PlayerController pc) 
    {
        if(pc == GameManager.instance.GetLeftPlayer())
        {
            runUIController.LeftPlayerEndPowerUp();
        }
        else
        {
            runUIController.RightPlayerEndPowerUp();
        }
    }

    public void StartUseOpenPowerUp(PlayerController pc)
    {
        if(pc == GameManager.instance.GetLeftPlayer())
        {
            runUIController.LeftPlayerStartOpeningPowerUp(pc);
        }
        else
        {
            runUIController.RightPlayerStartOpeningPowerUp(pc);
        }
    }

    public void EndUseOpenPowerUp(PlayerController pc)
    {
        if(pc == GameManager.instance.GetLeftPlayer())
        {
            runUIController.LeftPlayerEndOpenPowerUp(pc);
        }
        else
        {
            runUIController.RightPlayerEndOpenPowerUp(pc);
        }
    }

    public void UpdateLeftPlayerInfo()
    {
        runUIController.UpdateLeftPlayerInfo();
    }

    public void UpdateRightPlayerInfo()
    {
        runUIController.UpdateRightPlayerInfo();
    }

    // Reward System
    int _rewardValue = -1;
    /// <summary>
    /// _rewardValue starts at -1, so the first UpdateRewardValue call, even with 0, passes the
    /// equality check and sets every progress item.
    /// </summary>
    public int RewardValue { get { return _rewardValue; } }

    /// <summary>
    /// Accepts the increase only if the sum is at most 10; otherwise nothing changes and false is
    /// returned. Example: at 8, adding 3 gives 11 and returns false, while adding 2 stores 10,
    /// punches the Bar child and returns true. The stored value can end lower than the sum because
    /// UpdateRewardValue clamps it to the number of progress items.
    /// </summary>
    public bool AddRewardValue(int value)
    {
        if((_rewardValue + value) <= 10)
        {
            UpdateRewardValue(_rewardValue + value);
            iTween.PunchScale(runUIController.reward.transform.Find("Bar").gameObject, new Vector3(0.3f, 0.3f, 1),0.7f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Skips the limit check of AddRewardValue; with fewer than 10 progress items the clamp lowers
    /// the result.
    /// </summary>
    public void FullRewardValue()
    {
        UpdateRewardValue(10);
        iTween.PunchScale(runUIController.reward.transform.Find("Bar").gameObject, new Vector3(0.3f, 0.3f, 1),0.7f);
    }

    /// <summary>
    /// Clamps to 0 through progressItems.Length and returns early when the value is unchanged.
    /// Otherwise it activates item i exactly when i is below the value. Example: 3 with 10 items
    /// shows items 0 to 2 and hides the other seven.
    /// </summary>
    public void UpdateRewardValue(int value)
    {
        if(value < 0)
            value = 0;
        if(value >= runUIController.progressItems.Length)
            value = runUIController.progressItems.Length;

        if(value == _rewardValue) return;

        _rewardValue = value;

        for(int i = 0; i < runUIController.progressItems.Length; i++)
        {
            NGUITools.SetActive(runUIController.progressItems[i], i < _rewardValue);
        }
    }

    public void EnablePauseUI()
    {
        NGUITools.SetActive(pauseUI,true);
    }

    public void DisablePauseUI()
    {
        NGUITools.SetActive(pauseUI,false);
    }

    /// <summary>
    /// Repeated calls do nothing while either screen is up.
    /// </summary>
    public void EnableEndUI()
    {
        if(endGameUI == null && statsUI == null) // avoid override & stats can contain the end UI
        {
            endGameUI = NGUITools.AddChild(rootUI , Resources.Load("Prefabs/UI/EndUI") as GameObject); 
        }
    }

    /// <summary>
    /// Deactivated first because Destroy only takes effect at the end of the frame; clearing the
    /// field lets EnableEndUI create a new screen later.
    /// </summary>
    public void CloseEndUI()
    {
        if(endGameUI != null)
        {
            NGUITools.SetActive(endGameUI, false);
            GameObject.Destroy(endGameUI);
            endGameUI = null;
        }
    }

    /// <summary>
    /// Once assigned, statsUI blocks EnableEndUI until CloseStatsUI clears it.
    /// </summary>
    public void EnableStatsUI()
    {
        // we destroy the endgame UI during the stats UI
        if(endGameUI != null)
        {
            NGUITools.SetActive(endGameUI, false);
            GameObject.Destroy(endGameUI);
            endGameUI = null;
        }

		// slow down before enabling endgame UI
		GameManager.instance.SetGameSpeed(1f);

		// graph ui
        statsUI = NGUITools.AddChild(rootUI , Resources.Load("Prefabs/UI/StatsUI") as GameObject); 
    }

    public void CloseStatsUI()
    {
        if(statsUI != null)
        {
            NGUITools.SetActive(statsUI, false);
            GameObject.Destroy(statsUI);
            statsUI = null;
        }
    }

    /// <summary>
    /// Scale is set after parenting because assigning transform.parent keeps the world transform.
    /// The Shake child is shown on devices with a gyroscope and the Touch child otherwise, matching
    /// the tilt source InputController uses in the reward scene.
    /// </summary>
    public void ShowRewardTutorial()
    {
        GameObject shake = Resources.Load("Prefabs/UI/ShakeTutorialUI") as GameObject;
        shakeTutorial = (GameObject)GameObject.Instantiate(shake);
        shakeTutorial.transform.parent = rootUI.transform;
        shakeTutorial.transform.localPosition = new Vector3(0, 0, -300);
        shakeTutorial.transform.localScale = Vector3.one;

        if(InputController.instance.gyroVisible)
        {
            shakeTutorial.transform.Find("Shake").gameObject.SetActive(true);
        }
        else
        {
            shakeTutorial.transform.Find("Touch").gameObject.SetActive(true);
        }
    }

    public void HideRewardTutorial()
    {
        if(shakeTutorial != null)
        {
            GameObject.Destroy(shakeTutorial);
            shakeTutorial = null;
        }
    }

    public void ShowTipMessage(string message)
    {
        runUIController.ShowTipMessage(message);
    }

    public void ShowCurrentDistance(int distance)
    {
        runUIController.ShowCurrentDistance(distance);
    }

    public void ShowSpeedUp()
    {
        runUIController.ShowSpeedUp();
    }

    public void BeginCountDown(int countdown)
    {
        runUIController.BeginCountDown(countdown);

        AudioManager.instance.PlaySound("countdown", 0.8f, AudioManager.DefaultPriority, false);
    }

    /// <summary>
    /// Each call instantiates a new shop at local z -500 under rootUI. Its panel depth is set 10
    /// above the value NGUITools.CalculateNextDepth returns for endGameUI, so the shop is drawn
    /// above that screen, and it opens on tab 5.
    /// </summary>
    public void ShowShopUI()
    {
        GameObject shopUIPrefab = Resources.Load("Prefabs/UI/Shop/ShopUI") as GameObject;
        GameObject shopUI = (GameObject)GameObject.Instantiate(shopUIPrefab);
        shopUI.transform.parent = rootUI.gameObject.transform;
        shopUI.transform.localPosition = new Vector3(0,0,-500);
        shopUI.transform.localScale = Vector3.one;

        shopUI.transform.GetComponent<UIPanel>().depth = NGUITools.CalculateNextDepth(endGameUI) + 10;
        shopUI.GetComponent<UIShopController>().SetDefaultTab(5);
    }
}
