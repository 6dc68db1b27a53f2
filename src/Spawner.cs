/*
 * Trigger handler that checks for a collider tagged PlayerLeft and a live RunnerSystem instance.
 */
using UnityEngine;
  
public class Spawner : MonoBehaviour { 
	//-----------------------------------
	// MonoBehaviour methods
	//-----------------------------------

	public Spawner() {


	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "PlayerLeft") {
			if (RunnerSystem.instance != null) {
			}
		}

	}

}
