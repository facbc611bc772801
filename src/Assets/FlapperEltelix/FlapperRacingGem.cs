/*
 * A single gem in a race chain; the race course shows and activates it. Its timer counts down only
 * while both timerOn and active are set. Entering it while active marks it collected, plays its
 * effects and resets the hint timer. Reset returns it to uncollected with a full timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlapperRacingGem : MonoBehaviour 
{
	public bool got = false;
	public bool active = false;
	
	public bool timerOn = false;
	public float timer = 4;
	public Image timerImage;
	float startTimer = 0;

	public Transform collectFx;
	public AudioClip collectSfx;

	public int raceNumber;
	public int gemNumber;

	void Start()
	{
		// startTimer keeps the configured time for Reset and for the fill ratio.
		startTimer = timer;
	}

	// Update is called once per frame
	void Update () 
	{
		if(timerOn)
		{
			if(active)
			{
				timer -= Time.deltaTime;
				if(timerImage)
				{
					// With 4 s configured, the fill is 0.75 after 1 s.
					timerImage.fillAmount = timer / startTimer;
				}
			}
			else
			{
				if(timerImage)
				{
					timerImage.fillAmount = 0;
				}
			}
		}
		else
		{
			if(timerImage)
			{
				timerImage.enabled = false;
			}
		}
	}

	public void Show(bool flag)
	{
		if(!flag)
		{
			// Hiding makes the sprite transparent but leaves active as it is.
			transform.GetComponent<SpriteRenderer>().color = Color.clear;
			if(timerImage)
			{
				timerImage.fillAmount = 0;
			}
		}	
		else
		{
			transform.GetComponent<SpriteRenderer>().color = Color.white;
			active = true;
		}
	}

	public void Reset()
	{
		got = false;
		active = false;
		timer = startTimer;
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		// active keeps hidden gems from being collected and stops a gem from being collected
		// twice.
		if(active && col.name == "FlyingBootle")
		{
			GlobalLogger.logger.Log(string.Format("Race {0}: Got gem {1}", raceNumber, gemNumber));
			FlapperStarHint.instance.ResetHintTimer();

			got = true;
			active = false;

			if(collectFx)
			{
				Instantiate(collectFx, transform.position, Quaternion.identity);
			}

			if(collectSfx && SoundManager.instance)
			{
				SoundManager.instance.PlaySfx(collectSfx);
			}
		}
	}
}
