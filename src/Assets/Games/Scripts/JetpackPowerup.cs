using UnityEngine;

public class JetpackPowerup : MonoBehaviour {
	public Transform collectedFX;		// Particle affects when card is picked up
	public AudioClip collectedSfx;		// Card pick up sound

	private JetpackPlayerControls player;		// Reference to player for applying speed ups

	void Start () {
		// The player is found once at Start, so one must already exist when the powerup spawns.
		player = FindObjectOfType<JetpackPlayerControls> ();
	}

	void Update () {
		
	}

	/**
	 * On collision with this, apply speed up to player, play sound and remove card
	 */
	void OnTriggerEnter2D (Collider2D col) {
		if (col.tag == "Player") {
			GlobalLogger.logger.Log (string.Format ("Player collected speed up at ({0} {1})", transform.position.x, transform.position.y));
			// Speeds up the cached player, not the collider that entered.
			player.SpeedUp ();
			SoundManager.instance.PlaySfx (collectedSfx);
			Instantiate (collectedFX, transform.position, Quaternion.identity);
			// Removed after pickup so the same card cannot be collected again later.
			Destroy (gameObject);
		}
	}
}
