using UnityEngine;

public class JetpackPlayerControls : MonoBehaviour {
	public int playerNum = 1;		// Player's in-game ID
	public ParticleSystem[] firePtcls;		// Particles to be shown when getting boost
	public PhysicsMaterial2D deadMaterial;		// Gives dead physics feel
	public Transform deathParticles;		// Death explosion prefab
	public SpriteRenderer jetpackSprite;		// Jetpack that's worn
	public float topSpeed = 40f;		// Relative forward speed

	private Rigidbody2D rb2d;
	private float targetPos;		// Stores arm position of translated motions
	private float maxSpeed;		// Maximum speed hit since speed ups were applied
	private int score;
	private bool dead = false;
	private AudioSource rocketSfx;

	public int Score {
		get { return score; }
		// Assignments are ignored; score only changes through IncScore.
		set { }
	}

	public bool Dead  {
		get { return dead; }
		set { dead = value; }
	}

	void Start () {
		rb2d = transform.GetComponent<Rigidbody2D> ();
		rocketSfx = transform.GetComponent<AudioSource> ();
		maxSpeed = topSpeed;
	}

	/**
	 * Handles player movement and speeds
	 */
	void FixedUpdate () {
		if (KinectData.instance) {
			// Right-handed players steer with left shoulder flexion, others with right.
			if (KinectData.instance.GetRightHanded (playerNum)) {
				targetPos = KinectData.instance.GetNormalisedShoulderFlexionL (playerNum);
			} else {
				targetPos = KinectData.instance.GetNormalisedShoulderFlexionR (playerNum);
			}
		}

		// maxSpeed grows by 0.8 per second, even while dead. A SpeedUp bonus holds until maxSpeed
		// catches up: 40 + 10 = 50 lasts 12.5 s.
		maxSpeed += Time.deltaTime * 0.8f;		// Speed slowly increases over time
		topSpeed = Mathf.Max (maxSpeed, topSpeed);

		// If dying, let go of control
		if (!dead) {
			MovePlayer ();
		}
	}

	/**
	 * Relative to up and down movements of arms, moves the player and emits particles
	 */
	void MovePlayer () {
		float forwardSpeed = topSpeed;
		// A force is applied every physics step, pushing down by default and up only while
		// boosting.
		float upSpeed = -100;

		bool boost = false;
		if (targetPos > 0.75f) {
			boost = true;		// Arm raised high enough to boost
		}

		if (boost) {
			foreach (ParticleSystem ptcl in firePtcls) {
				// CeilToInt emits at least one particle per step whenever deltaTime is positive.
				ptcl.Emit (Mathf.CeilToInt (30 * Time.deltaTime));
			}
			upSpeed = 100;
			rocketSfx.volume = 0.5f;
		} else {
			rocketSfx.volume = 0f;
		}

		rb2d.AddForce (new Vector2 (forwardSpeed, upSpeed));
	}

	public void SetTargetPos (float pos) {
		targetPos = pos;
	}

	/**
	 * Switches to dead state that removes control from player by changing
	 * physics to a more natural one. Hides the jetpack,
	 * adds spin and a final push.
	 */
	public void Die () {
		// The guard makes repeat hits harmless, with no extra particles, torque or push.
		if (!dead) {
			dead = true;
			Instantiate (deathParticles, transform.position, Quaternion.identity);
			rb2d.drag = 0.5f;
			rb2d.freezeRotation = false;
			rb2d.AddTorque (60);
			rb2d.gravityScale = 1f;
			rb2d.AddForce (new Vector2 (100f, 300f));
			transform.GetComponent<Collider2D> ().sharedMaterial = deadMaterial;
			rocketSfx.volume = 0f;
			jetpackSprite.color = Color.clear;
		}
	}

	/**
	 * Increments score by 1
	 */
	public void IncScore () {
		score++;
		GlobalLogger.logger.Log(string.Format("Player avoided an obstacle, new score: {0}",score));
	}

	/**
	 * Increases the top speed by 10
	 */
	public void SpeedUp () {
		topSpeed += 10f;
	}
}
