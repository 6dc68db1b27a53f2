/*
 * Lets the player redeem an activity code: a submit click either logs in first or posts the code
 * straight to the game server, and the reply either grants gifts or shows a matching alert. Login
 * and challenge results arrive through LoginManager delegates registered in Start and removed in
 * OnDestroy. A challenge result of 0 resubmits whatever the label holds at that moment. The shared
 * state is User.Instance.userInfo, which the failure paths clear so the next attempt logs in
 * again.
 */
using UnityEngine;
using System.Collections;

public class UIActivityController_1 : MonoBehaviour {

    public UILabel labelCode;

    void Start() {
        // Registration here pairs with removal in OnDestroy, so a destroyed panel receives no
        // further callbacks.
        LoginManager.Instance.AddDelegateLogin(OnLoginResult);
        LoginManager.Instance.AddDelegateChallenge(OnChallengeResult);
    }

    void OnDestroy() {
        LoginManager.Instance.RemoveDelegateLogin(OnLoginResult);
        LoginManager.Instance.RemoveDelegateChallenge(OnChallengeResult);
    }

    public void OnSubmitClicked() {
        // The loading indicator stays up until Submit finishes or a login or challenge failure
        // dismisses it.
        GameAttribute.ShowLoading();
        // Without user info there is no user ID or server address to post to, so the code is sent
        // only after the challenge callback reports 0.
        if (User.Instance.userInfo == null) {
            LoginManager.Instance.LoginUserServer();
        } else {
            string code = labelCode.text;
            StartCoroutine(Submit(code));
        }
    }

    private void OnLoginResult(int retCode) {
        // Only failure is handled here; a successful login continues through OnChallengeResult.
        if (retCode == -1) {
            GameAttribute.DismissLoading();
            GameAttribute.ShowAlert(StringManager.Instance.stringMapper.net_error, StringManager.Instance.stringMapper.confirm);
            User.Instance.userInfo = null;
        }
    }

    private void OnChallengeResult(int retCode) {
        if (retCode == -1) {
            GameAttribute.DismissLoading();
            GameAttribute.ShowAlert(StringManager.Instance.stringMapper.net_error, StringManager.Instance.stringMapper.confirm);
            User.Instance.userInfo = null;
        } else if (retCode == 0) {
            string code = labelCode.text;
            StartCoroutine(Submit(code));
        }
    }

    private IEnumerator Submit(string code) {
        Protocols.Util.BinaryOutputStream output = new Protocols.Util.BinaryOutputStream();
        Protocols.ActivityCodeVerify codeVerify = new Protocols.ActivityCodeVerify();
        codeVerify.userId                       = User.Instance.userInfo.userId;
        codeVerify.activityCode                 = code;
        // The message type ID is written before the body, and the reply is read back in the same
        // order: type first, then body.
        output.WriteInt(codeVerify.type);
        codeVerify.Serialize(output);
        WWW data = new WWW(User.Instance.userInfo.gameserver, output.ToBytes());
        // Suspends the coroutine until the request completes or fails, so nothing below runs
        // early.
        yield return data;

        GameAttribute.DismissLoading();

        if (string.IsNullOrEmpty(data.error)) {
            Protocols.Util.BinaryInputStream input = new Protocols.Util.BinaryInputStream(data.bytes);
            int type = input.ReadInt();
            // A reply of any other type closes the loading indicator without showing an alert.
            if (type == Protocols.IDProtocol.ACTIVITY_CODE_VERIFY_RE) {
                Protocols.ActivityCodeVerifyRe codeVerifyRe = new Protocols.ActivityCodeVerifyRe();
                codeVerifyRe.Deserialize(input);
                if (codeVerifyRe.retcode == 0) {
                    GameAttribute.ShowAlertGift(codeVerifyRe.listGift);
                    ItemManager.SaveGift(codeVerifyRe.listGift);
                } else if (codeVerifyRe.retcode == 7 || codeVerifyRe.retcode == 8) {
                    User.Instance.userInfo = null;
                    LoginManager.Instance.LoginUserServer();
                } else {
                    // Codes without a specific message fall back to the network error text; for
                    // example, 13 shows code_has_used instead.
                    string message         = StringManager.Instance.stringMapper.net_error;
                    if (codeVerifyRe.retcode == 12) {
                        message            = StringManager.Instance.stringMapper.invalid_code;
                    } else if (codeVerifyRe.retcode == 13) {
                        message            = StringManager.Instance.stringMapper.code_has_used;
                    } else if (codeVerifyRe.retcode == 14) {
                        message            = StringManager.Instance.stringMapper.code_time_out;
                    } else if (codeVerifyRe.retcode == 15) {
                        message            = StringManager.Instance.stringMapper.db_error;
                    }
                    GameAttribute.ShowAlert(message, StringManager.Instance.stringMapper.confirm);
                }
            }
            input.Close();
        } else {
            Debug.Log("Error : " + data.error);
            GameAttribute.ShowAlert(StringManager.Instance.stringMapper.net_error, StringManager.Instance.stringMapper.confirm);
        }
    }
}
