/*
 * Holds game-wide constants and shared static flags, plus helpers that record one-time offers in
 * PlayerPrefs. First-charge state is kept per item id under a prefixed key, and the free bag under
 * one key. A stored 1 closes an offer, while a missing key reads as 0 and counts as still open.
 * ResetActivty deletes these keys to reopen the offers.
 */
using UnityEngine;

public class Config {
	public const int FACTOR_RMB = 7;
	public const int FACTOR_ECOIN = 13;
	public const int FACTOR_PROP = 17;
	public const int FACTOR_PRICE = 3;
	public const int FACTOR_VALUE = 2;


	// back key
	public const int TAG_NOTHING = 0;
	public const int TAG_QUIT = 1;
	public const int TAG_PAUSE = 2;

	/// <summary>
	/// date time
	/// </summary>
	public const int ONE_DAY = 86400 * 1000;

	// bool value of tutorial
	public const string SINGLE_TUTORIAL = "SingleTutorial";
	public const string TWOPLAYERS_TUTORIAL = "TwoPlayersTutorial";
	public const string SHAKE_TUTORIAL = "ShakeTutorial";

	public const string FULL_VIGOUR_DATETIME = "FullVigourDatetime";

	public static bool hasShare2Weixin = false;

	public static bool hasCheckedUpdate = false;

	public static bool isNeedShowAD = false;

	public static bool isNeedShowActivityCode = true;

	public static bool isNeedShowRank = true;

	public static bool isNeedShowRespawnAlert = false;

	public static bool hasShowSkinContainer = false;

	public static bool hasShowTip = false;

	public static bool hasShowADInter = false;

	public static bool hasShownNotAuth = false;

	public static bool hasPopupWindowLoginRewardShowed = false;

	// prefab
	public const string UIKey = "Prefabs/UI/UI_Player2_";

	// save
	public const string PRE_KEY_MODE = "HighScore_";
	public const string PRE_KEY_CHARGE = "charge_";
	public const string PRE_KEY_ITEM = "item_";
	public const string PRE_KEY_ITEM_COUNT = "item_count_";
	public const int INIT_RMB = 0;
	public const int FULL_VIGOUR = 5;
	public const int MAX_VIGOUR = 99;
	public const int VIGOUR_RECOVER_SPEED = 60;
	// setting
	public const string SETTING_SOUND = "setting_sound";
	public const string SETTING_MUSIC = "setting_music";

	// webKeys
	public const string URL_NOTICE = "http://203.0.113.10:6200/operate/announcement.html?platform=";


	/// <summary>
	/// Starts at -4 and, being static, keeps any change for all callers until reassigned.
	/// </summary>
	public static int AlertViewZ = INIT_ALERT_Z;
	public const int INIT_ALERT_Z = -4;

	#region 登录相关
	public const string LoginFirstDay = "LoginFirstDay";//初次登录日期
	public const string LoginLastDay = "LoginLastDay";//上一次登录时间
	public const string LoginServerTimeKey = "CurrentServerTimeKey";//服务器当前时间
	public const string LoginLocalTimeKey = "LoginLocalTimeKey";// 本地历史累计登录时间

	// in game
	public static string RESOURCE_VERSION = "resource_version";
	/// <summary>
	/// Static initializers run in textual order, so this must stay above ACTIVITY_LIST_PATH, or
	/// that path would be built without its directory prefix.
	/// </summary>
	public static string RESOURCE_PATH = Application.persistentDataPath + "/Resource/";
	public static string ACTIVITY_LIST_PATH = RESOURCE_PATH + PlatformManager.platform + "_activity_list.json";


	#endregion
	public const string KeyPreFirstCharge = "KeyPreFirstCharge_";
	public const string KeyPreFreeBag = "KeyPreFreeBag";

	/// <summary>
	/// For id 3 the key is "KeyPreFirstCharge_3"; this returns true until CloseFirstCharge(3)
	/// stores 1.
	/// </summary>
	public static bool IsFirstCharge(int id){
		return PlayerPrefs.GetInt (KeyPreFirstCharge + id, 0) == 0;
	}

	public static void CloseFirstCharge(int id){
		PlayerPrefs.SetInt (KeyPreFirstCharge + id, 1);
	}

	public static bool HasNotGetFreeBag(){
		return PlayerPrefs.GetInt (KeyPreFreeBag, 0) == 0;
	}

	public static void CloseFreeBag(){
		PlayerPrefs.SetInt (KeyPreFreeBag, 1);
	}

	/// <summary>
	/// Only ids currently in ItemManager's RMB and Ecoin lists get their first-charge keys removed,
	/// then the free bag key is cleared too.
	/// </summary>
	public static void ResetActivty(){
		foreach (Item item in ItemManager.Instance.listRMB) {
			PlayerPrefs.DeleteKey (KeyPreFirstCharge + item.id);
		}

		foreach (Item item in ItemManager.Instance.listEcoin) {
			PlayerPrefs.DeleteKey (KeyPreFirstCharge + item.id);
		}

		PlayerPrefs.DeleteKey (KeyPreFreeBag);
	}
}
