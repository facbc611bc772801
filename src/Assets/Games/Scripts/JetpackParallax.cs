using UnityEngine;

public class JetpackParallax : MonoBehaviour {
	public float parallaxAmount = 0.5f;		// Parallax amount to be applied

	private Vector2 initPos;		// Stores spawn position
	private Vector2 initCamPos;		// Stores camera position on spawn

	// Use this for initialization
	void Start () {		
		initPos = transform.position;
		// Both positions are captured once, so the offset is always measured from spawn.
		initCamPos = Camera.main.transform.position;
	}

	/**
	 * Calculates parallax behaviour by calculating how much the camera has
	 * moved since spawn and move the background by a fraction of 
	 * that amount to push the background back and simulate depth
	 */
	// Update is called once per frame
	void LateUpdate () {
		Vector2 camTravel = (Vector2)Camera.main.transform.position - initCamPos;
		// With parallaxAmount 0.5, a camera move of 10 shifts the background by 5, so it appears
		// to recede at half speed.
		transform.position = initPos + (camTravel * parallaxAmount);
	}
}
