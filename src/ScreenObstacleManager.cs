/*
 * Covers the screen with spots that the player must clear by swiping or tapping. StartCaping fades
 * in a background, spawns spots from one randomly chosen CapingUnit and subscribes to EasyTouch
 * gestures. ProcessCaping raycasts each gesture and removes the spots it hits; once none remain,
 * EndCaping unsubscribes, fades the background and restores input. onScreenSpots is the shared
 * state, and a non-empty list means a sequence is running; StopCaping aborts one early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenObstacleManager : MonoBehaviour
{
    public static ScreenObstacleManager instance;
	public UISprite screenSpotBackground;
	public Camera uiCamera;
	public UIRoot uiRoot;
	public float screenMargin = 0.1f;
	
	private Vector2 rangeX;
	private Vector2 rangeY;
	private int maxSpotCount = 10;
	private List<Transform> onScreenSpots = new List<Transform>();
	private LayerMask easyTouchPickableLayer;
	
	public List<CapingUnit> capingUnitList = new List<CapingUnit>();
	
	[System.Serializable]
	public class CapingUnit
	{
		private static System.Random random = new System.Random();

		public string name;
		public List<GameObject> prefabs;
		public CapingUnit()
		{
			name = string.Empty;
			prefabs = new List<GameObject>();
		}
		
		public GameObject GetRandom()
		{
			if(prefabs.Count < 1)
			{
				return null;
			}
			int idx = random.Next(0, prefabs.Count);
			return prefabs[idx];
		}
	}

	// Use this for initialization
	void Start ()
	{
		UIPanel panel = uiRoot.GetComponent<UIPanel>();
		Vector3[] corners = panel.localCorners;
		// Width and height come from the panel corners. With a 1280-wide panel and margin 0.1, the
		// margin is 128 and rangeX runs from -512 to 512, which keeps spots off the screen edges.
		float screenWidth = corners[3].x - corners[0].x;
		float screenHeight = corners[1].y - corners[0].y;
		rangeX = new Vector2();
		rangeY = new Vector2();
		
		float margin = screenWidth * screenMargin;
		float marginY = screenHeight * screenMargin;
		//X range
		rangeX.x = - (screenWidth/2) + margin;
		rangeX.y = (screenWidth/2) - margin;
		//Y range
		rangeY.x = - screenHeight/2 + marginY;
		rangeY.y = screenHeight/2 - marginY;
		
		//Clear the list
		onScreenSpots.Clear ();
	
		//Cache EasyTouch Pickable LayerMask
		easyTouchPickableLayer = EasyTouch.GetPickableLayer ();

        // Set last, so instance stays null until Start has run.
        instance = this;
	}
	
	void RandomGenerateSpot(int num)
	{
		//Randomly choose one caping unit
		System.Random rd = new System.Random();
		// capingUnitList must hold at least one unit, since index 0 is read even when the list is
		// empty.
		int index = rd.Next(0, capingUnitList.Count);
		CapingUnit cu = capingUnitList[index];
		for(int i = 0; i < num; ++i)
		{
			//Random choose one slot
			GameObject prefab = cu.GetRandom();
			GameObject spot = NGUITools.AddChild(screenSpotBackground.transform.parent.gameObject, prefab);
			UISprite spr = spot.GetComponent<UISprite>();
			if(spr != null)
			{
				// Depth is computed from the background's hierarchy so the spot draws above it.
				spr.depth = NGUITools.CalculateNextDepth(screenSpotBackground.gameObject);
			}
			spot.transform.localPosition = new Vector3(Random.Range(rangeX.x, rangeX.y)
				, Random.Range(rangeY.x, rangeY.y), 0);
			// Spots pop in from 0.2 to full scale over 0.2 s.
			spot.transform.localScale = Vector3.one * 0.2f;
			TweenScale.Begin(spot, 0.2f, Vector3.one);
			
			// Every spot goes into onScreenSpots; emptying that list ends the sequence, and while
			// it has entries a second StartCaping is blocked.
			onScreenSpots.Add(spot.transform);
		}
	}
	
	void GenerateTutorialSpot()
	{
		//Randomly choose one caping unit
		System.Random rd = new System.Random();
		int index = rd.Next(0, capingUnitList.Count);
		CapingUnit cu = capingUnitList[index];
		//Generate left spot
		GameObject prefab = cu.GetRandom();
		GameObject spot = NGUITools.AddChild(screenSpotBackground.transform.parent.gameObject, prefab);
		UISprite spr = spot.GetComponent<UISprite>();
		if(spr != null)
		{
			spr.depth = NGUITools.CalculateNextDepth(screenSpotBackground.gameObject);
		}
		// Tutorial spots sit at fixed positions 300 units either side of centre.
		spot.transform.localPosition = new Vector3(-300, 0, 0);
		spot.transform.localScale = Vector3.one * 0.2f;
		TweenScale.Begin(spot, 0.2f, Vector3.one);
		
		onScreenSpots.Add(spot.transform);
		
		//Generate right spot
		prefab = cu.GetRandom();
		spot = NGUITools.AddChild(screenSpotBackground.transform.parent.gameObject, prefab);
		spr = spot.GetComponent<UISprite>();
		if(spr != null)
		{
			spr.depth = NGUITools.CalculateNextDepth(screenSpotBackground.gameObject);
		}
		spot.transform.localPosition = new Vector3(300, 0, 0);
		spot.transform.localScale = Vector3.one * 0.2f;
		TweenScale.Begin(spot, 0.2f, Vector3.one);		
		
		onScreenSpots.Add(spot.transform);
	}
	
	public void StartCaping()
	{
		// Returning while spots remain stops a second trigger from stacking spots or subscribing
		// the handlers twice.
		if(onScreenSpots.Count > 0)
		{
			return;
		}
		if(GameManager.instance != null)
		{
			maxSpotCount = GameConfig.GetCapingCount(GameManager.instance.GetCurGameLevel());
		}else{
			maxSpotCount = GameConfig.GetCapingCount(GameLevel.Easy);
		}
		TweenAlpha.Begin(screenSpotBackground.gameObject, 1.0f, 1.0f);
		if(TutorialController.Current != null)
		{
			GenerateTutorialSpot();
		}else{
			RandomGenerateSpot(maxSpotCount);
			// Input stays enabled in the tutorial, matching EndCaping, which only re-enables it
			// outside the tutorial.
			GameManager.instance.SetInputEnable(false);
		}
		EasyTouch.On_Swipe += new EasyTouch.SwipeHandler(ProcessCaping);
		EasyTouch.On_TouchUp += new EasyTouch.TouchUpHandler(ProcessCaping);
	}
	
	void ProcessCaping(Gesture gesture)
	{
		if(GameManager.instance.isPause)
			return;
		Ray ray = uiCamera.ScreenPointToRay(gesture.position);
		RaycastHit hit;

		// Only colliders on the EasyTouch pickable layer cached in Start can be hit.
		if (Physics.Raycast(ray, out hit, float.MaxValue, (int)easyTouchPickableLayer))
		{
			if (hit.collider.gameObject.CompareTag("ScreenObstacle"))
			{

				//Hit
				onScreenSpots.Remove(hit.collider.transform);		
				if(TutorialController.Current != null)
				{
					Hashtable tweenArgs = iTween.Hash(new object[]{"scale", new Vector3(0f,0f,0f)
						, "time", 0.2f, "ignoretimescale", true, "easetype", iTween.EaseType.linear
						, "oncompletetarget", gameObject, "oncomplete", "RemoveCaping", "oncompleteparams", hit.collider.gameObject});
					iTween.ScaleTo(hit.collider.gameObject, tweenArgs);
				}else{
					TweenScale.Begin(hit.collider.gameObject, 0.2f, Vector3.one * 0.1f);
					Destroy(hit.collider.gameObject, 0.2f);
				}
				AudioManager.instance.PlaySound("disappear", 0.3f, AudioManager.DefaultPriority);
			}
		}
		// Checked on every gesture, hit or not. The IsInvoking guard keeps later gestures in the
		// 0.2 s window from scheduling EndCaping again.
		if(onScreenSpots.Count <= 0 && !IsInvoking("EndCaping"))
		{
			if(TutorialController.Current != null)
			{
				TutorialController.Current.StopShowGesture();
			}
			ClearTouch();
			Invoke("EndCaping", 0.2f);
		}
	}
	
	//Called by iTween
	void RemoveCaping(Object obj)
	{
		Destroy(obj);
	}
	
	void EndCaping()
	{
		if(TutorialController.Current != null)
		{
			//Tutorial Task#4 finished, the rest is implemented by Task4b
		}else{
			GameManager.instance.SetInputEnable(true);
		}
		
		// A new delegate for the same method on this instance equals the subscribed one, so this
		// unsubscribes it.
		EasyTouch.On_Swipe -= new EasyTouch.SwipeHandler(ProcessCaping);
		EasyTouch.On_TouchUp -= new EasyTouch.TouchUpHandler(ProcessCaping);

		TweenAlpha.Begin(screenSpotBackground.gameObject, 0.5f, 0.0f);
		// Only a completed sequence is counted; StopCaping does not increment this.
		GameManager.instance.numOfCaping++;
	}
	
	public void StopCaping()
	{
		// Does nothing unless spots remain, so a sequence whose spots are all cleared is left to
		// EndCaping.
		if(!IsInCaping)
		{
			return;
		}
		for(int i = 0; i < onScreenSpots.Count; ++i)
		{
			Object.Destroy(onScreenSpots[i].gameObject);
		}
		
		onScreenSpots.Clear();
		
		GameManager.instance.SetInputEnable(true);

		EasyTouch.On_Swipe -= new EasyTouch.SwipeHandler(ProcessCaping);
		EasyTouch.On_TouchUp -= new EasyTouch.TouchUpHandler(ProcessCaping);

		TweenAlpha.Begin(screenSpotBackground.gameObject, 1f, 0.0f);	
	}
	
	public bool IsInCaping
	{
		get
		{
			return onScreenSpots.Count > 0;	
		}
	}
	
	void ClearTouch()
	{
		// Resets every touch EasyTouch currently counts, indexes 0 to count minus 1.
		int num = EasyTouch.GetTouchCount() ;
		for (int k = 0; k < num; k++)
		{
			EasyTouch.ResetTouch(k) ;
		}
	}
}
