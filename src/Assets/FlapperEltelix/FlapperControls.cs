/*
 * Flies the body from tracked arm movement. Each physics step it reads both shoulder abduction
 * angles from KinectData and rotates the wings to match. Lowering a wing produces upward and
 * sideways force, and lean adds more sideways force. Flap sound volume follows the lift. If the
 * body stays almost still for over 5 seconds it calls PauseGame, and it calls ResumeGame once the
 * body moves again.
 */
using UnityEngine;

public class FlapperControls : MonoBehaviour 
{
	float leftWingVel = 0f;
	float rightWingVel = 0f;
	float oldLeftWingAngle = 0f;
	float oldRightWingAngle = 0f;
	float restTimer = 0f;
	public Transform leftWing;
	public Transform rightWing;

	public int playerNum = 1;
	Rigidbody2D rb2d;

	public Transform[] startingPositions;

	bool paused = false;

	AudioSource asrc;

	// Use this for initialization
	void Start () 
	{
		if(startingPositions.Length > 0)
		{
			int ind = Random.Range(0,startingPositions.Length);
			transform.position = startingPositions[ind].position;
		}

		rb2d = transform.GetComponent<Rigidbody2D>();
		asrc = transform.GetComponent<AudioSource>();
	}
	
	void FixedUpdate () 
	{
		float leftA = KinectData.instance.GetShoulderAbductionL(playerNum);
		float rightA = KinectData.instance.GetShoulderAbductionR(playerNum);

		// NaN readings become 0 so the forces stay finite.
		if(float.IsNaN(leftA))
		{
			leftA = 0;
		}
		if(float.IsNaN(rightA))
		{
			rightA = 0;
		}
		float dLeft = leftA - oldLeftWingAngle;
		float dRight = rightA - oldRightWingAngle;
		
		// Exponential smoothing of the per-step angle change. From rest, a drop of 10 degrees
		// gives a velocity of -4.
		leftWingVel += 0.4f * ((dLeft) - leftWingVel);
		rightWingVel += 0.4f * ((dRight) - rightWingVel);

		oldLeftWingAngle = leftA;
		oldRightWingAngle = rightA;

		leftWing.localRotation = Quaternion.Euler(0,0,-leftA);
		rightWing.localRotation = Quaternion.Euler(0,0,rightA);

		float upForce = 0f;
		float rightForce = 0f;

		// Only downstrokes push. A left velocity of -4 adds 32 upward and 36 to the right, while
		// the right wing pushes left, so uneven flapping steers.
		if(leftWingVel < 0)
		{
			upForce += 8 * -leftWingVel;
			rightForce -= 9 * leftWingVel;
		}
		if(rightWingVel < 0)
		{
			upForce += 8 * -rightWingVel;
			rightForce += 9 * rightWingVel;
		}

		// Volume moves toward upForce/10 by at most 0.1 per step.
		asrc.volume += Mathf.Clamp((upForce/10) - asrc.volume, -0.1f, 0.1f);
		asrc.volume = Mathf.Clamp(asrc.volume, 0, 1);

		float normLean = KinectData.instance.GetNormalisedLean(playerNum);
		rightForce += normLean * 5;

		rb2d.AddForce(Vector2.up * upForce);
		rb2d.AddForce(Vector2.right * rightForce);

		// Time.deltaTime inside FixedUpdate is the fixed step, so restTimer counts physics time.
		if(rb2d.velocity.magnitude < 0.3f)
		{
			restTimer += Time.deltaTime;	
			if(restTimer > 5f && !paused)
			{
				KinectData.instance.PauseGame();
				paused = true;
			}
		}
		else
		{
			restTimer = 0;

			if(paused)
			{
				KinectData.instance.ResumeGame();
				paused = false;
			}
		}
	}
}
