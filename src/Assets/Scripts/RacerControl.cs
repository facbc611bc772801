/*
 * Drives a car from two tracked hands: the angle of the right-minus-left hand vector from
 * KinectData is the steering target. FixedUpdate applies forward and lateral forces plus steering
 * torque to the Rigidbody2D, then updates engine and tire audio, the wind particle alpha and the
 * boost timer. That order lets audio and wind read the speed just taken from the velocity. The go
 * flag gates driving forces; StartCar and HaltForSeconds set it, and death clears it. Power-ups
 * and game logic share health, coin and boost state through SpeedUp, Halt, Damage, AddCoin and the
 * Health/Coin getters.
 */
using UnityEngine;
using System.Collections;

public class RacerControl : MonoBehaviour
{
	private KinectData kinect;

	public int playerNum = 1;
    public bool healthOn = true;
	public float sensitivity = 0.5f;
	public float acceleration = 0.2f;
	public float topSpeed = 1;
	/// <summary>
	/// Copied from the inspector values in Start so DoSpeedUp can restore them when a boost ends.
	/// </summary>
	private float originalTopSpeed = 1;
	private float originalAcceleration = 0.2f;

	public int position = 0;

	/// <summary>
	/// Added to topSpeed to form the target forward speed; cleared to 0 on death.
	/// </summary>
	public float additionalSpeed = 0;

	public bool magentic;
	private float speed;
	public bool test;

	private float steeringAngle;
	private float dirAngle;
	private float steeringLimit = 45;
	private bool go;

	public ParticleSystem windPtcls;
	public Transform driver;
	public Transform carsplosion;

	private bool skidding;
	private float vx;

	public Animator injuryAnim;

	private float speedUpTimer;
	private float shieldTimer;
	private float magnetTimer;

	private AudioSource engineLoop;
	private AudioSource tireLoop;
	private float enginePitch;
	public AudioClip crashSfx;

	public ParticleSystem[] fireyPtcls;

	/// <summary>
	/// Hearts in the game logic light per 25 health, so 75 starts with three of four lit.
	/// </summary>
	private float health = 75;
	private int coin;

	private Vector2 leftHandOrigin;
	private Vector2 rightHandOrigin;

	private Rigidbody2D rb2d;
	private Animator animator;

	public Vector2 bounds = new Vector2(40, 20);

	// Use this for initialization
	void Start ()
	{
		kinect = FindObjectOfType<KinectData>();
		rb2d = transform.GetComponent<Rigidbody2D>();
		speed = 0;
		originalTopSpeed = topSpeed;
		originalAcceleration = acceleration;

		// The engine loop is the first AudioSource and the tire loop the second; fewer than two
		// sources throws here.
		engineLoop = transform.GetComponents<AudioSource>()[0];
		tireLoop = transform.GetComponents<AudioSource>()[1];

		SetFireOn(false);
		animator = transform.GetComponent<Animator>();

	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		// Audio and wind run after physics so they use this step's speed and steeringAngle.
		PhysicsControlPlayer();
		DoCarAudio();
		DoWindEffect();
		DoSpeedUp();
	}

