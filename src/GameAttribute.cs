/*
 * Persistent game-wide singleton that boots the app. It tracks the play mode and keeps tutorial
 * and high-score flags in PlayerPrefs. It also caches currencies and item levels and counts in
 * memory. Start fills that cache from ItemManager through loadChargeValue and loadNormalValue,
 * then keeps the object across scenes and loads Home. Cached numbers are held multiplied by a
 * fixed factor per kind (7, 13 or 17) and written back to ItemManager divided by that factor, and
 * the Change methods update cache and storage together before notifying subscribed delegates.
 * Static helpers create alert, gift, login-reward and loading prefabs at Config.AlertViewZ and set
 * the time scale.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// 全局属性
/// </summary>
public class GameAttribute : MonoBehaviour {

	/// <summary>
	/// Set in Start, not Awake, so scripts that read it during their own Awake can still see null.
	/// </summary>
	public static GameAttribute instance = null;

	[HideInInspector]
	public List<int> listMale;

	[HideInInspector]
	public List<int> listFemale;

	[HideInInspector]
	public List<int> listPlayer;

	[HideInInspector]
	public float timeVigourRemain;

	/// <summary>
	/// Cache keyed by "charge_&lt;ItemType&gt;", "item_&lt;id&gt;" and "item_count_&lt;id&gt;",
	/// holding the persisted number times 7 (RMB), 13 (E_COIN), 17 (both item keys) or 1 (VIGOUR);
	/// it is created in Start, and reading a key that loadChargeValue or loadNormalValue did not
	/// add throws.
	/// </summary>
	Dictionary<string,int> dictionary;

	/// <summary>
	/// Item ids appended to Config.UIKey by GetLeftUIPlayerName and GetRightUIPlayerName.
	/// </summary>
	[HideInInspector]
	public int leftId;

	[HideInInspector]
	public int rightId;

	public Mode currentMode;

	public enum Mode {
		Unknown,
		Story,
		Single,
		TwoPlayers
	}



	private SceneType _currentScene = SceneType.Unknown;
	public SceneType CurrentScene {
		get {
			_currentScene = SceneType.tHutong;
			return _currentScene;
		}
		set {
			_currentScene = value;
		}
	}

	public bool isSinglePlay = true;
	/// <summary>
	/// Chooses what Escape does in Update: TAG_PAUSE pauses the game, TAG_QUIT saves prefs and
	/// exits or asks to quit, and any other value does nothing.
	/// </summary>
	public int tagBack = Config.TAG_NOTHING;

	public bool isRewardScene = false;
	public bool bSwipedScene = false;




	/// <summary>
	/// Runs before Start: keeps the screen awake, resets the time scale with a matching fixed step,
	/// and attaches the platform and login managers to this object.
	/// </summary>
	private void Awake() {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f * Time.timeScale;

		gameObject.AddComponent<PlatformManager> ();
		gameObject.AddComponent<LoginManager> ();
		
		GameConfig.SetGameQuality();
	}

	void Start () {
		instance = this;
		instance.currentMode = Mode.Single;

		// The lists and the dictionary must exist before the two load calls below, which fill
		// them.
		listMale = new List<int>();
		listFemale = new List<int>();
		listPlayer = new List<int>();

		dictionary = new Dictionary<string, int>();

		loadChargeValue();
		loadNormalValue();


		// Keeps this object and the managers added in Awake alive while Home and later scenes
		// load.
		DontDestroyOnLoad (this);
		Application.LoadLevel("Home");
	}


	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(tagBack == Config.TAG_PAUSE) {
				GameManager.instance.Pause();
			} else if(tagBack == Config.TAG_QUIT) {
				PlayerPrefs.Save ();
				// On this platform AndroidCMManager handles exit instead of the in-game confirm
				// alert.
				if(PlatformManager.platform == PlatformManager.PLATFORM_ANDROID_CM) {
					AndroidCMManager.Instance.Exit();
				} else {										
					ShowAlert(StringManager.Instance.stringMapper.sure_to_quit, StringManager.Instance.stringMapper.confirm, new EventDelegate(Quit));
				}
			}
		}
	}


	void OnDestroy() {
		// Flushes PlayerPrefs before ItemManager is torn down.
		PlayerPrefs.Save ();
		ItemManager.Destory ();
	}
		

	public void Quit() {
		Application.Quit();
	}

	public string GetLeftUIPlayerName() {
		return Config.UIKey + leftId;
	}

	public string GetRightUIPlayerName() {
		return Config.UIKey + rightId;
	}

	/// <summary>
	/// True only when the key exists and holds a nonzero value; the setter ignores the assigned
	/// value and always stores 1, so the flag cannot be cleared through it, and the same holds for
	/// the two properties below.
	/// </summary>
	public bool HasSingleTutorial {
		get {
			return (PlayerPrefs.HasKey(Config.SINGLE_TUTORIAL) && (PlayerPrefs.GetInt(Config.SINGLE_TUTORIAL) != 0));
		}

		set {
			PlayerPrefs.SetInt(Config.SINGLE_TUTORIAL, 1);
		}
	}

	public bool HasTwoPlayersTutorial {
		get {
			return (PlayerPrefs.HasKey(Config.TWOPLAYERS_TUTORIAL) && (PlayerPrefs.GetInt(Config.TWOPLAYERS_TUTORIAL) != 0));
		}

		set {
			PlayerPrefs.SetInt(Config.TWOPLAYERS_TUTORIAL, 1);
		}
	}

	public bool HasShakeTutorial {
		get {
			return (PlayerPrefs.HasKey(Config.SHAKE_TUTORIAL) && (PlayerPrefs.GetInt(Config.SHAKE_TUTORIAL) != 0));
		}

		set {
			PlayerPrefs.SetInt(Config.SHAKE_TUTORIAL, 1);
		}
	}

	public int GetHighScore(Mode mode) {
		// The key is Config.PRE_KEY_MODE followed by the enum name, such as the prefix plus
		// "Single"; 0 when nothing is saved.
		return PlayerPrefs.GetInt((Config.PRE_KEY_MODE + mode), 0);
	}

	/// <summary>
	/// Writes and returns true only when score strictly beats the stored value; a tie returns false
	/// and writes nothing.
	/// </summary>
	public bool UpdateHighScore(int score, Mode mode) {
		int highScore = PlayerPrefs.GetInt(Config.PRE_KEY_MODE + mode, 0);

		if(score > highScore) {
			PlayerPrefs.SetInt(Config.PRE_KEY_MODE + mode, score);
			return true;
		} else {
			return false;
		}
	}






	public delegate void DelegateCharge(ItemType type, int value);
	/// <summary>
	/// Reads persisted balances and caches them scaled, so 10 RMB is held as 70 and 4 E_COIN as 52;
	/// VIGOUR is unscaled and defaults to 5 when never saved.
	/// </summary>
	private void loadChargeValue() {
		string key = "charge_"+ItemType.RMB;
		dictionary [key] = ItemManager.GetValue(key, 0) * 7;

		key = "charge_"+ItemType.E_COIN;
		dictionary [key] = ItemManager.GetValue(key, 0) * 13;

		key = "charge_"+ItemType.VIGOUR;
		dictionary [key] = ItemManager.GetValue(key, 5) ;
	}

	public int GetChargeValue(ItemType type) {
		string key = "charge_"+type;
		int count = dictionary [key];
		if (type == ItemType.RMB) {
			count /= 7;
		} else if (type == ItemType.E_COIN) {
			count /= 13;
		}
		return count;
	}

	/// <summary>
	/// Computes the bonus-adjusted amount, then credits it, so the first-charge close and shop
	/// callback inside RealChargeValueByItemCharge also happen here.
	/// </summary>
	public int AddChargeValueByItemCharge(ItemCharge item) {
		int count = RealChargeValueByItemCharge (item);
		ChangeChargeValue (item.type, count);
		return count;
	}

	/// <summary>
	/// Starts from item.Value(); each gift adds its Count() percent, and the two bonuses compound:
	/// Value 100 with a first-charge gift of 50 gives 150, and a further charge gift of 10 gives
	/// 165, truncated to int at each step.
	/// </summary>
	public int RealChargeValueByItemCharge(ItemCharge item) {
		Dictionary<string, string> mapper = new Dictionary<string, string> ();
		mapper ["pay"] = ((int)item.Price()).ToString ();
		if (item.type == ItemType.RMB) {
			mapper ["type"] = "RMB";
		} else if (item.type == ItemType.E_COIN) {
			mapper ["type"] = "ECoin";
		}

		int count = item.Value ();
		Gift gift = ItemManager.Instance.GetGiftFirstById (item.id);
		if (gift != null && Config.IsFirstCharge (item.id)) {
			count = (int)(count * (1 + gift.Count () / 100.0f));
		}


		// Runs after the first-charge check, so for each item id the first-charge bonus applies
		// only on the first call.
		Config.CloseFirstCharge (item.id);
		UIShopCellChargeController.OnBuySuccess (item);

		gift = ItemManager.Instance.GetGiftChargeById (item.id);
		if (gift != null ) {
			count = (int)(count * (1 + gift.Count () / 100.0f));
		}
		return count;
	}

	/// <summary>
	/// Adds d in unscaled units, with negative d spending; a cached value that is not a multiple of
	/// its factor counts as 0 first. Example: 10 RMB cached as 70 with d = -3 gives 70 - 21 = 49,
	/// persisted as 7. A negative result changes nothing and returns false, so a spend larger than
	/// the balance is refused.
	/// </summary>
	public bool ChangeChargeValue(ItemType type, int d) {
		bool succ = false;
		string key = "charge_"+type;
		int value = dictionary [key];
		if (type == ItemType.RMB) {
			d *= 7;
			if (value % 7 != 0) {
				value = 0;
			}
		} else if (type == ItemType.E_COIN) {
			d *= 13;
			if (value % 13 != 0) {
				value = 0;
			}
		}
		value += d;
		if (value >= 0) {
			succ = true;
			dictionary[key] = value;
			if (type == ItemType.RMB) {
				ItemManager.SetValue (key, value / 7);
			} else if (type == ItemType.E_COIN) {
				ItemManager.SetValue (key, value / 13);
			} else if (type == ItemType.VIGOUR) {
				ItemManager.SetValue (key, value);
			}
		}
		// Listeners get the scaled cached value, 49 in the example above, not the unscaled
		// balance.
		if (succ && delegateCharge != null) {
			delegateCharge(type, value);
		}

		return succ;
	}

	public void AddDelegateCharege(DelegateCharge d) {
		delegateCharge += d;
	}

	public void RemoveDelegateCharge(DelegateCharge d) {
		delegateCharge -= d;
	}




	public delegate void DelegateNormal(int id, int value);
	/// <summary>
	/// For each normal item, free items (first price 0) default to level 1 and others to 0, and
	/// counts default to 0; the male and female lists take items with opened == 1, and the player
	/// list takes characters whose level is above 0.
	/// </summary>
	private void loadNormalValue() {		
		listMale.Clear ();
		listFemale.Clear ();
		listPlayer.Clear ();
		for (int i = 0, count = ItemManager.Instance.listAllNormal.Count; i < count; i++) {
			ItemNormal item = ItemManager.Instance.listAllNormal [i];
			string key = "item_" + item.id;
			if (item.CostPriceList (0) == 0) {
				dictionary [key] = ItemManager.GetValue (key, 1) * 17;
			} else {
				dictionary [key] = ItemManager.GetValue (key, 0) * 17;
			}

			if (item.type == ItemType.MALE && item.opened == 1) {
				listMale.Add(item.id);
			} 
			if (item.type == ItemType.FEMALE && item.opened == 1) {
				listFemale.Add(item.id);
			}
			if (item.type == ItemType.CHARACTER && dictionary[key] > 0) {
				listPlayer.Add(item.id);
			}


			int a;
			key = "item_count_" + item.id;
			a = ItemManager.GetValue (key, 0);

			dictionary [key] = a * 17;
		}

		// Needs at least one character, one male and one female entry, or these index reads throw.
		// If the first character id is 302, the male and female ids go right after it; otherwise
		// they go at the front, with the male id first either way.
		if(listPlayer[0] == 302) {
			listPlayer.Insert(1, listFemale[0]);
			listPlayer.Insert(1, listMale[0]);
		} else {
			listPlayer.Insert(0, listFemale[0]);
			listPlayer.Insert(0, listMale[0]);
		}
	}

	/// <summary>
	/// Levels are cached times 17, so a cached 51 returns 3.
	/// </summary>
	public int GetNormalValue(int id) {
		string key = "item_" + id;
		int lv = dictionary [key];
		return lv/17;
	}

	/// <summary>
	/// Unlike ChangeNormalCount, the sum is stored even when negative; listeners get the scaled
	/// value, and a character reaching level 1 or more joins listPlayer once.
	/// </summary>
	public void ChangeNormalValue(int id, int d) {
		string key = "item_" + id;
		int value = dictionary [key];
		if (value % 17 != 0) {
			value = 0;
		}
		d *= 17;
		value += d;
		dictionary[key] = value;
		ItemManager.SetValue(key, value/17);
		if (delegateNormal != null) {
			delegateNormal (id, value);
		}

		ItemNormal item = ItemManager.Instance.GetItemById (id) as ItemNormal;
		if (item != null && item.type == ItemType.CHARACTER && (value/17>=1) && !listPlayer.Contains(id)) {
			listPlayer.Add (id);
		}
	}

	public int GetNormalCount(int id) {
		string key = "item_count_" + id;
		int count = dictionary [key];
		return count/17;
	}

	/// <summary>
	/// Uses the same times-17 scaling as item levels and returns false without changing anything
	/// when the count would drop below 0, e.g. 2 items with d = -3.
	/// </summary>
	public bool ChangeNormalCount(int id, int d) {
		bool succ = false;
		string key = "item_count_" + id;
		int value = dictionary[key];
		if (value % 17 != 0) {
			value = 0;
		}
		d *= 17;
		value += d;
		if (value >= 0) {
			succ = true;
			dictionary[key] = value;
			ItemManager.SetValue(key, value/17);
		}
		return succ;
	}

	/// <summary>
	/// Level 0 gives 0, and a level up to item.Level() indexes CostDesList; a higher level, or an
	/// id that is not an ItemNormal, logs an error and returns 0.
	/// </summary>
	public int GetEffectById(int id) {
		int lv = GetNormalValue (id);
		if (lv == 0) {
			return 0;
		}
		ItemNormal item = ItemManager.Instance.GetItemById (id) as ItemNormal;
		if (item != null && lv <= item.Level()) {
			return item.CostDesList (lv);
		}
		Debug.LogError ("GetEffectById Error");
		return 0;
	}

	public void AddDelegateNormal(DelegateNormal d) {
		delegateNormal += d;
	}

	public void RemoveDelegateNormal(DelegateNormal d) {
		delegateNormal -= d;
	}




	public delegate void DelegateTime(int time);

	public void AddDelegateTime(DelegateTime d) {
		delegateTime += d;
	}

	public void RemoveDelegateTime(DelegateTime d) {
		delegateTime -= d;
	}

	/// <summary>
	/// Multicast delegates combined and detached by the Add and Remove methods above; the invoking
	/// code checks them for null first.
	/// </summary>
	private DelegateCharge delegateCharge;
	private DelegateNormal delegateNormal;
	private DelegateTime delegateTime;



	/// <summary>
	/// Seconds since the Unix epoch taken in local time, so time should be local as well; the
	/// result is truncated to int.
	/// </summary>
	public static int ConvertDateTimeInt(System.DateTime time)
	{
		System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
		return (int)(time - startTime).TotalSeconds;
	}

	/// <summary>
	/// These overloads fill in defaults and end in the six-argument version; this one passes an
	/// empty title, which keeps the prefab's own confirm label.
	/// </summary>
	static public void ShowAlert(string content, EventDelegate confirmDelegate) {
		ShowAlert (content, string.Empty, confirmDelegate);
	}

	static public void ShowAlert(string content) {
		ShowAlert (content, null, null, null);
	}

	static public void ShowAlert(string content, string confirmTitle) {
		ShowAlert (content, confirmTitle, null, null);
	}

	static public void ShowAlert(string content, string confirmTitle, EventDelegate confirmDelegate) {
		ShowAlert (content, confirmTitle, confirmDelegate, null);
	}

	static public void ShowAlert(string content, string confirmTitle, EventDelegate confirmDelegate, EventDelegate closeDelegate) {
		ShowAlert (content, confirmTitle, confirmDelegate, closeDelegate, false, false);
	}

	static public void ShowAlert(string content, string confirmTitle, EventDelegate confirmDelegate, EventDelegate closeDelegate, bool showCloseLable) {
		ShowAlert (content, confirmTitle, confirmDelegate, closeDelegate, showCloseLable, false);
	}

	/// <summary>
	/// Unless force is set, does nothing while Config.AlertViewZ is below Config.INIT_ALERT_Z.
	/// Otherwise it creates a new AlertUI at that depth; null delegates leave the controller's
	/// existing ones, and the close label shows only when showCloseLable is true.
	/// </summary>
	static public void ShowAlert(string content, string confirmTitle, EventDelegate confirmDelegate, EventDelegate closeDelegate, bool showCloseLable, bool force) {
		if (!force && Config.AlertViewZ < Config.INIT_ALERT_Z) {
			return;
		}

		GameObject alertViewLayerPrefab = Resources.Load ("Prefabs/UI/AlertUI") as GameObject;
		GameObject alertViewLayer = GameObject.Instantiate (alertViewLayerPrefab) as GameObject;
		alertViewLayer.transform.localPosition = new Vector3 (0,0,Config.AlertViewZ);

		UIAlertController controller = alertViewLayer.GetComponentInChildren<UIAlertController> ();
		controller.contentLabel.text = content;
		if (!string.IsNullOrEmpty (confirmTitle)) {
			controller.confirmLabel.text = confirmTitle;
		}
		if (confirmDelegate != null) {
			controller.confirmEventDelegate = confirmDelegate;
		}
		if (closeDelegate != null) {
			controller.closeEventDelegate = closeDelegate;
		}
		NGUITools.SetActive (controller.closeLabel.gameObject, showCloseLable);
	}

	static public void ShowAlertGift(List<Gift> list) {
		ShowAlertGift (list, null);
	}

	/// <summary>
	/// Same depth gate as ShowAlert, but with no force option.
	/// </summary>
	static public void ShowAlertGift(List<Gift> list, EventDelegate confirmDelegate) {
		if (Config.AlertViewZ < Config.INIT_ALERT_Z) {
			return;
		}

		GameObject alertViewLayerPrefab = Resources.Load ("Prefabs/UI/AlertGift") as GameObject;
		GameObject alertViewLayer = GameObject.Instantiate (alertViewLayerPrefab) as GameObject;
		alertViewLayer.transform.localPosition = new Vector3 (0, 0, Config.AlertViewZ);

		UIAlertGiftController controller = alertViewLayer.GetComponent<UIAlertGiftController> ();
		controller.SetData (list);
		if (confirmDelegate != null) {
			controller.confirmEventDelegate = confirmDelegate;
		}
    }

    static public void ShowLoginReward()
    {
        if (Config.AlertViewZ < Config.INIT_ALERT_Z)
        {
            return;
        }

        GameObject alertViewLayerPrefab = Resources.Load("Prefabs/UI/LoginRewardUI") as GameObject;
        GameObject alertViewLayer = GameObject.Instantiate(alertViewLayerPrefab) as GameObject;
        alertViewLayer.transform.localPosition = new Vector3(0, 0, Config.AlertViewZ);
    }



    private static GameObject _loadingLayer;

	/// <summary>
	/// Keeps at most one loading overlay, tracked in a static field, so repeated calls are ignored
	/// until DismissLoading.
	/// </summary>
	static public void ShowLoading(){
		if (_loadingLayer == null) {
			GameObject alertViewLayerPrefab = Resources.Load ("Prefabs/UI/LoadingUI") as GameObject;
			_loadingLayer = GameObject.Instantiate (alertViewLayerPrefab) as GameObject;
			_loadingLayer.transform.localPosition = new Vector3 (0, 0, 0);
		}
	}

	static public void DismissLoading(){
		if (_loadingLayer != null) {
			GameObject.Destroy (_loadingLayer);
			_loadingLayer = null;
		}
    } 


    /// <summary>
    /// Scales fixedDeltaTime with timeScale so physics still steps 50 times per real second; speed
    /// 0.5 gives a step of 0.01.
    /// </summary>
    static public void SetGameSpeed(float speed) {
		Time.timeScale = speed;
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}
}
