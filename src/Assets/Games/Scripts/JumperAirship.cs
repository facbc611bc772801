/*
 * Moves an airship sideways from one screen edge and destroys it once x passes -10 or 10.
 */
using UnityEngine;

public class JumperAirship : MonoBehaviour {
	public float speed = 2.0f;

	void Start () {
		transform.position = new Vector3 (-8, transform.position.y, 0);
		// randomly determine sides step into
		if (Random.value < 0.5f) {
			// With speed 2, the ship now starts at x = 8 and moves left at 2 units per second.
			speed *= -1;
			var spr = transform.GetComponent<SpriteRenderer> ();
			spr.flipX = !spr.flipX;
			transform.position = new Vector3 (8, transform.position.y, 0);
		}
	}

	void Update () {
		float xpos = transform.position.x + speed * Time.deltaTime;
		transform.position = new Vector3 (xpos, transform.position.y, 0);
		// Destroy object outside screen
		if (xpos < -10 || xpos > 10) {
			Destroy (gameObject);
		}
	}
}
