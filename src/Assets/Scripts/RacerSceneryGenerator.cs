using UnityEngine;

public class RacerSceneryGenerator : MonoBehaviour {
	public int setNum;				// Environment set of the current chunk
	public Transform[] setPieces;	// One scenery piece per set
	public float interval = 10f;	// Interval between consecutive spawns
	public float offsetX = 8f;		// Distance from the middle of the track

	private float lastY;		// Stores previously spawned position

	void Start () {
		lastY = transform.position.y - interval;
	}

	void LateUpdate () {
		if (transform.position.y - lastY > interval) {
			// If interval is exceeded, spawn the set's scenery on both sides and update lastY
			Instantiate (setPieces [setNum], new Vector2 (-offsetX, transform.position.y), Quaternion.identity);
			Instantiate (setPieces [setNum], new Vector2 (offsetX, transform.position.y), Quaternion.identity);
			lastY = transform.position.y;
		}
	}
}
