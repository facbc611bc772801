using UnityEngine;

public class JetpackBackgroundGenerator : MonoBehaviour {
	public Transform[] bgPieces;		// Parallax backgrounds
	public float interval = 3f;		// Interval between consecutive spawns

	private float lastX;		// Stores previously spawned position

	void Start () {
		// Starting one interval back means the first piece spawns once the generator has moved any
		// distance forward.
		lastX = transform.position.x - interval;
	}

	void LateUpdate () {
		if (transform.position.x - lastX > interval) {
			// If interval is exceeded, spawn in new background and update lastX
			int i = Random.Range (0, bgPieces.Length);
			Instantiate (bgPieces [i], transform.position, Quaternion.identity);
			lastX = transform.position.x;
		}
	}
}