	void ControlPlayer()
	{
		Vector3 inputHand = kinect.GetHandPosR(playerNum) - kinect.GetHandPosL(playerNum);
		float steeringInputAngle = Mathf.Atan2(inputHand.y, inputHand.x);
		steeringInputAngle *= 57.29578f * sensitivity; //(180/PI);
		steeringInputAngle = Mathf.Clamp(steeringInputAngle, -steeringLimit, steeringLimit);

		if (go)
		{
		if (speed < topSpeed + additionalSpeed)
		{
			speed = Mathf.Min(topSpeed + additionalSpeed, speed + Time.deltaTime * acceleration);
		}
		else
		{
			speed = Mathf.Max(topSpeed + additionalSpeed, speed - Time.deltaTime * 0.4f);
		}

		Vector2 newPos = transform.position;
		newPos += Vector2.up * Time.deltaTime * (speed - 0.4f * Mathf.Abs(steeringAngle / steeringLimit));
			if (!skidding)
			{
				vx = ((steeringAngle / steeringLimit)) * Time.deltaTime * 2;
			}
			
		newPos -= Vector2.right * vx;
		if (newPos.x < -5)
		{
			newPos.x = -5;
			steeringInputAngle = Mathf.Min(steeringInputAngle, 0);
		}
		if (newPos.x > 5)
		{
			newPos.x = 5;
			steeringInputAngle = Mathf.Max(steeringInputAngle, 0);
		}
		transform.position = newPos;
		}

		steeringAngle += 0.1f * (steeringInputAngle - steeringAngle);
		if (go)
		{
			transform.localRotation = Quaternion.Euler(0, 0, steeringAngle);
		}

		dirAngle += steeringAngle * Time.deltaTime * 2;
		float steeringLimitDir = 45;
		dirAngle = Mathf.Clamp(dirAngle, -steeringLimitDir, steeringLimitDir);

		if (driver)
		{
			driver.localRotation = Quaternion.Euler(0, 0, -steeringAngle);
		}

		float desiredPitch = 0.8f + speed - Mathf.Abs(steeringAngle / steeringLimit) * 0.5f;
		enginePitch += Mathf.Clamp(desiredPitch - enginePitch, -Time.deltaTime * 0.2f, Time.deltaTime * 0.2f);
		enginePitch = Mathf.Min(desiredPitch, enginePitch);
		engineLoop.pitch = enginePitch;

		tireLoop.volume = Mathf.Max(0, Mathf.Abs(steeringAngle / steeringLimit) - 0.8f);

		float windEffect = Mathf.Max(0, speed - originalTopSpeed);
		Debug.Log(windEffect);

		if (windPtcls)
		{
			windPtcls.startColor = new Color(1, 1, 1, 0.4f * windEffect);
		}


		if (speedUpTimer > 0)
		{
			speedUpTimer -= Time.deltaTime;
			SetFireOn(true);
			if (speedUpTimer <= 0)
			{
                GlobalLogger.logger.Log("Player " + playerNum + ": Speed boost over");
            }
		}
		else
		{
			topSpeed = originalTopSpeed;
			acceleration = originalAcceleration;
			SetFireOn(false);
		}

		skidding = false;
	}

	/// <summary>
	/// Pushes vertical velocity toward topSpeed + additionalSpeed and sideways velocity toward a
	/// drift set by the car's tilt, then torques the body toward the hand steering angle.
	/// </summary>
	void PhysicsControlPlayer()
	{
		// Zero health stops driving every step, even if something sets go again.
		if (health <= 0)
		{
			go = false;
			topSpeed = 0;
			additionalSpeed = 0;
		}
		float rot = transform.localEulerAngles.z;

		Vector2 force = Vector2.zero;
		Vector2 currentVel = rb2d.velocity;
		Vector2 dir = Vector2.up;
		Vector2 sideways = transform.right;
		float acc = 0;
		if (go)
		{
			// Force grows with the shortfall in world-up velocity, not the car's facing: with a
			// target of 1 and vy 0.4, acc is 0.6.
			acc = (topSpeed + additionalSpeed) - Vector2.Dot(dir, currentVel);
		}
		// Target sideways velocity is -3·sin(tilt); at 30° it is -1.5, so with vx 0 the lateral
		// force is 5·(-1.5) = -7.5, drifting left.
		float lateralAcc = 5.0f * (-3.0f * Mathf.Sin(rot * Mathf.Deg2Rad) - Vector2.Dot(Vector2.right, currentVel));
		// While skidding, the car keeps its sideways momentum and gets only 10% of forward drive.
		if (skidding)
		{
			lateralAcc = 0;
			acc *= 0.1f;
		}
		force = dir * acc + Vector2.right * lateralAcc;

		rb2d.AddForce(force);

		// Only the vertical component counts as speed for audio and wind.
		speed = Mathf.Abs(currentVel.y);

		Vector3 inputHand = kinect.GetHandPosR(playerNum) - kinect.GetHandPosL(playerNum);
		float steeringInputAngle = Mathf.Atan2(inputHand.y, inputHand.x);
		steeringInputAngle *= 57.29578f * sensitivity; //(180/PI);
		steeringInputAngle = Mathf.Clamp(steeringInputAngle, -steeringLimit, steeringLimit);
		// localEulerAngles gives 0..360; wrapping makes a left tilt negative, so 350 becomes -10
		// and compares correctly with the clamped input.
		if (rot > 180)
			rot -= 360.0f;
		// Torque is proportional to the angle error: input 20 with rot -10 gives 0.2·30 = 6.
		float steer = (0.2f) * (steeringInputAngle - rot);
		if (go)
		{
			rb2d.AddTorque(steer); 
		}

		// Audio uses the actual body tilt, not the hand input.
		steeringAngle = rot;
	}

