/*
 * Camera of the run: keeps the side and forward offset it starts with from one runner
 * (followSingle) or from the middle of two, at its own height; ActiveShake jolts it for a moment,
 * and isReset puts it back at its start place and drops the targets.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public static CameraFollow instace;

	public bool followSingle = true;
	public Transform LeftTarget;
	public Transform RightTarget;
	public bool isReset;

	public float shakeDuration = 0.3f;
	public float shakeAmount = 0.2f;

	private Vector3 startPos;
	private float shakeRemain;

	void Awake() {
		instace = this;
	}

	void Start() {
		startPos = transform.position;
	}

	public void ActiveShake() {
		shakeRemain = shakeDuration;
	}

	void LateUpdate() {
		if (isReset) {
			isReset = false;
			LeftTarget = null;
			RightTarget = null;
			shakeRemain = 0;
			transform.position = startPos;
			return;
		}
		if (LeftTarget == null) {
			return;
		}

		Vector3 center = LeftTarget.position;
		if (!followSingle && RightTarget != null) {
			center = (center + RightTarget.position) * 0.5f;
		}
		// Runners start at the origin, so the start place is the offset from them.
		Vector3 pos = new Vector3(center.x + startPos.x, startPos.y, center.z + startPos.z);
		if (shakeRemain > 0) {
			shakeRemain -= Time.deltaTime;
			pos += new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
		}
		transform.position = pos;
	}
}
