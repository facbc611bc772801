/*
 * A ceiling body that, on MoveDown, plays its sound and slides down 0.5 units over about two
 * seconds, placed each frame with MovePosition relative to its starting position.
 */
using System.Collections;
using UnityEngine;

public class BlockShooterCeiling : MonoBehaviour {

	Rigidbody2D rb2d;
	AudioSource asrc;

	// Use this for initialization
	void Start () {
		rb2d = transform.GetComponent<Rigidbody2D>();
		asrc = transform.GetComponent<AudioSource>();
	}
	
	void FixedUpdate () {
	}

	public void MoveDown() {
		StartCoroutine(CRMoveDown());
	}

	IEnumerator CRMoveDown() {
		asrc.Play();
		Vector3 pos = transform.position;
		float t = 0;
		while (t < 1.0f) {
			rb2d.MovePosition(pos - 0.5f * Vector3.up * t);
			yield return null;
			t += Time.deltaTime * 0.5f;
		}
	}


}
