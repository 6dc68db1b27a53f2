/*
 * On start, adds one slide gesture prefab under root through NGUI and plays it between two random
 * points.
 */
using UnityEngine;

public class TestGesture : MonoBehaviour {
	public GameObject root;

	public GameObject leftGesturePrefab;
	public GameObject rightGesturePrefab;
	public GameObject upGesturePrefab;
	public GameObject downGesturePrefab;
	public GameObject slideGesturePrefab;

	public Vector2 from = new Vector2(0, 0);
	public Vector2 to = new Vector2(0, 0);

	// Use this for initialization
	void Start () {
		PerformSlide();
	}
	
	// Update is called once per frame
	void Update () {

	}

	void PerformSlide() {
		GameObject slideGesture = NGUITools.AddChild(root, slideGesturePrefab);
		SlideGestureController sgc = slideGesture.GetComponent<SlideGestureController>();

		// Random.value lies in 0..1, so x falls in -500..500 and y in -300..300; for example, 0.25
		// gives x = 250 - 500 = -250.
		sgc.from = new Vector2(Random.value * 1000 - 500, Random.value * 600 - 300);
		sgc.to = new Vector2(Random.value * 1000 - 500, Random.value * 600 - 300);

		sgc.PerformSlide();

	}
}
