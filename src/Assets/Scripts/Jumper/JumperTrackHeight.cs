/*
 * Copies the target's position only when it is higher, so this object keeps the highest point
 * reached.
 */
using UnityEngine;

public class JumperTrackHeight : MonoBehaviour {

	public Transform target;

	void LateUpdate(){

		if(target){
			if(transform.position.y < target.position.y){
				transform.position = target.position;
			}
		}
	}
}
