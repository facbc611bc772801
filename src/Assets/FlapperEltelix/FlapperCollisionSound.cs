/*
 * Adds a fully 3D AudioSource at start and plays a random clip from sfx on each 2D collision.
 */
using UnityEngine;

public class FlapperCollisionSound : MonoBehaviour 
{
	public AudioClip[] sfx;

	AudioSource asrc;

	// Use this for initialization
	void Start () 
	{
		asrc = this.gameObject.AddComponent<AudioSource>();

		// sfx needs at least one clip for this default.
		asrc.clip = sfx[0];
		asrc.playOnAwake = false;
		asrc.spatialBlend = 1;
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(asrc)
		{
			// The integer Range excludes its upper bound, so the index stays between 0 and
			// Length-1.
			asrc.clip = sfx[Mathf.FloorToInt(Random.Range(0,sfx.Length))];
			asrc.Play();
		}
	}

}