	void HandleCollisions()
	{
		GameObject obj;
		obj = Crashed();
		if (obj != null)
		{
			//Coins
			RacerCoin gem = obj.GetComponent<RacerCoin>();
			if (gem != null)
			{
				gem.Kill();
				coin += 100;
                GlobalLogger.logger.Log("Player " + playerNum + ": Got a gem. Coin count: " + coin);
			}

			//Obstacles
			RacerObstacle ob = obj.GetComponent<RacerObstacle>();
			if (ob != null)
			{
                ob.Kill();
				speedUpTimer = 0;
				health -= ob.damage;
                GlobalLogger.logger.Log("Player " + playerNum + ": Hit an obstacle. Health: " + health);

                if (health <= 0)
                {
                    //DEATH
                    go = false;
					topSpeed = 0;
					Instantiate(carsplosion, transform.position, Quaternion.identity);
                }
                else
				{
					topSpeed = originalTopSpeed;
					speed = 0.25f * topSpeed;
				}
			}

			//Standard Power up
			RacerPowerup powerup = obj.GetComponent<RacerPowerup>();
			if (powerup != null)
			{
                GlobalLogger.logger.Log("Player " + playerNum + ": Got power up");
                powerup.TriggerPowerup(this);
			}

			//OilSlick
			RacerOilSlick slick = obj.GetComponent<RacerOilSlick>();
			if (slick != null)
			{
                GlobalLogger.logger.Log("Player " + playerNum + ": Hit an oil slick");
                slick.TriggerPowerup(this);
			}

			//Random Powerup
			RacerRandomPowerup random = obj.GetComponent<RacerRandomPowerup>();
			if (random != null)
			{
                GlobalLogger.logger.Log("Player " + playerNum + ": Got a random power up");
                random.TriggerPowerup(this);
			}

			//Missile
			RacerMissile missile = obj.GetComponent<RacerMissile>();
			if (missile != null)
			{
                GlobalLogger.logger.Log("Player " + playerNum + ": Got a missile");
                missile.TriggerPowerup(this);
			}

			if (obj.tag == "slick") //In a slick
			{
				skidding = true;
			}
		}
	}

	GameObject Crashed()
	{
		// Returns the gameObject of one collider overlapping a 0.5-radius circle at the car, or
		// null if none.
		Collider2D col = Physics2D.OverlapCircle(transform.position, 0.5f);
		if (col != null)
		{
			return col.gameObject;
		}
		return null;
	}

	public void StartCar(bool flag)
	{
		go = flag;
	}

	void SetFireOn(bool flag)
	{
		foreach (ParticleSystem t in fireyPtcls)
		{
			if (flag)
			{
				// Flames emit 30 particles/s during a boost and none otherwise.
				t.emissionRate = 30;
			}
			else
			{
				t.emissionRate = 0;
			}
		}
	}

