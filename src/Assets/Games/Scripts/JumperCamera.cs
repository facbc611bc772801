/*
 * Keeps the camera vertically near a target: StartFollowing slides the camera's y to the target's
 * over half a second, then LateUpdate holds it within yRange of the target until StopFollowing.
 */
using UnityEngine;
using System.Collections;

public class JumperCamera : MonoBehaviour {
	public Transform target;
	public float yRange = 3f;
	private bool _follow;

	void LateUpdate () {
		if (_follow) {
			var playerPos = target.position;
			var camPos = transform.position;

			// With target y 10, yRange 3 and camera y 5, Max gives 7 and Min keeps it at 7.
			camPos.y = Mathf.Max (camPos.y, playerPos.y - yRange);
			camPos.y = Mathf.Min (camPos.y, playerPos.y + yRange);

			transform.position = camPos;
		}
	}

	IEnumerator MoveCamera () {
		float moveTime = 0.5f;
		float elapsedTime = 0;
		Vector3 initCamPos = transform.position;
		Vector3 destCamPos = transform.position;
		while (elapsedTime < moveTime) {
			elapsedTime += Time.deltaTime;
			destCamPos.y = target.position.y;
			transform.position = Vector3.Lerp (initCamPos, destCamPos, Mathf.Min(1, elapsedTime / moveTime));
			yield return null;
		}
		_follow = true;
	}

	public void StartFollowing(){
		StartCoroutine (MoveCamera ());
	}

	public void StopFollowing () {
		_follow = false;
	}
}
