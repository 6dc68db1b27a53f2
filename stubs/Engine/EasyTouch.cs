// Stand-in for the EasyTouch touch-gesture plug-in: there is no touch device, so its events fire only if raised and no touch is ever counted.
using UnityEngine;

#pragma warning disable 0067 // the events are raised by touches, and there is no touch device

public class Gesture
{
	public int fingerIndex;
	public Vector2 position;
	public Vector2 startPosition;
	public GameObject pickObject;
}

public class EasyTouch : MonoBehaviour
{
	public delegate void TouchStartHandler(Gesture gesture);
	public delegate void TouchUpHandler(Gesture gesture);
	public delegate void SwipeStartHandler(Gesture gesture);
	public delegate void SwipeHandler(Gesture gesture);
	public delegate void SwipeEndHandler(Gesture gesture);

	public static event TouchStartHandler On_TouchStart;
	public static event TouchUpHandler On_TouchUp;
	public static event SwipeStartHandler On_SwipeStart;
	public static event SwipeHandler On_Swipe;
	public static event SwipeEndHandler On_SwipeEnd;

	public static int GetTouchCount() { return 0; }

	public static void ResetTouch(int fingerIndex) { }

	// Every layer is pickable.
	public static LayerMask GetPickableLayer() { return -1; }
}
