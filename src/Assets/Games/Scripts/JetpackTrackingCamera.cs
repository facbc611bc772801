using UnityEngine;

public class JetpackTrackingCamera : MonoBehaviour {
	public Transform target;		// Target camera should look at
	public bool trackY;		// Do we have to track target's y axis?
	public bool trackX = true;		// Do we have to track target's x axis?

	private Vector3 offset;		// Offset from target to camera
	private Vector3 origin;

	void Start () {
		// The offset is fixed at Start, so the camera keeps its initial relative position on
		// tracked axes.
		offset = target.position - transform.position;
		origin = transform.position;
	}

	/**
	 * Assigns camera position based on track axes
	 */
	void LateUpdate () {
		Vector3 pos = target.position - offset;		// Desired position

		// Ignores axes if camera is not tracking that axis
		if (!trackY) {
			// An untracked axis stays at the camera's starting position. The z axis always follows
			// the target.
			pos.y = origin.y;
		} 

		if (!trackX) {
			pos.x = origin.x;
		}

		// Final assignment
		transform.position = pos;
	}
}
