/*
 * Drives the home screen where one or two characters are picked, reskinned and started, using
 * iTween for every slide and looping the GO button's wobble. Characters are prefabs named by id,
 * loaded from Resources. Each side, left or right, slides out to an off-screen anchor, is
 * replaced, and slides back in. The iTween completion callbacks, called by method name, set the
 * per-side animating flags that gate the GO button, the mode toggles and the skin and lock
 * buttons. The right side holds a placeholder prefab in single mode, shown by a right index of -1.
 * The chosen ids and mode are written to GameAttribute before the loading scene is opened.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Scene controller for the home menu; registers itself in the static instance and subscribes to
/// GameAttribute value changes for its lifetime.
/// </summary>
public class HomeController : MonoBehaviour {
	
	/// <summary>
	/// Set in Start and cleared in OnDestroy, so it is null before Start runs and after the scene
	/// is torn down.
	/// </summary>
	public static HomeController instance = null;
	
	/// <summary>
	/// Resources path prefix for character prefabs; the character id is appended, so an id of 101
	/// loads "Prefabs/UI/UI_Player_101".
	/// </summary>
	public const string UIKey = "Prefabs/UI/UI_Player_";
	
	public GameObject root;
	
	public UIButton goBtn;
	
	public GameObject onePlayerBtn;
	public GameObject twoPlayersBtn;
	
	public GameObject[] bottomButtons = new GameObject[4];
	
	/// <summary>
	/// Duration in seconds of most character slide tweens; the mode-switch slide-out and the
	/// placeholder slide-in use 0.8 s instead.
	/// </summary>
	const float time = 1.5f;

	/// <summary>
	/// Anchors whose local x values are the tween targets: "Outside" is where a character starts
	/// and leaves, "Inside" is where it rests.
	/// </summary>
	public Transform posLeftPlayerOutside;
	public Transform posLeftPlayerInside;
	public Transform posRightPlayerOutside;
	public Transform posRightPlayerInside;
	
	GameObject leftPlayer;
	GameObject rightPlayer;
	
	/// <summary>
	/// Ordered character ids; the left and right indexes select into it, and skin selection
	/// overwrites entries in place.
	/// </summary>
	List<int> _listPlayer;
	
	/// <summary>
	/// Static, so the selected indexes outlive this component and are reused when the home scene
	/// loads again; _rightIndex is -1 while single mode shows the placeholder.
	/// </summary>
	static int _leftIndex = 0;
	static int _rightIndex = 0;
	
	public GameObject leftSkinBtn;
	public GameObject leftSkinContainer;
	public GameObject leftSkinBg;
	
	public GameObject rightSkinBtn;
	public GameObject rightSkinContainer;
	public GameObject rightSkinBg;
	
	public GameObject changeSkinFX;
	
	/// <summary>
	/// Skin buttons found under each skin container in Start; SetSkinButtons fills them with ids.
	/// </summary>
	UISkinButtonController[] _skinLeftControllers;
	UISkinButtonController[] _skinRightControllers;
	
	public GameObject leftLockBtn;
	public GameObject rightLockBtn;
	
	public UILabel labelRmb;
	public UILabel labelEcoin;
	public UILabel labelTime; 
	
	public GameObject leftTip;
	public GameObject rightTip;
	
	public GameObject containerScore;
	public UILabel labelHighScoreTip;
	public UILabel labelHighScore;
	
	/// <summary>
	/// True while a side's slide-out/slide-in chain runs; set through
	/// SetLeftAnimating/SetRightAnimating so the dependent buttons update together.
	/// </summary>
	bool _isLeftAnimating = false;
	bool _isRightAnimating = false;
	
	/// <summary>
	/// True during the 0.3 s delay between picking a skin and swapping the prefab, so a second pick
	/// on that side is ignored.
	/// </summary>
	bool _isLeftChanging = false;
	bool _isRightChanging = false;
	
	/// <summary>
	/// Set when single mode writes -1 to _rightIndex, so the next switch to two players restarts
	/// the right side at index 0 rather than at -1.
	/// </summary>
	bool _isNeedResetRightIndex = false;

	/// <summary>
	/// Order matters here: the player list and skin controllers must be in place before
	/// InitLeftPlayer, and GO is disabled until the left slide-in callback re-enables it.
	/// </summary>
	void Start () {
	
		instance = this;
		
		GameAttribute.SetGameSpeed(1f);
		GameAttribute.instance.tagBack = Config.TAG_QUIT;
		GameAttribute.instance.isRewardScene = false;
		GameConfig.isRunning = false;
		
		ConfigUIWithPlatformAndTarget();

		// Currency labels are filled once here and afterwards refreshed only through
		// OnChargeValueChanged.
		labelRmb.text = "" + GameAttribute.instance.GetChargeValue(ItemType.RMB);
		labelEcoin.text = "" + GameAttribute.instance.GetChargeValue(ItemType.E_COIN);

		GameAttribute.instance.AddDelegateCharege(OnChargeValueChanged);
		GameAttribute.instance.AddDelegateNormal(OnNormalValueChanged);

		_listPlayer = GameAttribute.instance.listPlayer;

		_skinLeftControllers = leftSkinContainer.GetComponentsInChildren<UISkinButtonController>();
		_skinRightControllers = rightSkinContainer.GetComponentsInChildren<UISkinButtonController>();

		NGUITools.SetActive (leftSkinBtn, false);
		NGUITools.SetActive (rightSkinBtn, false);
		
		EnableGo(false);
		
		_isLeftChanging = false;
		_isRightChanging = false;
		
		InitLeftPlayer();
		
		_isNeedResetRightIndex = false;
		// Setting a toggle's value here is the only point where the saved mode reaches the UI; if
		// the mode is neither value, no toggle is set by this method.
		if (GameAttribute.instance.currentMode == GameAttribute.Mode.TwoPlayers) {
			twoPlayersBtn.GetComponent<UIToggle>().value = true;
		} else if (GameAttribute.instance.currentMode == GameAttribute.Mode.Single) {
			onePlayerBtn.GetComponent<UIToggle>().value = true;
		} else {
		}
		
		if (AudioManager.instance != null) {
			AudioManager.instance.PlayHome();
		}
		
		PlatformManager.instance.CheckVersion ();
		
		// The login reward popup is shown only when the user check passes and the popup has not
		// yet been shown, per the Config flag.
		if (User.Instance.CheckLoginReward() && !Config.hasPopupWindowLoginRewardShowed) 
		{
			GameAttribute.ShowLoginReward ();
		}
	}
	
	/// <summary>
	/// Removes the same two delegates added in Start, so GameAttribute stops calling into a
	/// destroyed controller.
	/// </summary>
	void OnDestroy() {
		instance = null;
		GameAttribute.instance.RemoveDelegateCharge(OnChargeValueChanged);
		GameAttribute.instance.RemoveDelegateNormal(OnNormalValueChanged);
	}

	/// <summary>
	/// Only bottom buttons 2 and 1 are touched: 2 is always shown, and 1 follows
	/// Config.isNeedShowRank.
	/// </summary>
	void ConfigUIWithPlatformAndTarget() {
		NGUITools.SetActive(bottomButtons[2], true);
		NGUITools.SetActive(bottomButtons[1], Config.isNeedShowRank);
	}
	
	/// <summary>
	/// Enabling starts the Rotate1-2-3 tween loop; disabling stops all iTween tweens on the button,
	/// which breaks the loop because no oncomplete fires, and snaps its rotation back to zero.
	/// </summary>
	void  EnableGo(bool enable)
	{
		if (enable) 
		{
			Rotate1 ();
		} 
		else 
		{
			iTween.Stop (goBtn.gameObject);
			goBtn.gameObject.transform.localRotation = Quaternion.identity;
		}
		
        goBtn.isEnabled = enable;
	}
	
	/// <summary>
	/// First step of the GO wobble: after a 0.8 s pause, turns to z 20 in 0.3 s, then Rotate2
	/// swings to -20 in 1.0 s and Rotate3 returns to 0 in 0.3 s before calling this again, about
	/// 2.4 s per cycle.
	/// </summary>
	void Rotate1()
	{
		Hashtable h = new Hashtable();
		h.Add("z",20);
		h.Add("delay",0.8f);
		h.Add("time",0.3f);
		h.Add("islocal",true);
		h.Add("ignoretimescale",false);
		h.Add("easetype",iTween.EaseType.easeOutSine);
		
		h.Add("oncompletetarget",this.gameObject);
		h.Add("oncomplete","Rotate2");
		
		iTween.RotateTo(goBtn.gameObject,h);
	}
	
	void Rotate2()
	{
		Hashtable h = new Hashtable();
		h.Add("z",-20);
		h.Add("time",1.0f);
		h.Add("islocal",true);
		h.Add("ignoretimescale",false);
		h.Add("easetype",iTween.EaseType.easeInOutSine);
		
		h.Add("oncompletetarget",this.gameObject);
		h.Add("oncomplete","Rotate3");
		
		iTween.RotateTo(goBtn.gameObject,h);
	}
	
	void Rotate3()
	{
		Hashtable h = new Hashtable();
		h.Add("z",0);
		h.Add("time",0.3f);
		h.Add("islocal",true);
		h.Add("ignoretimescale",false);
		h.Add("easetype",iTween.EaseType.easeOutSine);
		
		h.Add("oncompletetarget",this.gameObject);
		h.Add("oncomplete","Rotate1");
		
		iTween.RotateTo(goBtn.gameObject,h);
	}
	
	/// <summary>
	/// Ignored while either side is sliding, since the indexes may already point at a character
	/// that is not yet shown.
	/// </summary>
	public void StartGame() {

		// 角色正在切换动画，按go按钮无效
		if (_isLeftAnimating || _isRightAnimating) {
			return;
		}
		
		StringManager manager = StringManager.Instance;
		
		// 判断角色是否已解锁（1P和2P使用的角色都需判断）
		if (onePlayerBtn.GetComponent<UIToggle>().value) {
		
			// A normal value of 0 for the character id means it is not owned; the alert's delegate
			// opens the shop tab matching the character's type, and the game does not start.
			int leftId = _listPlayer[_leftIndex];
			Item leftItem = ItemManager.Instance.GetItemById(leftId);
			if (leftItem != null) {
				ItemType leftType = leftItem.type;
				int leftNormalValue = GameAttribute.instance.GetNormalValue(leftId);
				if (leftNormalValue == 0) {
					// 判断类型
					if (leftType == ItemType.MALE) {
						// cancel 跳转男角色商城, ok 无操作
						GameAttribute.ShowAlert(manager.stringMapper.no_clothes, new EventDelegate(this.ShowShopMale));
					} else if (leftType == ItemType.FEMALE) {
						// cancel 跳转女角色商城, ok 无操作
						GameAttribute.ShowAlert(manager.stringMapper.no_clothes, new EventDelegate(this.ShowShopFemale));
					}
					
					// 不进行游戏
					return;
				}
			}
			
			// A character whose item cannot be found skips the ownership check and starts anyway.
			SinglePlay();
			
		} else if (twoPlayersBtn.GetComponent<UIToggle>().value) {

			// 判断左侧角色是否已解锁
			int leftId = _listPlayer[_leftIndex];
			// Two-player mode checks the left character first, so when both are locked only the
			// left one's alert is shown.
			Item leftItem = ItemManager.Instance.GetItemById(leftId);
			if (leftItem != null) {
				ItemType leftType = leftItem.type;
				int leftNormalValue = GameAttribute.instance.GetNormalValue(leftId);
				if (leftNormalValue == 0) {
					// 判断类型
					if (leftType == ItemType.MALE) {
						// cancel 跳转男角色商城, ok 无操作
						GameAttribute.ShowAlert(manager.stringMapper.no_clothes, new EventDelegate(this.ShowShopMale));
					} else if (leftType == ItemType.FEMALE) {
						// cancel 跳转女角色商城, ok 无操作
						GameAttribute.ShowAlert(manager.stringMapper.no_clothes, new EventDelegate(this.ShowShopFemale));
					}
					
					// 不进行游戏
					return;
				}
			}
			
			// 判断右侧角色是否已解锁
			int rightId = _listPlayer[_rightIndex];
			// _rightIndex here is a real index, because entering two-player mode always replaces
			// -1 with 0 or above.
			Item rightItem = ItemManager.Instance.GetItemById(rightId);
			if (rightItem != null) {
				ItemType rightType = rightItem.type;
				int rightNormalValue = GameAttribute.instance.GetNormalValue(rightId);
				if (rightNormalValue == 0) {
					// 判断类型
					if (rightType == ItemType.MALE) {
						// cancel 跳转男角色商城, ok 无操作
						GameAttribute.ShowAlert(manager.stringMapper.no_clothes, new EventDelegate(this.ShowShopMale));
					} else if (rightType == ItemType.FEMALE) {
						// cancel 跳转女角色商城, ok 无操作
						GameAttribute.ShowAlert(manager.stringMapper.no_clothes, new EventDelegate(this.ShowShopFemale));
					}
					
					// 不进行游戏
					return;
				}
			}
			
			MultiPlay();
			
		} else {
		}
	}
	
	/// <summary>
	/// Saves the mode and chosen id to GameAttribute, sets rightId to 0 for single play, then loads
	/// the "LoadScene" scene.
	/// </summary>
	void SinglePlay() {
		AudioManager.instance.PlayMusic("level", 0.2f);
		AudioManager.instance.PlaySound("startgame", 1, AudioManager.DefaultPriority, false); 
		
		GameAttribute.instance.isSinglePlay = true;
		GameAttribute.instance.currentMode = GameAttribute.Mode.Single;
		
		int leftId = _listPlayer[_leftIndex];
		
		GameAttribute.instance.leftId = leftId;
		GameAttribute.instance.rightId = 0;
		
		Application.LoadLevel ("LoadScene");
	}
	
	/// <summary>
	/// Same as SinglePlay but stores both ids and the two-player mode.
	/// </summary>
	void MultiPlay() {
		AudioManager.instance.PlayMusic("level", 0.3f);
		AudioManager.instance.PlaySound("startgame", 1, AudioManager.DefaultPriority, false); 
		
		GameAttribute.instance.isSinglePlay = false;
		GameAttribute.instance.currentMode = GameAttribute.Mode.TwoPlayers;
		
		int leftId = _listPlayer[_leftIndex];
		int rightId = _listPlayer[_rightIndex];
		
		GameAttribute.instance.leftId = leftId;
		GameAttribute.instance.rightId = rightId;
		
		Application.LoadLevel ("LoadScene");
	}
	
	/// <summary>
	/// Reacts only to the toggle that turned on, so the off event from the other toggle in the pair
	/// does nothing.
	/// </summary>
	public void OnToggle() {
		if (UIToggle.current.value == true) {
			if (UIToggle.current == onePlayerBtn.GetComponent<UIToggle>()) {
				SelectOnePlayerMode();
			} else if (UIToggle.current == twoPlayersBtn.GetComponent<UIToggle>()) {
				SelectTwoPlayersMode();
			}
		}
	}
	
	/// <summary>
	/// Slides the right character out (0.1 s delay, 1.5 s), then InitAlpaca puts the placeholder in
	/// its place; with no right object the placeholder is created at once.
	/// </summary>
	public void SelectOnePlayerMode() { 
	
		if (_isRightAnimating) {
			return;
		}

		// Marks the right side busy before anything else, which also disables both mode toggles
		// until the placeholder has slid in.
		SetRightAnimating(true);
		
		GameAttribute.instance.currentMode = GameAttribute.Mode.Single;
		
		_rightIndex = -1;
		_isNeedResetRightIndex = true;

		ToggleHighScore();
		
		if (rightPlayer != null) {
			Animator ani = rightPlayer.GetComponentInChildren<Animator>();
			if (ani != null) {
				ani.CrossFade("GoRight", 0, -1, 0);
			}
			
			Hashtable h = new Hashtable();
			h.Add("x",posRightPlayerOutside.localPosition.x);
			h.Add("delay", 0.1f);
			h.Add("time", time);
			h.Add("islocal",true);
			h.Add("ignoretimescale",false);
			h.Add("easetype",iTween.EaseType.easeInOutSine);
			
			h.Add("oncompletetarget",this.gameObject);
			h.Add("oncomplete","InitAlpaca");
			
			iTween.MoveTo(rightPlayer,h);
		} else {
			InitAlpaca();
		}
	}
	
	/// <summary>
	/// Replaces the right slot with a real character; the slide-out here takes 0.8 s with no delay,
	/// and InitRightPlayer loads the new one.
	/// </summary>
	public void SelectTwoPlayersMode() {
	
		if (_isRightAnimating) {
			return;
		}
		
		SetRightAnimating(true);
		
		GameAttribute.instance.currentMode = GameAttribute.Mode.TwoPlayers;
		
		// 重置右边角色索引
		if (_isNeedResetRightIndex) {
			_rightIndex = 0;
			_isNeedResetRightIndex = false;
		}
		// 单变双时，也需重置右边角色索引，代码统一，将右边角色索引加1 
		if (_rightIndex == _leftIndex) {
			// Keeps the two sides on different characters: with 4 ids and left at 0, a reset right
			// index of 0 becomes 1.
			_rightIndex = (_rightIndex + 1) % _listPlayer.Count;
		}
		
		ToggleHighScore();
		
		if (rightPlayer != null) {
			Animator ani = rightPlayer.GetComponentInChildren<Animator>();
			if (ani != null) {
				ani.CrossFade("GoRight", 0, -1, 0);
			}
			
			Hashtable h = new Hashtable();
			h.Add("x",posRightPlayerOutside.localPosition.x);
			h.Add("time", 0.8f);
			h.Add("islocal",true);
			h.Add("ignoretimescale",false);
			h.Add("easetype",iTween.EaseType.easeOutSine);
			
			h.Add("oncompletetarget",this.gameObject);
			h.Add("oncomplete","InitRightPlayer");
			
			iTween.MoveTo(rightPlayer,h);
		} else {
			InitRightPlayer();
		}
	}
	
	/// <summary>
	/// Works in two passes: if the score panel is above y 100 (e.g. at 200), it first moves to 94
	/// and calls itself on completion; that second call sees y 94, swaps in the mode's label and
	/// high score, and moves back to 200.
	/// </summary>
	public void ToggleHighScore() {
	
		Hashtable h = new Hashtable();
		
		h.Add("time", 0.5f);
		h.Add("islocal",true);
		h.Add("ignoretimescale",false);
		h.Add("easetype",iTween.EaseType.easeOutSine);
		
		if (containerScore.transform.localPosition.y > 100) {
			h.Add("y", 94);
			h.Add("oncompletetarget", this.gameObject);
			h.Add("oncomplete", "ToggleHighScore");
			
			iTween.MoveTo(containerScore, h);
		} else {
			string scoreTip = StringManager.Instance.stringMapper.best_one;
			if (GameAttribute.instance.currentMode == GameAttribute.Mode.TwoPlayers) {
				scoreTip = StringManager.Instance.stringMapper.best_two;
			}
			
			labelHighScoreTip.text = scoreTip;
			labelHighScore.text = GameAttribute.instance.GetHighScore(GameAttribute.instance.currentMode) + "";
			
			h.Add("y", 200);
			
			iTween.MoveTo(containerScore, h);
		}
	}

	/// <summary>
	/// Advances the left index cyclically, skipping the right character: with 4 ids, left 3 and
	/// right 0, (3+1)%4 gives 0, which equals right, so it becomes 1.
	/// </summary>
	public void ChangeLeftPlayer() {
		
		if (_isLeftAnimating || _isLeftChanging) {
			return;
		}

		// Nothing changes if no left object exists, so the index is only advanced when a slide-out
		// will follow.
		if (leftPlayer != null) {
			SetLeftAnimating(true);
			
			_leftIndex = (_leftIndex + 1) % _listPlayer.Count;
			
			// 当两名角色相同时，左侧角色切换，会导致右侧角色所处位置切换多次，使之变为黑人（显示异常）
			if (_leftIndex == _rightIndex) {
				_leftIndex = (_leftIndex + 1) % _listPlayer.Count;
			}
			
			Animator ani = leftPlayer.GetComponentInChildren<Animator>();
			if (ani != null) {
				ani.CrossFade("GoLeft", 0, -1, 0);
			}
			
			Hashtable h = new Hashtable();
			h.Add("x",posLeftPlayerOutside.localPosition.x);
			h.Add("time",time);
			h.Add("delay", 0.1f);
			h.Add("islocal",true);
			h.Add("ignoretimescale",false);
			h.Add("easetype",iTween.EaseType.easeInOutSine);
			
			h.Add("oncompletetarget",this.gameObject);
			h.Add("oncomplete","InitLeftPlayer");
			
			iTween.MoveTo(leftPlayer,h);
		}
	} 
	
	/// <summary>
	/// Does nothing in single mode, where the right slot holds the placeholder and _rightIndex is
	/// -1.
	/// </summary>
	public void ChangeRightPlayer() {
	
		if (IsSingleMode()) {
			return;
		}
		
		if (_isRightAnimating || _isRightChanging) {
			return;
		}
		
		if (rightPlayer != null) {
			SetRightAnimating(true);
		
			// Same cyclic step as the left side, skipping the left character's index.
			_rightIndex = (_rightIndex + 1) % _listPlayer.Count;
			
			// 当两名角色相同时，右侧角色切换，会导致左侧角色所处位置切换多次，使之变为黑人（显示异常）
			if (_rightIndex == _leftIndex) {
				_rightIndex = (_rightIndex + 1) % _listPlayer.Count;
			}
			
			Animator ani = rightPlayer.GetComponentInChildren<Animator>();
			if (ani != null) {
				ani.CrossFade("GoRight", 0, -1, 0);
			}
			
			Hashtable h = new Hashtable();
			h.Add("x",posRightPlayerOutside.localPosition.x);
			h.Add("time",time);
			h.Add("delay", 0.1f);
			h.Add("islocal",true);
			h.Add("ignoretimescale",false);
			h.Add("easetype",iTween.EaseType.easeInOutSine);
			
			h.Add("oncompletetarget",this.gameObject);
			h.Add("oncomplete","InitRightPlayer");
			
			iTween.MoveTo(rightPlayer,h);
		}
	} 
	
	/// <summary>
	/// Replaces the left character with the prefab for the current index, placed at the outside
	/// anchor, then slides it inside over 1.5 s and calls OnLeftPlayerInitCompleted.
	/// </summary>
	void InitLeftPlayer() {
		
		if (leftPlayer != null) {
			Destroy(leftPlayer);
			leftPlayer = null;
		}
		
		GameObject load = Resources.Load(UIKey + _listPlayer[_leftIndex]) as GameObject;
		leftPlayer = GameObject.Instantiate(load) as GameObject;
		
		leftPlayer.transform.parent = root.gameObject.transform;
		leftPlayer.transform.localPosition = posLeftPlayerOutside.localPosition ;
		leftPlayer.transform.localRotation = load.transform.localRotation;
		leftPlayer.transform.localScale = load.transform.localScale;
		leftPlayer.layer = root.gameObject.layer;

		Animator ani = leftPlayer.GetComponent<Animator>();
		// 男角色，修正动画
		if (ItemManager.Instance.GetItemById(_listPlayer[_leftIndex]).type == ItemType.MALE) {
			ani.CrossFade("ComeLeft", 0, -1, 0.45f);
		} 
		// 兔女郎，修正动画
		else if (_listPlayer[_leftIndex] == 302) {
			ani.CrossFade("ComeLeft", 0, -1, 0.53f);
		} 
		// 机器人和女人，正常动画
		else {
			ani.CrossFade("ComeLeft", 0, -1, 0.4f);
		}
		
		Hashtable h = new Hashtable();
		h.Add("x",posLeftPlayerInside.localPosition.x);
		h.Add("time",time);
		h.Add("islocal",true);
		h.Add("ignoretimescale",false);
		h.Add("easetype",iTween.EaseType.easeOutSine);
		
		h.Add("oncompletetarget",this.gameObject);
		h.Add("oncomplete","OnLeftPlayerInitCompleted");
		
		iTween.MoveTo(leftPlayer,h);
	}
	
	/// <summary>
	/// Right-side version of InitLeftPlayer; it needs _rightIndex to be a valid index, so it is
	/// only reached in two-player mode.
	/// </summary>
	void  InitRightPlayer() {
	
		if (rightPlayer != null) {
			Destroy(rightPlayer);
			rightPlayer = null;
		}
		
		GameObject load = Resources.Load(UIKey + _listPlayer[_rightIndex]) as GameObject;
		rightPlayer = GameObject.Instantiate(load) as GameObject;
		
		rightPlayer.transform.parent = root.gameObject.transform;
		rightPlayer.transform.localPosition = posRightPlayerOutside.localPosition ;
		rightPlayer.transform.localRotation = load.transform.localRotation;
		rightPlayer.transform.localScale = load.transform.localScale;
		rightPlayer.layer = root.gameObject.layer;

		Animator ani = rightPlayer.GetComponent<Animator>();
		if (ani != null) {
			// 不能使用9 10 11 12元素来判断（ComeRight并没有设置该元素对应的值）
			// 男角色，修正动画
			if (ItemManager.Instance.GetItemById(_listPlayer[_rightIndex]).type == ItemType.MALE) {
				ani.CrossFade("ComeRight", 0, -1, 0.45f);
			}
			// 兔女郎，修正动画
			else if (_listPlayer[_rightIndex] == 302) {
				ani.CrossFade("ComeRight", 0, -1, 0.53f);
			}
			else {
				ani.CrossFade("ComeRight", 0, -1, 0.4f);
			}
		}
		
		Hashtable h = new Hashtable();
		h.Add("x",posRightPlayerInside.localPosition.x);
		h.Add("time",time);
		h.Add("islocal",true);
		h.Add("ignoretimescale",false);
		h.Add("easetype",iTween.EaseType.easeOutSine);
		
		h.Add("oncompletetarget",this.gameObject);
		h.Add("oncomplete","OnRightPlayerInitCompleted");
		
		iTween.MoveTo(rightPlayer,h);
	}
	
	/// <summary>
	/// Puts the fixed placeholder prefab in the right slot and slides it in over 0.8 s; the shared
	/// completion callback then finds _rightIndex -1 and skips the lock and skin buttons.
	/// </summary>
	void  InitAlpaca() {
	
		if (rightPlayer != null) {
			Destroy(rightPlayer);
			rightPlayer = null;
		}
		
		GameObject load = Resources.Load("Prefabs/UI/UI_Alpaca") as GameObject;
		rightPlayer = GameObject.Instantiate(load) as GameObject;
		
		rightPlayer.transform.parent = root.gameObject.transform;
		rightPlayer.transform.localPosition = posRightPlayerOutside.transform.localPosition;
		rightPlayer.transform.localRotation = load.transform.localRotation;
		rightPlayer.transform.localScale = load.transform.localScale;
		rightPlayer.layer = root.gameObject.layer;
		
		Hashtable h = new Hashtable();
		h.Add("x",posRightPlayerInside.localPosition.x);
		h.Add("time",0.8f);
		h.Add("islocal",true);
		h.Add("ignoretimescale",false);
		h.Add("easetype",iTween.EaseType.easeInOutSine);
		
		h.Add("oncompletetarget",this.gameObject);
		h.Add("oncomplete","OnRightPlayerInitCompleted");
		
		iTween.MoveTo(rightPlayer,h);
	}
	 
	/// <summary>
	/// End of a left slide-in: clears the busy flag, which may re-enable GO, and then builds the
	/// left skin buttons.
	/// </summary>
	void OnLeftPlayerInitCompleted () {
		
		SetLeftAnimating(false);
		
		SetSkinButtons(true);
		
		// 显示tip
		if (!Config.hasShowTip) {
			NGUITools.SetActive(leftTip, true);
			leftTip.GetComponent<TweenAlpha>().PlayForward();
			
			// NOTE 单人模式下，默认左侧角色显示tip后，右侧角色不显示tip
			// 避免从单人模式切换到双人模式后，左右侧角色都显示tip
			if (IsSingleMode()) {
				Config.hasShowTip = true;
			}
		}
	}
	
	/// <summary>
	/// End of a right slide-in, for a character or for the placeholder; SetSkinButtons finds no
	/// item while _rightIndex is -1.
	/// </summary>
	void OnRightPlayerInitCompleted() {
		
		SetRightAnimating(false);
		
		SetSkinButtons(false);
		
		// 双人模式下，且左侧角色已经显示过tip，才会显示右侧角色的tip
		if (!Config.hasShowTip && !IsSingleMode()) {
			NGUITools.SetActive(rightTip, true);
			rightTip.GetComponent<TweenAlpha>().PlayForward();
			
			Config.hasShowTip = true;
		}
	}
	
	/// <summary>
	/// Shows one side's skin button with a male or female sprite and loads that gender's skin ids
	/// into the side's controllers, marking the current one as selected.
	/// </summary>
	void SetSkinButtons(bool isLeft) {
	
		Item item = null;
		
		if (isLeft) {
			item = ItemManager.Instance.GetItemById(_listPlayer[_leftIndex]);
		} else {
			// In single mode the right index is -1, so item stays null and no skin button is set
			// up.
			if (_rightIndex != -1) {
				item = ItemManager.Instance.GetItemById(_listPlayer[_rightIndex]);
			}
		}
		
		if (item != null) {
			GameObject btn = null; 
			UISkinButtonController[] controllers = null;
			int currentIndex = 0;
			
			if (isLeft) {
				btn = leftSkinBtn;
				controllers = _skinLeftControllers;
				currentIndex = _leftIndex;
			} else {
				btn = rightSkinBtn;
				controllers = _skinRightControllers;
				currentIndex = _rightIndex;
			}
			
			if (item.type == ItemType.MALE) {
				NGUITools.SetActive(btn,true);
				btn.GetComponent<UISprite>().spriteName = "zjm_huanzhuang_nan";
				btn.GetComponent<UIButton>().normalSprite = "zjm_huanzhuang_nan";
				btn.GetComponent<UIButton>().pressedSprite = "zjm_huanzhuang_nan";

				// Fills only as many controllers as both the controller array and the id list
				// allow: 3 controllers and 5 male ids fill 3 buttons.
				for (int index = 0; index < controllers.Length && index < GameAttribute.instance.listMale.Count; index++) {
					controllers[index].SetSkinId(GameAttribute.instance.listMale[index]);
					
					if (_listPlayer[currentIndex] == GameAttribute.instance.listMale[index]) {
						controllers[index].SetSelected();
					}
				}
			}
			
			if (item.type == ItemType.FEMALE) {
				NGUITools.SetActive(btn,true);
				btn.GetComponent<UISprite>().spriteName = "zjm_huanzhuang_nv";
				btn.GetComponent<UIButton>().normalSprite = "zjm_huanzhuang_nv";
				btn.GetComponent<UIButton>().pressedSprite = "zjm_huanzhuang_nv";

				for (int index = 0; index < controllers.Length && index < GameAttribute.instance.listFemale.Count; index++) {
					controllers[index].SetSkinId(GameAttribute.instance.listFemale[index]);
				
					if (_listPlayer[currentIndex] == GameAttribute.instance.listFemale[index]) {
						controllers[index].SetSelected();
					}
				}
			}
			
			// NOTE 保证是男或女角色，自动显示一次皮肤面板
			if (item.type == ItemType.MALE || item.type == ItemType.FEMALE) {
				
				// 自动显示皮肤面板
				if (! Config.hasShowSkinContainer) {
					if (isLeft) {
						ToggleSkinContainer(leftSkinContainer, leftSkinBg, true);
					
						// 单人游戏下设置皮肤面板已经显示过了，避免往双人游戏切换时，显示皮肤面板
						if (IsSingleMode()) {
							Config.hasShowSkinContainer = true;
						}
					} else {
						ToggleSkinContainer(rightSkinContainer, rightSkinBg, true);
					
						Config.hasShowSkinContainer = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The panel's current y decides the direction: below 110 means hidden (around -274), so it is
	/// shown, otherwise hidden; this also holds in the middle of a tween.
	/// </summary>
	public void ToggleLeftSkinContainer() {
		ToggleSkinContainer(leftSkinContainer, leftSkinBg, leftSkinContainer.transform.localPosition.y < 110);
	}
	
	public void ToggleRightSkinContainer() {
		ToggleSkinContainer(rightSkinContainer, rightSkinBg, rightSkinContainer.transform.localPosition.y < 110);
	}
	
	// true显示皮肤按钮面板，false影藏皮肤按钮面板
	void ToggleSkinContainer(GameObject container, GameObject background, bool show) {
		
		// Moves the skin panel and its background together with one shared table, only the y
		// target being changed between the two tweens; it uses ignoretimescale true, unlike the
		// other tweens here.
		Hashtable hashContainer = new Hashtable();
		hashContainer.Add("islocal",true);
		hashContainer.Add("ignoretimescale",true);
		hashContainer.Add("time", 0.8f);
		hashContainer.Add("easetype",iTween.EaseType.easeOutSine);

		if (show) {
			hashContainer.Add("y", 203);
		} else {
			hashContainer.Add("y", -274);
			
			// 换皮肤面板隐藏时，对于个别角色，背景会显示出来
			// 所以让面板移动到背景下面时，对背景的bounds处理一下
			float offsetY = container.transform.parent.GetComponent<UIPanel>().clipOffset.y;
			container.transform.parent.GetComponent<UIScrollView>().MoveRelative(new Vector3(0, offsetY, 0));
		}
		
		iTween.MoveTo(container, hashContainer);
		
		hashContainer.Remove("y");

		if (show) {
			hashContainer.Add("y", -207);
		} else {
			hashContainer.Add("y", -684);
		}
		
		iTween.MoveTo(background, hashContainer);
	}
	
	/// <summary>
	/// Stops any panel tween and snaps both objects straight to their hidden y values, -274 and
	/// -684, for use while a character is sliding.
	/// </summary>
	void HideSkinContainer(GameObject container, GameObject background) {
		iTween.Stop(container);
		iTween.Stop(background);
		
		Vector3 initLocalPosition = container.transform.localPosition;
		container.transform.localPosition = new Vector3(initLocalPosition.x, -274, initLocalPosition.z);
		background.transform.localPosition = new Vector3(initLocalPosition.x, -684, initLocalPosition.z);
	}
	
	// NOTE 左侧角色动画、皮肤按钮动画、换装皮肤面板动画、go按钮动画需要时间，所以在每个动画前用一个标志记着这些动画是否执行中
	void SetLeftAnimating (bool isAnimating) {
		// Entering the busy state hides the skin and lock buttons and the skin panel and disables
		// GO; leaving it shows the lock button only if the character is not owned.
		_isLeftAnimating = isAnimating;
		
		if (isAnimating) {
			NGUITools.SetActive(leftSkinBtn, false);
			NGUITools.SetActive(leftLockBtn, false);
			HideSkinContainer(leftSkinContainer, leftSkinBg);
			
			EnableGo(false);
		} else {
			int id = _listPlayer[_leftIndex];
			int normalValue = GameAttribute.instance.GetNormalValue(id);
			if (normalValue <= 0) {
				NGUITools.SetActive(leftLockBtn, true);
			}
		}
		
		// NOTE 只有左侧角色动画和右侧角色动画都完成，才恢复go按钮
		if (!_isLeftAnimating && !_isRightAnimating) {
			EnableGo(true);
		}
	}
	
	/// <summary>
	/// Right-side counterpart of SetLeftAnimating; it also disables the mode toggles while busy,
	/// and skips the lock check when the placeholder is shown.
	/// </summary>
	void SetRightAnimating (bool isAnimating) {
		_isRightAnimating = isAnimating;
		
		if (isAnimating) {
			NGUITools.SetActive(rightSkinBtn, false);
			NGUITools.SetActive(rightLockBtn, false);
			HideSkinContainer(rightSkinContainer, rightSkinBg);
			
			EnableGo(false);
		} else {
			if (_rightIndex != -1) {
				int id = _listPlayer[_rightIndex];
				int normalValue = GameAttribute.instance.GetNormalValue(id);
				if (normalValue <= 0) {
					NGUITools.SetActive(rightLockBtn, true);
				}
			}
		}
		
		// 动画期间禁用单双模式切换
		onePlayerBtn.GetComponent<UIToggle>().enabled = !isAnimating;
		twoPlayersBtn.GetComponent<UIToggle>().enabled = !isAnimating;
		
		// NOTE 只有左侧角色动画和右侧角色动画都完成，才恢复go按钮
		if (!_isLeftAnimating && !_isRightAnimating) {
			EnableGo(true);
		}
	}
	
	/// <summary>
	/// Reads the mode from GameAttribute, so it changes as soon as a mode selection method writes
	/// it, before any slide has finished.
	/// </summary>
	bool IsSingleMode() {
		return GameAttribute.instance.currentMode == GameAttribute.Mode.Single;
	}
	
	// 选皮肤按钮
	public void SelectedSkin(UISkinButtonController skinController) {
		
		// Skin id 0 and any id already on screen on either side are ignored.
		int skinId = skinController.skinId;
		
		if (skinId == 0) {
			return;
		}
		
		if (skinId == _listPlayer[_leftIndex]) {
			return;
		}
		
		if (_rightIndex != -1 && skinId == _listPlayer[_rightIndex]) {
			return;
		}
		
		// The side is chosen by type: a skin of the left character's type goes to the left side,
		// any other type to the right, so when both characters share a type the left side always
		// takes it.
		ItemType itemType = ItemManager.Instance.GetItemById(skinId).type;
		Item leftItem = ItemManager.Instance.GetItemById(_listPlayer[_leftIndex]);
		
		// The effect is created before the busy checks below, so it is spawned even when a busy
		// side skips the change.
		GameObject effect = NGUITools.AddChild(root, changeSkinFX);
		effect.transform.parent = root.gameObject.transform;
		effect.layer = root.gameObject.layer;

		if (leftItem != null && itemType == leftItem.type) {
			if (!_isLeftChanging && !_isLeftAnimating) {
				_isLeftChanging = true;
				
				NGUITools.SetActive(leftLockBtn, false);
				// Writing the skin id into the list slot makes later loads at this index,
				// including StartGame, use the new skin.
				_listPlayer[_leftIndex] = skinId;
				GameAttribute.instance.leftId = skinId;
				
				effect.transform.localPosition = new Vector3(posLeftPlayerInside.localPosition.x, -20, -400);
				
				// The prefab swap waits 0.3 s so the effect plays before the character changes.
				Invoke("BeginChangeLeftSkin", 0.3f);
			}
		} else {
			if (!_isRightChanging && !_isRightAnimating) {
				_isRightChanging = true;
				
				NGUITools.SetActive(rightLockBtn, false);
				_listPlayer[_rightIndex] = skinId;
				GameAttribute.instance.rightId = skinId;
				
				effect.transform.localPosition = new Vector3(posRightPlayerInside.localPosition.x, -20, -400);
				
				Invoke("BeginChangeRightSkin", 0.3f);
			}
		}
	}
	
	/// <summary>
	/// Swaps the left prefab in place at the inside anchor with no slide and fires its "Show"
	/// trigger, then refreshes the lock button and clears the changing flag.
	/// </summary>
	void BeginChangeLeftSkin() {
	
		if (leftPlayer != null) {
			Destroy(leftPlayer);
			
			GameObject load = Resources.Load(UIKey + _listPlayer[_leftIndex]) as GameObject;
			leftPlayer = GameObject.Instantiate(load) as GameObject;

			leftPlayer.transform.parent = root.gameObject.transform;
			leftPlayer.transform.localPosition = posLeftPlayerInside.transform.localPosition;
			leftPlayer.transform.localRotation = load.transform.localRotation;
			leftPlayer.transform.localScale = load.transform.localScale;
			leftPlayer.layer = root.gameObject.layer;

			Animator ani = leftPlayer.GetComponentInChildren<Animator>();
			ani.SetTrigger("Show");
		}
		
		NGUITools.SetActive(leftLockBtn, IsLeftLocked());
		
		_isLeftChanging = false;
	}
	
	/// <summary>
	/// Right-side counterpart of BeginChangeLeftSkin.
	/// </summary>
	void BeginChangeRightSkin() {
		
		if (rightPlayer != null) {
			Destroy(rightPlayer);
			
			GameObject load = Resources.Load(UIKey +  _listPlayer[_rightIndex]) as GameObject;
			rightPlayer = GameObject.Instantiate(load) as GameObject;

			rightPlayer.transform.parent = root.gameObject.transform;
			rightPlayer.transform.localPosition = posRightPlayerInside.transform.localPosition ;
			rightPlayer.transform.localRotation = load.transform.localRotation;
			rightPlayer.transform.localScale = load.transform.localScale;
			rightPlayer.layer = root.gameObject.layer;
			
			Animator ani = rightPlayer.GetComponent<Animator>();
			ani.SetTrigger("Show");
		}
		
		NGUITools.SetActive(rightLockBtn, IsRightLocked());
		
		_isRightChanging = false;
	}
	
	/// <summary>
	/// Opens the shop tab for the character's type, and only while the character is locked.
	/// </summary>
	public void OnLeftLockClicked() {
		if (IsLeftLocked()) {
			Item item = ItemManager.Instance.GetItemById(_listPlayer[_leftIndex]);
			if (item.type == ItemType.MALE) {
				ShowShopMale();
			} else if (item.type == ItemType.FEMALE) {
				ShowShopFemale();
			}
		}
	}
	
	public void OnRightLockClicked() {
		if (IsRightLocked()) {
			Item item = ItemManager.Instance.GetItemById(_listPlayer[_rightIndex]);
			if (item.type == ItemType.MALE) {
				ShowShopMale();
			} else if (item.type == ItemType.FEMALE) {
				ShowShopFemale();
			}
		}
	}
	
	/// <summary>
	/// Locked means a normal value of zero or below for the current id.
	/// </summary>
	public bool IsLeftLocked() {
		int id = _listPlayer[_leftIndex];
		int normalValue = GameAttribute.instance.GetNormalValue(id);

		return normalValue <= 0;
	}
	
	/// <summary>
	/// The placeholder is never reported as locked.
	/// </summary>
	public bool IsRightLocked() {
		
		if (_rightIndex == -1) {
			return false;
		}
	
		int id = _listPlayer[_rightIndex];
		int normalValue = GameAttribute.instance.GetNormalValue(id);
		
		return normalValue <= 0;
	}
	
	/// <summary>
	/// Picks the shop tab from the name of the button that was clicked: "MoneyBar" gives 5,
	/// "EMoneyBar" gives 4, anything else 0.
	/// </summary>
	public void ShowShop() {
		if (UIButton.current.name == "MoneyBar") {
			ShowShop(5);
		} else if (UIButton.current.name == "EMoneyBar") {
			ShowShop(4);
		} else {
			ShowShop(0);
		}
	}

	public void ShowShopMale() {
		ShowShop(0);
	}
	
	public void ShowShopFemale() {
		ShowShop(1);
	}
	
	/// <summary>
	/// Slides both skin panels away, then instantiates the shop under root at z -500 and hands it
	/// the starting tab.
	/// </summary>
	public void ShowShop(int defaultTab) {
	
		if (leftSkinContainer != null) {
			ToggleSkinContainer(leftSkinContainer, leftSkinBg, false);
		}
		
		if (rightSkinContainer != null) {
			ToggleSkinContainer(rightSkinContainer, rightSkinBg, false);
		}
		
		GameObject load = Resources.Load("Prefabs/UI/Shop/ShopUI") as GameObject;
		GameObject shopUI = GameObject.Instantiate(load) as GameObject;
	
		shopUI.transform.parent = root.gameObject.transform ;
		shopUI.transform.localPosition = new Vector3(0,0,-500);
		shopUI.transform.localScale = Vector3.one;
		
		shopUI.GetComponent<UIShopController>().SetDefaultTab(defaultTab);
	}
	
	/// <summary>
	/// Same pattern as ShowShop, but the settings prefab is placed at z 0 and gets no tab.
	/// </summary>
	public void ShowSetting() {
		if (leftSkinContainer != null) {
			ToggleSkinContainer(leftSkinContainer, leftSkinBg, false);
		}
		
		if (rightSkinContainer != null) {
			ToggleSkinContainer(rightSkinContainer, rightSkinBg, false);
		}
		
		GameObject load = Resources.Load("Prefabs/UI/SettingUI") as GameObject;
		GameObject settingUI = GameObject.Instantiate(load) as GameObject;
	
		settingUI.transform.parent = root.gameObject.transform ;
		settingUI.transform.localPosition = new Vector3(0,0,0);
		settingUI.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Same pattern as ShowShop for the rank prefab.
	/// </summary>
	public void ShowRank() {
	
		if (leftSkinContainer != null) {
			ToggleSkinContainer(leftSkinContainer, leftSkinBg, false);
		}
		
		if (rightSkinContainer != null) {
			ToggleSkinContainer(rightSkinContainer, rightSkinBg, false);
		}
		
		GameObject load = Resources.Load("Prefabs/UI/RankUI") as GameObject;
		GameObject rankUI = GameObject.Instantiate(load) as GameObject;
	
		rankUI.transform.parent = root.gameObject.transform ;
		rankUI.transform.localPosition = new Vector3(0,0,-500);
		rankUI.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Unlike the other panels, this one does not hide the skin panels first.
	/// </summary>
	public void ShowNotice() {
		
		GameObject load = Resources.Load("Prefabs/UI/ActivityUI") as GameObject;
		GameObject activityUI = GameObject.Instantiate(load) as GameObject;
	
		activityUI.transform.parent = root.gameObject.transform ;
		activityUI.transform.localPosition = new Vector3(0,0,-500);
		activityUI.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Does nothing unless the platform equals PLATFORM_ANDROID_CM.
	/// </summary>
	public void ShowMoreGames() {
		if (PlatformManager.platform == PlatformManager.PLATFORM_ANDROID_CM)
			AndroidCMManager.Instance.ShowMoreGames();
	}

	/// <summary>
	/// The value argument is not used; the label is read again from GameAttribute, and types other
	/// than the two cases are ignored.
	/// </summary>
	public void OnChargeValueChanged(ItemType type, int value) {
		switch (type) {
			case ItemType.RMB: {
				labelRmb.text = "" + GameAttribute.instance.GetChargeValue(ItemType.RMB);
				break;
			}
			case ItemType.E_COIN: {
				labelEcoin.text = "" + GameAttribute.instance.GetChargeValue(ItemType.E_COIN);
				break;
			}
		}
	}
	
	/// <summary>
	/// Any change reported for an id on screen hides that side's lock button, whatever the new
	/// value is; the right side is checked only while a real character is shown.
	/// </summary>
	public void OnNormalValueChanged(int id, int value) {
		if (id == _listPlayer[_leftIndex]) {
			NGUITools.SetActive(leftLockBtn, false);
		} 
		if (_rightIndex != -1 && id == _listPlayer[_rightIndex]) {
			NGUITools.SetActive(rightLockBtn, false);
		}
	}
}
