/*
 * Spins go around Y in a looping iTween rotation. S sets the time scale to a hundredth and R
 * restores it to 1.
 */
using UnityEngine;

public class TestItween : MonoBehaviour {

	public GameObject go;

	// Use this for initialization
	void Start () {
		iTween.RotateBy(go, iTween.Hash("y", 0.3f, "looptype", iTween.LoopType.loop));
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown (KeyCode.S)) {
			Time.timeScale = 0.010f;
		}
		
		if (Input.GetKeyDown (KeyCode.R)) {
			Time.timeScale = 1f;			
		}
	}

	void iTweenFinished() {
		Debug.Log("iTweenFinished");
	}
}
