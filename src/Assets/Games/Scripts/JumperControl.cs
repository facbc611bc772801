using UnityEngine;

public class JumperControl : MonoBehaviour {
	public ParticleSystem trailPtcls;		// Particle to play from feet
	public Transform springPtcls;		// Particle to play on spring activation
	public Transform jetpackPtcls;		// Particle played when holding jetpack
	public AudioClip springSfx;		// Sound played on spring activation
	public AudioClip jetpackSfx;		// Jetpack activation sound
	public AudioClip jumpSfx;		// Platform jump sound

	private JumperSensor sensor;
	private float x;		// x-axis position control number
	private float velY;		// Stores height velocity
	/// <summary>
	/// While paused, gravity and movement are both skipped, freezing the player in place.
	/// </summary>
	private bool paused;		// Freeze altitude changes
	private bool dead;		// Reduce mobility
	private bool rocketEnable;		// Stores jetpack activation state
	private Animator anim;

	public int player = 1;		// Stores player's in-game ID
	public float gravity = 0.1f;		// Gravity of game
	public float jumpSpeed = 0.1f;		// Jump velocity
	public float range = 4f;		// Horizontal range the player can move within
	public int health = 3;		// Number of lives

	/// <summary>
	/// Assignments are ignored; only Kill sets dead.
	/// </summary>
	public bool Dead {
		get{ return dead; }
		set {  }
	}

	void Start () {
		sensor = transform.Find ("PlatformSensor").GetComponent<JumperSensor>();
		anim = transform.GetComponent<Animator> ();
	}
	
	void FixedUpdate () {
		if (!paused) {
			ApplyGravity ();
			ControlPlayer ();
		}
	}

	/**
	 * Reduce y velocity by as much as the acceleration rate specifies (gravity)
	 */
	void ApplyGravity () {
		// velY is added to y once per physics step (see ControlPlayer), so jumpSpeed and gravity
		// act as distances per step.
		velY -= Time.deltaTime * gravity;
	}

	/**
	 * Moves the player left or right based on specified x val
	 */
	void ControlPlayer () {
		// Movement input
		float val = 0f;

		// Convert controller values to float between -1 and 1
		val = Mathf.Sign (val) * Mathf.Max (0f, (Mathf.Abs (val) - 0.25f)) / 0.75f;

		// Move player based on controller input
		x += val * 4f * Time.deltaTime;
		// Horizontal position stays within ±range.
		x = Mathf.Clamp (x, -range, range);

		Vector2 playerPos = transform.position;
		playerPos.y += velY;

		// Jump on collision with platform
		if (!rocketEnable && !dead) {
			playerPos.x = x;
			if (sensor.sensing) {			// Sensor detects if player is near platform
				Jump ();
			}
		}

		// Apply position
		transform.position = playerPos;

		// Apply rocket force
		if (rocketEnable) {
			// The rocket resets velY every step, so gravity never builds up while it is on.
			velY = jumpSpeed;
			trailPtcls.emissionRate = 80f;
		} else {
			trailPtcls.emissionRate = 0f;
		}	

		// Rotate clockwise when dead
		if (dead) {
			float rotZ = transform.localEulerAngles.z;
			// Spins 360 degrees per second once dead.
			transform.rotation = Quaternion.Euler (0f, 0f, rotZ + Time.deltaTime * 360f);
		}
	}

	/**
	 * Make player jump if head is close to a platform
	 */
	void Jump() {
		// Jumps only while falling, so a platform touched on the way up does not retrigger.
		if (velY < 0f) {
			velY = jumpSpeed;
			anim.SetTrigger ("Jump");
			if (jumpSfx) {
				SoundManager.instance.PlaySfx (jumpSfx);
			}
			// The sensed collider may not be a platform.
			if (sensor.col2d.GetComponent<JumperPlatform> ()) {
				sensor.col2d.GetComponent<JumperPlatform> ().Hit ();
			}
		}
	}

	/**
	 * Start rocket effect
	 */
	public void RocketPowerOn () {
		if (jetpackSfx) {
			SoundManager.instance.PlaySfx (jetpackSfx);
		}
		GlobalLogger.logger.Log ("Rocket boost on");
		rocketEnable = true;
	}

	/**
	 * Stop rocket effect. Remaining velocity is reduced so that player descends before
	 * having to land on a platform
	 */
	public void RocketPowerOff () {
		GlobalLogger.logger.Log ("Rocket boost off");
		rocketEnable = false;
		// Half the jump speed leaves a short rise before the fall.
		velY = jumpSpeed / 2f;		// To do slow descend in the air
	}

	/**
	 * Activate spring energy. Sets vertical velocity to twice the jump speed
	 */
	public void SpringPower () {
		if (springSfx) {
			SoundManager.instance.PlaySfx (springSfx);
		}
		// Twice a normal jump.
		velY = jumpSpeed * 2f;
		GlobalLogger.logger.Log ("Spring boost picked up!");
	}

	public float GetVelY () {
		return velY;
	}

	public void Pause (bool pause) {
		paused = pause;
	}

	public void Kill () {
		dead = true;
	}
}
