/*
 * Persistent fade overlay for switching scenes: StartLoadScene fades the background in, starts the
 * async load once it is nearly opaque, then fades out after loading. A single coroutine drives
 * both the fade and a six-frame runner animation, ticking every 0.02 seconds.
 */
using UnityEngine;
using System.Collections;


public class LoadAsyncController : MonoBehaviour {

	/// <summary>
	/// Set in Start; with DontDestroyOnLoad the overlay survives the scene changes it triggers.
	/// </summary>
	public static LoadAsyncController instance = null;

	public UISprite background;
	public UISprite loadingRunner;
	
	private AsyncOperation _async = null;
	private bool _loading = false;
	public bool IsLoading {
		get{ return _loading;}
	}

	private int _mod = 1;

	private string sceneName;

	private bool _stopAnimate = true;

	void Start () {
		instance = this;
		DontDestroyOnLoad (this.gameObject);
	}

	public void StartLoadScene(string name) {
		if (CameraFollow.instace != null) {
			CameraFollow.instace.isReset = true;
		}

		sceneName = name;
		_loading = true;
		_async = null;

		StartCoroutine (LoadScene());
	}

	public void LoadSceneDone() {
		_loading = false;
		_async = null;
	}




	/// <summary>
	/// Each tick adds or removes 0.06 alpha, so a full fade takes about 17 ticks. _mod cycles 0 to
	/// 59, and _mod/10+1 picks frames loading1 to loading6 for ten ticks each. The load starts
	/// once, at alpha 0.95, and LoadSceneDone switches to the fade-out branch, which ends the loop
	/// at alpha 0.
	/// </summary>
	IEnumerator LoadScene() {
		while (true) {
			yield return new WaitForSeconds (0.02f);

			_mod+=1;
			_mod %= 60;
			loadingRunner.spriteName =  "loading" + (_mod/10+1);

			if (_loading) {
				NGUITools.SetActive(background.gameObject, true);
				
				background.alpha += 0.06f;
				if(background.alpha > 1) {
					background.alpha = 1;
				}
				if(background.alpha >= 0.95) {
					if(_async == null) {
						_async = Application.LoadLevelAsync(sceneName);
					}
					if(_async.progress == 1 && background.alpha == 1) {
						LoadSceneDone();
					}
				}
			} else {
				
				background.alpha -= 0.06f;
				if(background.alpha <= 0) {
					background.alpha = 0;
					NGUITools.SetActive(background.gameObject, false);
					break;
				}
			}			
			yield return 0;
		}
	}
}
