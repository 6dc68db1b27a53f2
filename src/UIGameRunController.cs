/*
 * Drives the in-run HUD: per-player score and coin panels, a pause button, a fading
 * distance/message banner, a scaled countdown before resuming, and per-player power-up icons with
 * a cooldown fill. InitUI hides everything and resets the fills, and GameStart then shows the
 * panels, wires the pause button and builds the reward progress items. Power-up display runs in
 * Start/End pairs: Start sets the icon and launches a coroutine, started by string name, that
 * polls the player's power-up rate. End hides the icon and stops that coroutine by the same name.
 * The countdown chains iTween scale animations through the CountDown callback until the number
 * reaches zero, then resumes the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGameRunController : MonoBehaviour {

	public GameObject leftPlayerUI;
	public GameObject rightPlayerUI;
	public UILabel leftScoreLabel;
	public UILabel leftCoinLabel;
	public UILabel rightScoreLabel;
	public UILabel rightCoinLabel;
	public GameObject pauseButton;
	public GameObject leftPlayerBuffObj;
	public GameObject rightPlayerBuffObj;

	public UISprite leftItemSprite;
	public UISprite rightItemSprite;
	public UISprite leftCDSprite;
	public UISprite rightCDSprite;

	public TweenAlpha distanceTween;
	public UILabel distanceLabel;
	public UILabel messageLabel;
	public UILabel countdownLabel;

	public GameObject reward;

	#region Progress Item variable
	public const int RewardCount = 10;
	public GameObject[] progressItems;
	#endregion

	public void InitUI(){

		// Ends any power-up polling coroutines left from an earlier run, so they stop writing
		// cooldown fills after this reset.
		StopAllCoroutines ();

		// A fill of 1 is the full cooldown ring; the polling coroutines later write 1 minus the
		// power-up rate.
		leftCDSprite.fillAmount = 1;
		rightCDSprite.fillAmount = 1;
		leftCDSprite.alpha = 1;
		rightCDSprite.alpha = 1;

		NGUITools.SetActive(pauseButton, false);
		NGUITools.SetActive(leftPlayerUI, false);
		NGUITools.SetActive(rightPlayerUI, false);
		NGUITools.SetActive(leftPlayerBuffObj, false);
		NGUITools.SetActive(rightPlayerBuffObj, false);
	}

	public void GameStart(){

		NGUITools.SetActive(pauseButton, true);

		UIButton btn = pauseButton.GetComponent<UIButton>();
		if(btn != null){
			// Clicking pause calls GameManager.instance.Pause; this is skipped if the pause object
			// has no UIButton.
			EventDelegate.Add(btn.onClick, GameManager.instance.Pause);
		}

		NGUITools.SetActive(leftPlayerUI, true);
		UpdateLeftPlayerInfo();

		// In single play the right panel stays hidden as InitUI left it.
		if(!GameAttribute.instance.isSinglePlay){
			NGUITools.SetActive(rightPlayerUI, true);
			UpdateRightPlayerInfo();
		}

		NGUITools.SetActive(reward, true);

		// The array is rebuilt on each GameStart. Children are found by the path Bar/ValueNN with
		// NN = i+1 padded to two digits: i=0 gives "Value01" and i=9 gives "Value10". If a child
		// is missing, Find returns null and reading .gameObject throws.
		progressItems = new GameObject[RewardCount];
		for(int i=0; i< progressItems.Length; i++){

			progressItems[i] = reward.transform.Find("Bar").Find(string.Format("Value{0:00}", i+1)).gameObject;
			// Progress items are visible only while isRewardScene is true.
			NGUITools.SetActive(progressItems[i], GameAttribute.instance.isRewardScene);
		}

		// The reward button is enabled only when both charge values exceed these thresholds;
		// ToggleRewardScene repeats the same test.
		bool enable = GameAttribute.instance.GetChargeValue(ItemType.RMB) > 500000 && GameAttribute.instance.GetChargeValue(ItemType.E_COIN) > 5000000;
		reward.GetComponentInChildren<UIButton>().isEnabled = enable;
	}

	public void UpdateLeftPlayerInfo(){

		// Reads the static totals once, so callers must call this again whenever the totals
		// change.
		leftScoreLabel.text = GameStateManager.LeftTotalScore.ToString();
		leftCoinLabel.text  = GameStateManager.LeftTotalCoin.ToString();
	}

	public void UpdateRightPlayerInfo(){

		rightScoreLabel.text = GameStateManager.RightTotalScore.ToString();
		rightCoinLabel.text  = GameStateManager.RightTotalCoin.ToString();
	}

	public void ShowCurrentDistance(int distance){

		NGUITools.SetActive(distanceLabel.gameObject, true);
		NGUITools.SetActive(messageLabel.gameObject, false);

		// For example, a distance of 1200 is shown as "1200M".
		distanceLabel.text = distance.ToString()+"M";
		// The distance label, the message label and ShowSpeedUp all share this one tween. Each
		// caller only switches which label is active, then fades in here and fades out 2 s later.
		distanceTween.PlayForward();

		// Invoke looks the method up by its string name, so the name must match FadeDistancUI
		// exactly.
		Invoke("FadeDistancUI", 2f);
	}

	public void ShowSpeedUp(){

		NGUITools.SetActive(distanceLabel.gameObject, true);
		NGUITools.SetActive(messageLabel.gameObject, false);

		distanceLabel.text = "Speed Up!!!";
		distanceTween.PlayForward();
		
		Invoke("FadeDistancUI", 2f);
	}

    public void Toast(string text)
    {
    }

    void FadeDistancUI(){

		distanceTween.PlayReverse();
	}

	public void ShowTipMessage(string message){

		NGUITools.SetActive(distanceLabel.gameObject, false);
		NGUITools.SetActive(messageLabel.gameObject, true);
		
		messageLabel.text = message;
		distanceTween.PlayForward();
		
		Invoke("FadeDistancUI", 2f);
	}

	public void BeginCountDown(int countdown){

		UIButton btn = pauseButton.GetComponent<UIButton>();
		if(btn != null)
			btn.isEnabled = false;

		// The label grows from scale 0 to 1 over 1 s. With ignoretimescale the animation still
		// runs while the game is paused with a time scale of 0.
		countdownLabel.transform.localScale = Vector3.zero;
		countdownLabel.text = countdown.ToString();

		NGUITools.SetActive(countdownLabel.gameObject, true);
		// When the scale finishes, iTween calls CountDown by name on this object, and CountDown
		// starts the next step.
		iTween.ScaleTo(countdownLabel.gameObject, iTween.Hash("scale", Vector3.one, "time", 1f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutQuad, "oncompletetarget",  this.gameObject, "oncomplete", "CountDown"));
	}

	void CountDown(){
	
		countdownLabel.transform.localScale = Vector3.zero;
		// The counter's state is the label text itself. BeginCountDown(3) shows 3, then the
		// callbacks show 2 and 1, and the next one gives num=0 and resumes, about 3 s in all. With
		// a start value of 0, the label shows "0", num becomes -1 and the game resumes after 1 s.
		int num = int.Parse(countdownLabel.text) - 1;

		if(num > 0){
			countdownLabel.text = num.ToString();
			iTween.ScaleTo(countdownLabel.gameObject, iTween.Hash("scale", Vector3.one, "time", 1f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutQuad, "oncompletetarget",  this.gameObject, "oncomplete", "CountDown"));
		}
		else{
			// The pause button that BeginCountDown disabled is re-enabled only once the count is
			// finished.
			UIButton btn = pauseButton.GetComponent<UIButton>();
			if(btn != null)
				btn.isEnabled = true;
			
			NGUITools.SetActive(countdownLabel.gameObject, false);
			GameManager.instance.ResumeGame();
		}
	}
	
	public void LeftPlayerStartPowerUp(){
		
		PlayerController pc = GameManager.instance.GetLeftPlayer();		
		// Each power-up type gets its own sprite and vertical offset; an unlisted type clears the
		// sprite name.
		switch(pc.GetCurPowerUpType()){
			
		case PowerUpType.Chouma:
			leftItemSprite.spriteName = "daoju_401";
			leftItemSprite.transform.localPosition = new Vector3(0, 1, 0);
			break;
		case PowerUpType.Fangdumianju:
			leftItemSprite.spriteName = "daoju_402";
			leftItemSprite.transform.localPosition = new Vector3(0, 1, 0);
			break;
		case PowerUpType.Zhangyu:
			leftItemSprite.spriteName = "daoju_403";
			leftItemSprite.transform.localPosition = new Vector3(0, 1, 0);
			break;
		case PowerUpType.Adiwang:
			leftItemSprite.spriteName = "daoju_feixie";
			leftItemSprite.transform.localPosition = new Vector3(0, 5, 0);
			break;
		case PowerUpType.Daliwan:
			leftItemSprite.spriteName = "daoju_119";
			leftItemSprite.transform.localPosition = new Vector3(0, 5, 0);
			break;
		case PowerUpType.Tiekucha:
			leftItemSprite.spriteName = "daoju_xinsuo";
			leftItemSprite.transform.localPosition = new Vector3(0, 8, 0);
			break;
		default:
			leftItemSprite.spriteName = null;
			break;
		}
		// The 0.6 scale is set after MakePixelPerfect, so it is the scale that remains.
		leftItemSprite.MakePixelPerfect();
		leftItemSprite.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		leftCDSprite.alpha = 1;
		
		NGUITools.SetActive(leftPlayerBuffObj, true);
		
		// The coroutine is started by string so that StopCoroutine with the same string in
		// LeftPlayerEndPowerUp can stop it. Unity can stop a coroutine by name only if it was
		// started by name.
		StartCoroutine("LeftPlayerUsingPoewerUp"); 
	}
	
	public void RightPlayerStartPowerUp(){
		
		PlayerController pc = GameManager.instance.GetRightPlayer();		
		// Mirrors LeftPlayerStartPowerUp for the right player's icon and coroutine.
		switch(pc.GetCurPowerUpType()){
		case PowerUpType.Chouma:
			rightItemSprite.spriteName =  "daoju_401";
			rightItemSprite.transform.localPosition = new Vector3(0, 1, 0);
			break;
		case PowerUpType.Fangdumianju:
			rightItemSprite.spriteName = "daoju_402";
			rightItemSprite.transform.localPosition = new Vector3(0, 1, 0);
			break;
		case PowerUpType.Zhangyu:
			rightItemSprite.spriteName = "daoju_403";
			rightItemSprite.transform.localPosition = new Vector3(0, 1, 0);
			break;
		case PowerUpType.Adiwang:
			rightItemSprite.spriteName = "daoju_feixie";
			rightItemSprite.transform.localPosition = new Vector3(0, 5, 0);
			break;
		case PowerUpType.Daliwan:
			rightItemSprite.spriteName = "daoju_119";
			rightItemSprite.transform.localPosition = new Vector3(0, 5, 0);
			break;
		case PowerUpType.Tiekucha:
			rightItemSprite.spriteName = "daoju_xinsuo";
			rightItemSprite.transform.localPosition = new Vector3(0, 8, 0);
			break;
		default:
			rightItemSprite.spriteName = null;
			break;
		}
		rightItemSprite.MakePixelPerfect();
		rightItemSprite.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		rightCDSprite.alpha = 1;
		
		NGUITools.SetActive(rightPlayerBuffObj, true);

		StartCoroutine("RightPlayerUsingPoewerUp"); 
	}
	
	/// <summary>
	/// Loops until it is stopped by name, by StopAllCoroutines or by disabling this object.
	/// EndPlayScaleEffect first clears any pulse left on the buff object from an earlier power-up.
	/// </summary>
	IEnumerator LeftPlayerUsingPoewerUp(){
		
		PlayerController pc = GameManager.instance.GetLeftPlayer();
		
		bool isScaled = false;
		EndPlayScaleEffect(leftPlayerBuffObj);

		while(true){

			// isScaled starts the pulse once when the rate passes 0.7. Without it the iTween would
			// restart on every 0.05 s tick.
			if(pc.GetPowerUpRate() > 0.7f && !isScaled){
				StartPlayScaleEffect(leftPlayerBuffObj);
				isScaled = true;
			}

			// For example, a rate of 0.25 gives a fill of 0.75, so the ring empties as the
			// power-up runs down.
			leftCDSprite.fillAmount = 1-pc.GetPowerUpRate();
		
			// WaitForSeconds uses scaled time, so polling stalls while the time scale is 0.
			yield return new WaitForSeconds(0.05f);
		}
	}
	
	IEnumerator RightPlayerUsingPoewerUp(){
		
		PlayerController pc = GameManager.instance.GetRightPlayer();
		
		bool isScaled = false;
		EndPlayScaleEffect(rightPlayerBuffObj);

		while(true){

			if(pc.GetPowerUpRate() > 0.7f && !isScaled){
				StartPlayScaleEffect(rightPlayerBuffObj);
				isScaled = true;
			}

			rightCDSprite.fillAmount = 1-pc.GetPowerUpRate();

			yield return new WaitForSeconds(0.05f);
		}
	}
	
	/// <summary>
	/// Only hides the icon and stops polling. A running pulse is cleared by EndPlayScaleEffect when
	/// the next polling coroutine starts.
	/// </summary>
	public void LeftPlayerEndPowerUp(){

		NGUITools.SetActive(leftPlayerBuffObj, false);
		
		StopCoroutine("LeftPlayerUsingPoewerUp");
	}
	
	public void RightPlayerEndPowerUp(){

		NGUITools.SetActive(rightPlayerBuffObj, false);
		
		StopCoroutine("RightPlayerUsingPoewerUp");
	}
	

	/// <summary>
	/// Opening power-ups start no polling coroutine. The fill stays at 1, and the cooldown sprite's
	/// TweenAlpha, if present, plays forward instead.
	/// </summary>
	public void LeftPlayerStartOpeningPowerUp(PlayerController pc){
		
		if (pc.GetCurOpeningPowerUpType() == OpeningPowerUpType.Opening_Shield)
        {
			leftItemSprite.spriteName = "daoju_503";
			leftItemSprite.transform.localPosition = new Vector3(0, -12, 0);

		}else if(pc.GetCurOpeningPowerUpType() == OpeningPowerUpType.Opening_Sprint)
        {    
		    leftItemSprite.spriteName = "daoju_501";
			leftItemSprite.transform.localPosition = new Vector3(0, 1, 0);


		}else{
			leftItemSprite.spriteName = null;
		}

		leftItemSprite.MakePixelPerfect();
		leftItemSprite.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		NGUITools.SetActive(leftPlayerBuffObj, true);

		leftCDSprite.fillAmount = 1f;
		TweenAlpha tAlpha = leftCDSprite.GetComponent<TweenAlpha>();
		if(tAlpha != null){
			tAlpha.PlayForward();
		}
	}
	
	public void RightPlayerStartOpeningPowerUp(PlayerController pc){
		
		if (pc.GetCurOpeningPowerUpType() == OpeningPowerUpType.Opening_Shield)
        {
            rightItemSprite.spriteName = "daoju_502";
			rightItemSprite.transform.localPosition = new Vector3(0, -16, 0);
		}else if(pc.GetCurOpeningPowerUpType() == OpeningPowerUpType.Opening_Sprint)
        {
            rightItemSprite.spriteName = "daoju_501";
			rightItemSprite.transform.localPosition = new Vector3(0, 1, 0);
		}else{
			rightItemSprite.spriteName = null;
		}

		rightItemSprite.MakePixelPerfect();
		rightItemSprite.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		NGUITools.SetActive(rightPlayerBuffObj, true);

		rightCDSprite.fillAmount = 1f;
		TweenAlpha tAlpha = rightCDSprite.GetComponent<TweenAlpha>();
        Debug.Log("this.rightCDSprite:"+ rightCDSprite.fillAmount);
		if(tAlpha != null){
			tAlpha.PlayForward();
		}
	}


    
	/// <summary>
	/// Disabling the TweenAlpha freezes the alpha at its current value; the fill is reset to 1
	/// before the buff object is hidden.
	/// </summary>
	public void LeftPlayerEndOpenPowerUp(PlayerController pc){

		TweenAlpha tAlpha = leftCDSprite.GetComponent<TweenAlpha>();
		if(tAlpha != null){
			tAlpha.enabled = false;
		}
		leftCDSprite.fillAmount = 1f;

		NGUITools.SetActive(leftPlayerBuffObj, false);
	}
	
	
	public void RightPlayerEndOpenPowerUp(PlayerController pc){

		TweenAlpha tAlpha = rightCDSprite.GetComponent<TweenAlpha>();
		if(tAlpha != null){
			tAlpha.enabled = false;
		}
		rightCDSprite.fillAmount = 1f;

		NGUITools.SetActive(rightPlayerBuffObj, false);
	}
	
	/// <summary>
	/// Resets to scale 1, then ping-pongs between 1 and 1.3 every 0.5 s regardless of time scale.
	/// </summary>
	void StartPlayScaleEffect(GameObject obj){
		
		obj.transform.localScale = Vector3.one;
		iTween.ScaleTo(obj, iTween.Hash("scale", Vector3.one*1.3f, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutQuad, "looptype", iTween.LoopType.pingPong));		
	}

	void EndPlayScaleEffect(GameObject obj){

		// iTween.Stop removes the running tween first, otherwise it would overwrite the scale
		// reset on the next frame.
		iTween.Stop(obj);
		obj.transform.localScale = Vector3.one;
		
	}


	/// <summary>
	/// The pulse ignores the time scale, so it keeps animating during a game pause unless it is
	/// paused explicitly here. Only active buff objects are paused.
	/// </summary>
	public void PausePlayScaleEffect(){

		if(leftPlayerBuffObj != null && leftPlayerBuffObj.activeSelf){
			iTween.Pause(leftPlayerBuffObj);
		}

		if(rightPlayerBuffObj != null && rightPlayerBuffObj.activeSelf){
			iTween.Pause(rightPlayerBuffObj);
		}
	}

	public void ResumePlayScaleEffect(){
		
		if(leftPlayerBuffObj != null && leftPlayerBuffObj.activeSelf){
			iTween.Resume(leftPlayerBuffObj);
		}
		
		if(rightPlayerBuffObj != null && rightPlayerBuffObj.activeSelf){
			iTween.Resume(rightPlayerBuffObj);
		}
	}

	public void ToggleRewardScene(){

		bool enable = GameAttribute.instance.GetChargeValue(ItemType.RMB) > 500000 && GameAttribute.instance.GetChargeValue(ItemType.E_COIN) > 5000000;
		// When the thresholds are not met, the click does nothing.
		if(enable)
			GameManager.instance.ToggleRewardScene(!GameAttribute.instance.isRewardScene);
	}


}
