/*
 * Logs FlyingBootle entering and leaving this trigger and plays a sound on entry. While it stays,
 * grows the camera by 6 units per second. Against FlapperCamera's constant shrink of 3 per second,
 * this zooms out at a net 3 per second.
 */
using UnityEngine;

public class FlapperNest : MonoBehaviour
{
	FlapperCamera cam;
	public AudioClip enterNestSfx;
	// Use this for initialization
	void Start ()
	{
		cam = FindObjectOfType<FlapperCamera>();
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.name == "FlyingBootle")
		{
			GlobalLogger.logger.Log("Player is resting in a nest");

			if(enterNestSfx && SoundManager.instance)
			{
				SoundManager.instance.PlaySfx(enterNestSfx);
			}
		}
	}

	void OnTriggerStay2D(Collider2D col)
	{
		if(col.name == "FlyingBootle")
		{			
			cam.IncCameraSize(6*Time.deltaTime);
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if(other.name == "FlyingBootle")
		{
			GlobalLogger.logger.Log("Player is leaving the nest");
		}		
	}
}
