/*
 * The signed-in user: the login server's reply, the nickname the game server holds, and the daily login reward check.
 */
using UnityEngine;

public class User {

    private static User instance;
    public static User Instance {
        get {
            if (instance == null) {
                instance = new User();
            }
            return instance;
        }
    }

    public Protocols.LoginRe userInfo;
    public string userName;

    // The reward is still to be taken while the server day (ms / ONE_DAY, as the reward screens count it) is not the saved LoginLastDay;
    // before the login answer (HomeController.Start) there is no server day yet, and DoLogin asks again.
    public bool CheckLoginReward() {
        return userInfo != null && PlayerPrefs.GetInt(Config.LoginLastDay, -1) != (int)(userInfo.currentServerTime / Config.ONE_DAY);
    }
}
