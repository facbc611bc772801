/*
 * Plays the object's AudioSource clip after 4 seconds and then every 3.5 seconds.
 */
using UnityEngine;

public class FlapperRandomSounds : MonoBehaviour 
{
	AudioSource asrc;

	// Use this for initialization
	void Start () 
	{
		asrc = transform.GetComponent<AudioSource>();
		InvokeRepeating("RandomSound", 4f, 3.5f);	
	}
	
	void RandomSound()
	{
		asrc.Play();
	}
}
