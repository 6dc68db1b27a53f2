/*
 * Shows the daily login reward strip and lets the player claim today's gift. The claimable slot
 * comes from the server day number and two PlayerPrefs days: the last claim and the first claim of
 * the current streak. ShowReward rebuilds the grid from ItemManager's login reward list, masks
 * earlier slots and stores today's gift. OnSubmitClicked saves that gift, records the days and
 * rebuilds. When no user info exists, a login runs first and its success triggers ShowReward.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIActivityController_2 : MonoBehaviour {

    public Transform              parent;

    public GameObject             buttonSubmit;

    /// <summary>
    /// Server day number of the current view; it is written to PlayerPrefs when a gift is claimed.
    /// </summary>
    private int                   _day;
    /// <summary>
    /// Today's slot in the reward list, kept within 0 to count minus 1 once ShowReward has run.
    /// </summary>
    private int                   _index;
    /// <summary>
    /// Gift for today's slot, set only while the reward can still be claimed.
    /// </summary>
    private Gift                  _gift;

    void Start() {
        Config.hasPopupWindowLoginRewardShowed = true;
        LoginManager.Instance.AddDelegateLogin(OnLoginResult);
        if(User.Instance.userInfo == null) {
            GameAttribute.ShowLoading();
            LoginManager.Instance.LoginUserServer();
        } else {
            ShowReward();
        }
    }

    void OnDestroy() {
        LoginManager.Instance.RemoveDelegateLogin(OnLoginResult);
    }

    private void OnLoginResult(int retCode) {
        GameAttribute.DismissLoading();
        if (retCode == -1) {
            // Both alert buttons close the activity panel, because nothing can be shown without
            // user info.
            GameAttribute.ShowAlert(StringManager.Instance.stringMapper.net_error, StringManager.Instance.stringMapper.confirm, new EventDelegate(UIActivityController.instance.OnCloseClicked), new EventDelegate(UIActivityController.instance.OnCloseClicked));
            User.Instance.userInfo = null;
        } else if (retCode == 0) {
            ShowReward();
        }
    }

    private void ShowReward() {
        int length                     = parent.childCount;
        // Destroys children from the last one down, so each removal leaves the remaining indices
        // valid.
        for (int i                     = length - 1; i >= 0; i--) {
            Object.DestroyImmediate(parent.GetChild(i).gameObject);
        }

        if (User.Instance.CheckLoginReward()) {
            buttonSubmit.GetComponent<UIButton>().defaultColor = Color.white;
            buttonSubmit.GetComponent<UIButton>().isEnabled    = true;
        } else {
            buttonSubmit.GetComponent<UIButton>().defaultColor = buttonSubmit.GetComponent<UIButton>().disabledColor;
            buttonSubmit.GetComponent<UIButton>().isEnabled    = false;
        }

        long currentTime               = User.Instance.userInfo.currentServerTime;
        _day                           = (int)(currentTime / Config.ONE_DAY);
        _index                         = 0;
        int lastDay                    = PlayerPrefs.GetInt(Config.LoginLastDay, -1);
        // Runs once as a block whose breaks leave _index at 0. No recorded claim, a gap of more
        // than one day, or no recorded first day all restart the streak.
        while (true) {
            if (lastDay == -1) {
                break;
            }
            if (_day - lastDay > 1) {
                break;
            }
            int firstDay               = PlayerPrefs.GetInt(Config.LoginFirstDay, -1);
            if (firstDay == -1) {
                break;
            }
            // For example, a first day of 100 and today 105, with yesterday claimed, give index 5.
            _index                     += _day - firstDay;
            break;
        }

        List<Gift> list                = ItemManager.Instance.loginReward.list;
        if (list == null || list.Count == 0) {
            Debug.LogError("Reward list is empty");
            return;
        }

        // Wraps long streaks. With 7 rewards, day 107 against first day 100 gives 0, so the next
        // claim records a new first day.
        _index                         = _index % list.Count;
        while (_index < 0)             _index += list.Count;

        // Scales items by the aspect ratio divided by 1.5, capped at 1; for example, 1024x768
        // gives about 0.89.
        float ratio                    = Screen.width * 1.0f / Screen.height / 1.5f;

        ratio                          = Mathf.Min(1.0f, ratio);
        for (int i = 0; i < list.Count; i++) {
            GameObject item            = GameObject.Instantiate(Resources.Load("Prefabs/UI/LoginRewardItem") as GameObject);
            item.transform.parent      = parent;
            item.transform.localScale  = new Vector3(ratio, ratio, ratio);
            if (i < 4) {
                // The first four items form the top row at x of -270, -90, 90 and 270 times the
                // ratio.
                item.transform.localPosition = new Vector3((i % 4 * 2 - 3) * 90 * ratio, 100, 0);
            } else {
                // Later items form the bottom row; items 4, 5 and 6 land at -180, 0 and 180 times
                // the ratio.
                item.transform.localPosition = new Vector3((i % 4 - 1) * 180 * ratio, -110, 0);
            }
            UILoginRewardItemController controller = item.GetComponent<UILoginRewardItemController>();
            controller.SetData(list[i]);
            // Slots before today are masked as already taken.
            controller.SetMask(i < _index);
            if (_index == i) {
                if (User.Instance.CheckLoginReward()) {
                    controller.SetChecked(true);
                    _gift                = list[i];
                } else {
                    // Once today's gift has been claimed, its slot is shown masked and unchecked.
                    controller.SetChecked(false);
                    controller.SetMask(true);
                }
            }
        }

        // The backing texture spans 4.4 item widths, which is 792 at a ratio of 1.
        parent.GetComponent<UITexture>().width = (int)(180 * ratio * 4.4);
    }

    public void OnSubmitClicked() {
        if (_gift != null && User.Instance.CheckLoginReward()) {
            List<Gift> giftList             = new List<Gift>();
            giftList.Add(_gift);
            ItemManager.SaveGift(giftList);
            PlayerPrefs.SetInt(Config.LoginLastDay, _day);
            // Claiming slot 0 starts a new streak, so the first day is reset to today.
            if (_index == 0) {
                PlayerPrefs.SetInt(Config.LoginFirstDay, _day);
            }
            PlayerPrefs.Save();
        }
        // The strip is rebuilt in every case, so the button and masks reflect the claim.
        ShowReward();
    }
}
