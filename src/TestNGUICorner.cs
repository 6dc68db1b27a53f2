/*
 * Logs the four local corners of this object's UIPanel once at start, if the object has one.
 */
using UnityEngine;

public class TestNGUICorner : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) {
			
			Vector3[] localCorners = panel.localCorners;
			Debug.Log(localCorners[0]);
			Debug.Log(localCorners[1]);
			Debug.Log(localCorners[2]);
			Debug.Log(localCorners[3]);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