	/// <summary>
	/// The boost is relative to the original top speed, so it does not stack: SpeedUp(0.5) with
	/// original 1 gives 1.5, and a repeat call only resets the 6 s timer.
	/// </summary>
	public void SpeedUp(float speedUp)
	{
		topSpeed = originalTopSpeed + speedUp;
		acceleration = 1;
		speedUpTimer = 6f;
	}

	public void Halt(float fraction, float duration)
	{
		StartCoroutine(HaltForSeconds(fraction, duration));
	}

	/// <summary>
	/// Scales the current velocity once by fraction and forces it each frame for duration seconds
	/// with driving off and any boost cancelled, then turns driving back on. Example: velocity
	/// (0,2) with fraction 0.5 is held at (0,1).
	/// </summary>
	IEnumerator HaltForSeconds(float fraction, float duration)
	{
		go = false;
		speedUpTimer = 0;
		Vector2 newVel = rb2d.velocity * fraction;
		float t = 0;
		while (t < duration)
		{
			rb2d.velocity = newVel;
			yield return null;
			t += Time.deltaTime;
		}

		go = true;
		yield return null;
	}

	/// <summary>
	/// Damage is ignored once health is 0 or below, so the explosion spawns once; health may end
	/// below zero, as 25 − 50 = −25.
	/// </summary>
	public void Damage(int amount)
	{
        if (healthOn == true && health > 0)
        {
            health -= amount;

            if (injuryAnim)
            {
                injuryAnim.SetTrigger("injured");
            }
            animator.SetTrigger("hit");
            if (crashSfx)
            {
                SoundManager.instance.PlaySfx(crashSfx);
            }
            if (health <= 0)
            {
                //DEATH
                go = false;
                topSpeed = 0;
                Instantiate(carsplosion, transform.position, Quaternion.identity);
            }
        }
	}

	public float Health
	{
		get { return health; }
		set { }
	}

	public int Coin
	{
		get { return coin; }
		set { }
	}

	void DoCarAudio()
	{
		// Target pitch is 0.8 + speed − 0.5·|tilt/45|, so speed 1 and no tilt give 1.8. Pitch
		// rises at most 0.2/s but drops to the target at once through Min.
		float desiredPitch = 0.8f + speed - Mathf.Abs(steeringAngle / steeringLimit) * 0.5f;
		enginePitch += Mathf.Clamp(desiredPitch - enginePitch, -Time.deltaTime * 0.2f, Time.deltaTime * 0.2f);
		enginePitch = Mathf.Min(desiredPitch, enginePitch);
		engineLoop.pitch = enginePitch;

		// Tires are heard only past 80% of the steering limit: a 40° tilt gives 40/45 − 0.8 ≈
		// 0.09.
		tireLoop.volume = Mathf.Max(0, Mathf.Abs(steeringAngle / steeringLimit) - 0.8f);
	}

	void DoWindEffect()
	{
		// Wind alpha is 0.4 per unit of speed above the original top speed: speed 2 against 1
		// gives 0.4.
		float windEffect = Mathf.Max(0, speed - originalTopSpeed);

		if (windPtcls)
		{
			windPtcls.startColor = new Color(1, 1, 1, 0.4f * windEffect);
		}
	}

	void DoSpeedUp()
	{
		// Once the timer reaches 0, the original top speed and acceleration are restored on every
		// step.
		if (speedUpTimer > 0)
		{
			speedUpTimer -= Time.deltaTime;
			SetFireOn(true);
		}
		else
		{
			topSpeed = originalTopSpeed;
			acceleration = originalAcceleration;
			SetFireOn(false);
		}
	}

	public void AddCoin(int a)
	{
		coin += a;
        GlobalLogger.logger.Log("Player " + playerNum + ": Picked up " + a + " value gem. New count: " + coin);
    }

}
