/*
 * When a collider tagged Player enters this trigger, the obstacle's position is logged and Die is
 * called on that object's JetpackPlayerControls.
 */
using UnityEngine;

public class JetpackObstacle : MonoBehaviour {

	void Start () {
		
	}

	void Update () {
		
	}

	/**
	 * Makes the player die on collision with terrain
	 */
	void OnTriggerEnter2D (Collider2D col) {
		if (col.tag == "Player") {
			GlobalLogger.logger.Log (string.Format ("Player hit obstacle at ({0} {1})", transform.position.x, transform.position.y));
			col.gameObject.GetComponent<JetpackPlayerControls> ().Die ();
		}
	}
}
