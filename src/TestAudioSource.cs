/*
 * Logs every physics step whether this object's AudioSource is playing; the object must have an
 * AudioSource.
 */
using UnityEngine;

public class TestAudioSource : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void FixedUpdate() {
		Debug.Log("Audio is playing: " + GetComponent<AudioSource>().isPlaying);
	}
}
