/*
 * Puts this object under a new camParent that takes its place in the hierarchy, then sets that
 * parent's starting rotation from the screen orientation. Each physics step stores the device
 * attitude times a fixed correction in curAttitude and records the attitude's X Euler angle. OnGUI
 * shows these values. Without a gyroscope, the update and display do nothing.
 */
using UnityEngine;

public class SimpleGyro : MonoBehaviour {

	
	// is there a gyro available
	private bool gyroVisible = false;
	
	// local store of gyro input
	private Gyroscope gyro;
	
	// collect rotation
	private Quaternion rotFix;
	public Quaternion curAttitude;
	public float eulerAngleX;

	public SimpleGyro() {
		
	}

	// Use this for initialization
	void Start () {
		// Check standard input to see if there is a gyro
		gyroVisible = SystemInfo.supportsGyroscope;
		if (gyroVisible) {
			gyro = Input.gyro;
			gyro.enabled = true;
		}

		Transform parent = transform.parent;        
		GameObject camParent = new GameObject("camParent");
		camParent.transform.position = transform.position;
		// Moving the object under camParent before parenting camParent to the old parent keeps it
		// under the same ancestor with one extra level.
		transform.parent = camParent.transform;
		camParent.transform.parent = parent;

		//init rotation of camera
		if (Screen.orientation == ScreenOrientation.LandscapeLeft) {
			camParent.transform.eulerAngles = new Vector3(90, 90, 0);
		} else if (Screen.orientation == ScreenOrientation.LandscapeRight) {
			camParent.transform.eulerAngles = new Vector3(90, 180, 0);
		}

		if (Screen.orientation == ScreenOrientation.LandscapeLeft) {
			rotFix = new Quaternion(0, 0, 0.7071f, 0.7071f);
		} else if (Screen.orientation == ScreenOrientation.LandscapeRight) {
			rotFix = new Quaternion(0, 0, 1, 0);
		}
	}
	
	//visibility of Gyroscope
	public bool isVisible() {
		return gyroVisible;
	}
	
	//----------------------------
	// Gyroscope controls
	//----------------------------
	public void AttachGyro() {
		if (gyroVisible) {
			gyro.enabled = true;
		}
	}
	
	public void DetachGyro() {
		if (gyroVisible) {
			gyro.enabled = false;
		}
	}
	
	

	
	
	
	//main update: must be FixedUpdate since we are syncing with gyroData
	void FixedUpdate () {

		if (gyroVisible) {

			// The correction is multiplied on the right, after the attitude.
			Quaternion camRot = gyro.attitude * rotFix;
			Debug.Log("CamRot :" + camRot);
			curAttitude = camRot;

			//out put eulerAngle
			eulerAngleX = gyro.attitude.eulerAngles.x;
			Debug.Log("eulerAngles :" + gyro.attitude.eulerAngles);

			Debug.Log("============================");
		} else {
			//output for lack of gyroscope
		}
		


		
	}

	void OnGUI()
	{
		if (!gyroVisible) {
			return;
		}
		GUI.Box(new Rect(5, 5, 500, 50), "eulerAngles :" + gyro.attitude.eulerAngles);
		GUI.Box(new Rect(5, 35, 500, 50), "attitude :" + gyro.attitude);
		GUI.Box(new Rect(5, 65, 500, 50), "camRot :" + curAttitude);
		GUI.Box(new Rect(5, 95, 500, 50), "gravity :" + gyro.gravity);
	}
	
	
}
