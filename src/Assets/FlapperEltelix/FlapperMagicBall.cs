/*
 * Counts deathTimer down each frame. Once it passes zero (after 3 s by default), spawns explodeFx
 * if set and destroys its own object.
 */
using UnityEngine;

public class FlapperMagicBall : MonoBehaviour
{
	public float deathTimer = 3f;
	public Transform explodeFx;

	// Update is called once per frame
	void Update () 
	{
		deathTimer -= Time.deltaTime;
		if(deathTimer < 0)
		{
			Explode();
		}
	}

	void Explode()
	{
		if(explodeFx)
		{
			Instantiate(explodeFx, transform.position, Quaternion.identity);
		}

		Destroy(this.gameObject);
	}
}
