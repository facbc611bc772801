/*
 * The hint star stays hidden until Fire places it at a start point and shows it with particles and
 * a sound. FixedUpdate then moves it in a straight line to the target. On arrival it hides again
 * and resets the hint timer. A coroutine spins it around z the whole time.
 */
using UnityEngine;
using System.Collections;

public class FlapperShootingStar : MonoBehaviour 
{
	public float RotSpeed, Speed;

	private bool _shooting;
	private Vector3 _start;
	private Vector3 _target;
	private float _distance;
	private float _travelled;
	private SpriteRenderer _renderer;
	private ParticleSystem _particles;

	public AudioClip fireSfx;

	// Use this for initialization
	void Start () 
	{
		_shooting = false;
		_renderer = gameObject.GetComponent<SpriteRenderer>();
		_renderer.enabled = false;
		_particles = gameObject.GetComponent<ParticleSystem>();
		_particles.Stop();
		StartCoroutine(DoRotate());
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void FixedUpdate()
	{
		if(_shooting)
		{
			// Adding Speed times distance per second makes t grow by Speed per second whatever the
			// distance, so Speed 0.5 takes 2 seconds.
			_travelled += Speed * Time.fixedDeltaTime * _distance;
			float t = _travelled / _distance;
			// Clamping to 1 lands the final position exactly on the target.
			if(t >= 1.0f)
			{
				t = 1.0f;
				_shooting = false;
				_renderer.enabled = false;
				_particles.Stop();

				GlobalLogger.logger.Log("Hint star reached target");
				FlapperStarHint.instance.ResetHintTimer();
			}
			gameObject.transform.position = Vector3.Lerp(_start, _target, t);
		}
	}

	/// <summary>
	/// Calling Fire during a flight restarts it from the new start point.
	/// </summary>
	public void Fire(Vector3 start, Vector3 target)
	{
		_shooting = true;
		_start = start;
		_target = target;
		_distance = (target-start).magnitude;
		_travelled = 0.0f;
		gameObject.transform.position = start;
		_renderer.enabled = true;
		_particles.Play();
		SoundManager.instance.PlaySfx(fireSfx);

		GlobalLogger.logger.Log(string.Format("Firing hint star from ({0} {1}) to ({2} {3})", start.x, start.y, target.x, target.y));
	}

	IEnumerator DoRotate()
	{
		while(true)
		{
			Quaternion quat = transform.rotation;
			Vector3 eulerRot = quat.eulerAngles;
			// RotSpeed is in degrees per second.
			eulerRot.z += Time.deltaTime * RotSpeed;
			quat.eulerAngles = eulerRot;
			transform.rotation = quat;
			yield return null;
		}
	}

}
