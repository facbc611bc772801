/*
 * Adds a 3D AudioSource that fades linearly to silence at 30 units. It plays a random sfx clip
 * whenever any collider enters this trigger.
 */
using UnityEngine;

public class FlapperTriggerSound : MonoBehaviour 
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
		asrc.rolloffMode = AudioRolloffMode.Linear;
		asrc.maxDistance = 30;
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if(asrc)
		{
			asrc.clip = sfx[Mathf.FloorToInt(Random.Range(0,sfx.Length))];
			asrc.Play();
		}
	}

}
