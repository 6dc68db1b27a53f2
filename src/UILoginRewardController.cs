/*
 * Shows a grid of login-reward items and grants the one matching the current streak position.
 * Start logs in first when no user info exists and waits for OnLoginResult. ShowReward derives the
 * day from server time, picks the index from day records in PlayerPrefs and lays out the items.
 * OnSubmitClicked saves the gift and day records, destroys the window and may open the notice.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILoginRewardController : MonoBehaviour
{
    public Transform parent;

    private int _day;
    private int _index;
    private Gift _gift;

    void Start()
    {
        Config.hasPopupWindowLoginRewardShowed = true;
        // Lowered here and raised again in OnDestroy; ShowNotice relies on the two balancing.
        Config.AlertViewZ -= 1;

        // Registered before login starts so the result is not missed; removed in OnDestroy.
        LoginManager.Instance.AddDelegateLogin(OnLoginResult);
        if (User.Instance.userInfo == null)
        {
            GameAttribute.ShowLoading();
            LoginManager.Instance.LoginUserServer();
        }
        else
        {
            ShowReward();
        }
    }

    void OnDestroy()
    {
        Config.AlertViewZ += 1;

        LoginManager.Instance.RemoveDelegateLogin(OnLoginResult);
    }

    private void OnLoginResult(int retCode)
    {
        GameAttribute.DismissLoading();

        // Code -1 alerts and clears user info; codes other than -1 and 0 only dismiss the loading
        // view.
        if (retCode == -1)
        {
            GameAttribute.ShowAlert(StringManager.Instance.stringMapper.net_error, StringManager.Instance.stringMapper.confirm);
            User.Instance.userInfo = null;
        }
        else if (retCode == 0)
        {
            ShowReward();
        }
    }

    private void ShowReward()
    {
        long serverTime = User.Instance.userInfo.currentServerTime;

        _day = (int)(serverTime / Config.ONE_DAY);

        _index = 0;
        // Runs once. Each break leaves the index at 0, which resets the streak when a day is
        // unrecorded or the last login is more than one day back. With first day 100, last day 104
        // and today 105, the index is 5.
        while (true)
        {
            int lastLoginDay = PlayerPrefs.GetInt(Config.LoginLastDay, -1);
            if (lastLoginDay == -1)
            {
                break;
            }

            if (_day - lastLoginDay > 1)
            {
                break;
            }

            int firstLoginDay = PlayerPrefs.GetInt(Config.LoginFirstDay, -1);
            if (firstLoginDay == -1)
            {
                break;
            }

            _index += _day - firstLoginDay;
            break;
        }

        List<Gift> reward_list = ItemManager.Instance.loginReward.list;
        if (reward_list == null || reward_list.Count == 0)
        {
            Debug.LogError("Reward list is empty");
            return;
        }

        // Wraps into the list: with 7 gifts, index 9 becomes 2, and the loop lifts any negative
        // result.
        _index %= reward_list.Count;
        while (_index < 0)
        {
            _index += reward_list.Count;
        }

        // Aspect ratio divided by 1.5, capped at 1: 1024x768 gives about 0.89.
        float ratio = Screen.width * 1.0f / Screen.height / 1.5f;
        ratio = Mathf.Min(1, ratio);

        for (int i = 0; i < reward_list.Count; i++)
        {
            GameObject obj = GameObject.Instantiate(Resources.Load("Prefabs/UI/LoginRewardItem") as GameObject) as GameObject;
            obj.transform.parent = parent;
            obj.transform.localScale = new Vector3(ratio, ratio, ratio);
            // Items 0-3 form the upper row at x -270, -90, 90, 270 times ratio; later items form
            // the lower row at -180, 0, 180 times ratio.
            if (i < 4)
            {
                obj.transform.localPosition = new Vector3(((i % 4) * 2 - 3) * 90 * ratio, 100, 0);
            }
            else
            {
                obj.transform.localPosition = new Vector3(((i % 4) - 1) * 180 * ratio, -110, 0);
            }
            UILoginRewardItemController controller = obj.GetComponent<UILoginRewardItemController>();
            controller.SetData(reward_list[i]);
            controller.SetMask(i < _index);
            controller.SetChecked(_index == i);
            if (_index == i)
            {
                _gift = reward_list[i];
            }
        }

        // At ratio 1 this gives 792.
        parent.GetComponent<UITexture>().width = (int)(180 * ratio * 4.4);
    }

    public void OnSubmitClicked()
    {
        // Records the day only when a gift was picked and CheckLoginReward agrees; index 0 also
        // marks today as the streak's first day.
        if (_gift != null && User.Instance.CheckLoginReward())
        {
            List<Gift> _list = new List<Gift>();
            _list.Add(_gift);
            ItemManager.SaveGift(_list);
            PlayerPrefs.SetInt(Config.LoginLastDay, _day);
            if (_index == 0)
            {
                PlayerPrefs.SetInt(Config.LoginFirstDay, _day);
            }
            PlayerPrefs.Save();
        }

        // DestroyImmediate runs OnDestroy at once, so AlertViewZ is already restored when
        // ShowNotice checks it.
        GameObject.DestroyImmediate(gameObject);

        ShowNotice();
    }

    private void ShowNotice()
    {
        // Skips the notice while AlertViewZ is below its initial value, such as when another alert
        // is still open.
        if (Config.AlertViewZ < Config.INIT_ALERT_Z) return;

        GameObject prefab = Resources.Load("Prefabs/UI/NoticeUI") as GameObject;
        GameObject obj = GameObject.Instantiate(prefab) as GameObject;
        obj.transform.localPosition = new Vector3(0, 0, Config.AlertViewZ);
    }
}
