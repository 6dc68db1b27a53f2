/*
 * Each frame runs StartsWith, Contains and IndexOf 100,000 times each on the same string and
 * discards the results, so only the cost of the calls shows.
 */
using UnityEngine;

public class TestFunction : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		string str = "P_Lvmaozi";
		float startTime = 0;
		float useTime = 0;

		for (int i=0;i<100000;i++) {
			str.StartsWith("P_");
		}

		for (int i=0;i<100000;i++) {
			str.Contains("P_");
		}

		for (int i=0;i<100000;i++) {
			str.IndexOf("P_");
		}
	}


	private void Test() {
		
	}
}
