/*
 * Once the player rises above minY, a coroutine spawns a random airship every interval seconds
 * until the player passes maxY.
 */
using UnityEngine;
using System.Collections;

public class JumperAirshipGenerator : MonoBehaviour {
	public Transform player;
	public Transform[] airships;
	public float minY;
	public float maxY = 80f;
	public float interval = 3.0f;

	private bool running = false;

	void Update () {
		if (!running) {
			if (player.position.y > minY) {
				running = true;
				StartCoroutine ("SpawnAirships");
			}
		} else {
			if (player.position.y > maxY) {
				// running stays true after this, so spawning never resumes.
				StopCoroutine ("SpawnAirships");
			}
		}
	}

	IEnumerator SpawnAirships () {
		while (true) {
			yield return new WaitForSeconds (interval);
			float yPos = Random.Range(player.position.y, player.position.y + 20f);
			int i = Random.Range (0, airships.Length);
			// The ship is spawned at x 0, and JumperAirship's Start then moves it to -8 or 8.
			Instantiate (airships [i], Vector3.up * yPos, Quaternion.identity);
			yield return null;
		}
	}
}
