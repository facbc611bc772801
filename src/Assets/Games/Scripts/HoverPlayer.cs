/*
 * Each physics step pushes the Rigidbody2D by player 1's right hand position from KinectData,
 * scaled by thrust.
 */
using UnityEngine;

public class HoverPlayer : MonoBehaviour {

	Rigidbody2D rb2d;
	public float thrust = 30f;

	void Start () {
		rb2d = transform.GetComponent<Rigidbody2D> ();
	}

	void FixedUpdate () {
		Vector2 moveDirection = new Vector2 ();
		moveDirection = (Vector2)KinectData.instance.GetLocalHandPosR(1);
		MovePlayer(moveDirection);
	}

	void MovePlayer (Vector2 moveDirection) {
		Vector2 movement = new Vector2 ();
		// A hand y of -0.5 becomes -0.3 and is then clamped to 0, so the force never points down.
		moveDirection.y += 0.2f;
		if (moveDirection.y < 0f) {
			moveDirection.y = 0f;
		}
		movement = moveDirection * thrust;
		rb2d.AddForce (movement);
	}
}
