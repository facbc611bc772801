/*
 * Counts tagged objects as they enter this trigger and shows the count as "n out of total". On the
 * last one it plays a completion sound, reveals a star, sets a message and logs. Optionally it
 * destroys each counted object with an effect and a sound. Each counted pickup also resets the
 * star hint timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FlapperBoxCounter : MonoBehaviour
{
	int count = 0;
	public int totalCount = 10;
	public bool destroy = false;
	public Transform destroyPrefab;
	public AudioClip destroySfx;
	public AudioClip missionCompleteSfx;


	public Text countText;
	public Text missionCompleteText;
	public string missionCompleteMessage;	

	AudioSource asrc;

	public FlapperStar star;

	public string tagString = "flapperCrate";

	List<GameObject> collectedObjects = new List<GameObject>();

	// Use this for initialization
	void Start () 
	{
		asrc = transform.GetComponent<AudioSource>();
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.tag == tagString)
		{
			//ignore if crate has alread been collected
			if(destroy || !collectedObjects.Contains(col.gameObject))
			{
				// This is checked before the increment. With totalCount 10, the tenth item arrives
				// while count is 9, so completion fires once.
				if(count == totalCount-1)
				{
					if(missionCompleteSfx)
					{
						SoundManager.instance.PlaySfx(missionCompleteSfx);
					}

					if(star)
					{
						star.Show();
					}

					GlobalLogger.logger.Log(string.Format("{0} collected all items", tagString));
				}

				if(count < totalCount)
				{
					if(asrc)
					{
						asrc.Play();							
					}
				}

				count++;
				FlapperStarHint.instance.ResetHintTimer();

				collectedObjects.Add(col.gameObject);
				GlobalLogger.logger.Log(string.Format("{0} collected {1} of {2} items", tagString, count, totalCount));
			}

			// In destroy mode, extra items push count past the total. Clamping keeps the display
			// at "10 out of 10" and stops the completion and collect-sound branches from running
			// again.
			count = Mathf.Min(count, totalCount);
			countText.text = count.ToString() + " out of " + totalCount.ToString();

			if(count == totalCount && missionCompleteText)
			{
				missionCompleteText.text = missionCompleteMessage;
			}

			if(destroy)
			{
				Destroy(col.gameObject);
				if(destroyPrefab)
				{
					Instantiate(destroyPrefab, transform.position, Quaternion.identity);
				}
				if(destroySfx)
				{
					SoundManager.instance.PlaySfx(destroySfx);
				}
			}
		}
	}
}
