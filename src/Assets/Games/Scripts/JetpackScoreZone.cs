using UnityEngine;

public class JetpackScoreZone : MonoBehaviour {
	public AudioClip scoreSfx;		// Sound to play on collision

	private bool scored = false;

	void Start () {
		
	}

	void Update () {
		
	}

	/**
	 * On collision, play sound and call score increases
	 */
	void OnTriggerEnter2D (Collider2D col) {
		// Make sure not already scored and player is alive
		if (col.tag == "Player" && !scored && !col.GetComponent<JetpackPlayerControls> ().Dead) {
			if (scoreSfx) {
				SoundManager.instance.PlaySfx (scoreSfx);
			}
			col.GetComponent<JetpackPlayerControls> ().IncScore ();
			scored = true;
		}
	}
}
