using UnityEngine;

public class RacerCamera : MonoBehaviour {

	public Transform target;
	public float yOffset = 7f;

	void Start(){
	}//End Start

	// Update is called once per frame
	void LateUpdate () {
        Vector3 pos = transform.position;
        float zPos = pos.z;

        // Follow the target but keep this camera's z, step back yOffset along the target's up, and
        // pin x to 0.
        pos = target.position;
        pos.z = zPos;
        pos -= target.up * yOffset;

        pos.x = 0f;

        transform.position = pos;
	}
}//End RacerCamera
