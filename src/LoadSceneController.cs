/*
 * Loading screen for the Game scene: it resets game state, loads Game asynchronously, and mirrors
 * progress on a bar and on a runner sprite that moves along it while cycling six frames.
 */
using UnityEngine;
using System.Collections;

public class LoadSceneController : MonoBehaviour
{
	public UIProgressBar progressBar;
	public UISprite loadingRunner;
	private AsyncOperation _async;

	private bool _stopAnimate = false;

	private int _mod = 1;

	/// <summary>
	/// LoadScene runs up to its first yield inside StartCoroutine, so _async is set before the
	/// first FixedUpdate reads it.
	/// </summary>
	void Start () {
		GameStateManager.Reset ();

		StartCoroutine (LoadScene());
		StartCoroutine (Animate ());
	}

	void OnDestroy() {
		_stopAnimate = true;
	}

	void FixedUpdate ()
	{
		SetProgressValue (_async.progress);
	}

	IEnumerator LoadScene() {
		_async = Application.LoadLevelAsync ("Game");
		yield return _async;
	}

	IEnumerator Animate() {
		while (!_stopAnimate) {
			yield return new WaitForSeconds (1 / 12.0f);

			// Frames loop 1 to 6 at 12 per second and stop once progress reaches 1 or the object
			// is destroyed.
			_mod = (_mod % 6) + 1;
			loadingRunner.spriteName =  "loading" + _mod;
			yield return 0;
		}
	}


	public void SetProgressValue(float v) {
		if (v >= 1.0f) {
			_stopAnimate = true;
		}

		// Runner x moves from -265 at v = 0 to 285 at v = 1, so v = 0.5 puts it at 10.
		loadingRunner.transform.localPosition = new Vector3 (-265 + 550 * v, loadingRunner.transform.localPosition.y, loadingRunner.transform.localPosition.z);
		progressBar.value = v;
	}
}
