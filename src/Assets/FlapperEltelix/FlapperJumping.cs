/*
 * Kicks the body with a force of size thrust once at start. When isJumping is set, it kicks again
 * after 4 s and then every 3.5 s.
 */
using UnityEngine;

public class FlapperJumping : MonoBehaviour 
{
	public bool isJumping = true;
	public float thrust = 500;

	// Use this for initialization
	void Start () 
	{
		Jump();

		if(isJumping)
		{
			InvokeRepeating("Jump", 4f, 3.5f);	
		}
	}
	
	void Jump()
	{
		// The angle is within ±45 degrees of vertical; sin gives the sideways part and cos the
		// upward part.
		float r = Random.Range(-Mathf.PI * 0.25f, Mathf.PI*0.25f);
		Vector2 f = new Vector2(Mathf.Sin(r), Mathf.Cos(r)) * thrust;
		transform.GetComponent<Rigidbody2D>().AddForce(f);
	}
}
