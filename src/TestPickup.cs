/*
 * Pressing A adds a sprite under the first NGUI UIRoot at a random position. EasyTouch swipes cast
 * a ray from uiCamera through the touch point and destroy the first pickable collider hit.
 */
using UnityEngine;

public class TestPickup : MonoBehaviour {
	public Camera uiCamera;

	public GameObject spritePrefab;
	// Use this for initialization
	void Start () {
		Debug.Log("TestPickup!");
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown(KeyCode.A)) {
			UIRoot root = UIRoot.list[0];
			GameObject go = NGUITools.AddChild(root.gameObject, spritePrefab);
			
			// Both axes use Screen.width, and the int overload excludes the upper bound; a width
			// of 1280 gives -640..639 on each axis.
			go.transform.localPosition = new Vector3(Random.Range(-Screen.width/2, Screen.width/2), Random.Range(-Screen.width/2, Screen.width/2), 0);
		}


	}


	void OnEnable(){   
		//Register to the event       
		EasyTouch.On_Swipe += OnSwipe; 
	}  
	
	void OnDisable(){      
		//Unsubscribe  
		EasyTouch.On_Swipe -= OnSwipe;
	}  
	
	void OnDestroy(){   
		//Or Unsubscribe  
		EasyTouch.On_Swipe -= OnSwipe;
	}  

	
	public void OnSwipe(Gesture gesture) {
		Ray ray = uiCamera.ScreenPointToRay(gesture.position);

		RaycastHit hit; 		
	
		LayerMask layerMask = EasyTouch.GetPickableLayer();
		// Range is unlimited and only EasyTouch's pickable layers are tested.
		if (Physics.Raycast(ray, out hit, float.MaxValue, layerMask)) {
			Debug.Log(hit.collider.name);
			Destroy(hit.collider.gameObject);
		}
		
	}
}
