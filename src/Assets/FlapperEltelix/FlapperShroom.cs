/*
 * Bounces bodies. On each physics step a body with a Rigidbody2D stays in the trigger, its
 * velocity is replaced by speed along this object's up direction, and the bounce animation and
 * sound play. Bounces by FlyingBootle are logged.
 */
using UnityEngine;

public class FlapperShroom : MonoBehaviour 
{
	public float speed = 5;
	public int shroomNumber;

	Animator anim;
	AudioSource asrc;

	// Use this for initialization
	void Start () 
	{
		anim = transform.GetComponent<Animator>();	
		asrc = transform.GetComponent<AudioSource>();
	}
	
	void OnTriggerStay2D(Collider2D col)
	{
		if(col.GetComponent<Rigidbody2D>())
		{
			// Velocity is set outright, so the launch speed ignores how fast the body came in.
			col.GetComponent<Rigidbody2D>().velocity = transform.up * speed;
			anim.SetTrigger("bounce");
			asrc.Play();
		}

		if(col.name == "FlyingBootle")
		{
			GlobalLogger.logger.Log(string.Format("Player bounced off shroom {0}", shroomNumber));
		}
	}
}
