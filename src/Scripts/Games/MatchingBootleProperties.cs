/*
 * Moves an object toward targetPos with clamped steering and damping, and the swipe volume follows
 * its speed. Kill makes it fly up, spin and fall.
 */
using UnityEngine;

public class MatchingBootleProperties : MonoBehaviour {

	public Vector2 targetPos;
	public float maxSpeed = 3f;
	public float maxAcc = 1f;
	public float damping = 0.9f;

	private float angle;

	private Vector2 bootleVel = Vector2.zero;

	private bool control = true;
	private AudioSource swipeSfx;

	void Start(){
		this.swipeSfx = this.transform.GetComponent<AudioSource>();
	}

	void Update () {

		// Volume is speed times 0.07, clamped to 0–1, then scaled to at most 0.3; at maxSpeed 3
		// this is about 0.063.
		float volume = Mathf.Clamp(this.bootleVel.magnitude*0.07f, 0.0f, 1.0f) * 0.3f;
		this.swipeSfx.volume = volume;

		if(this.control)
		{
			Vector2 accVel = targetPos - (Vector2)transform.position;
			// Velocity changes by at most maxAcc·deltaTime per frame. Damping is applied every
			// frame, so how fast it slows depends on frame rate.
			accVel = Vector2.ClampMagnitude(accVel, Time.deltaTime * maxAcc);
			
			bootleVel += accVel;

			bootleVel = Vector2.ClampMagnitude(bootleVel, maxSpeed);

			transform.position += (Vector3)bootleVel * Time.deltaTime;

			bootleVel *= damping;
		}
		else
		{
			// About 440 degrees a second.
			this.angle += Time.deltaTime * Mathf.PI * 140;
			volume = 0.0f;
			this.swipeSfx.volume = volume;

			this.transform.localRotation = Quaternion.Euler(0, 0, angle);

			// Gravity of 30 per second against Kill's upward 20 stops the rise after about 0.67
			// seconds.
			bootleVel -= 30 * Vector2.up * Time.deltaTime;
			transform.position += (Vector3)bootleVel * Time.deltaTime;
		}
	}

	public void UpdateBootle(Vector2 pos){
		targetPos = pos;
	}

	public void Kill(){

		bootleVel = 20 * Vector2.up;
		this.control = false;
	}
}
