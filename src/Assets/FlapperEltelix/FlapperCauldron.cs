/*
 * When the object named FlyingBootle enters this trigger, switches the bird sprite and every wing
 * sprite to this cauldron's sprites and logs the cauldron number.
 */
using UnityEngine;

public class FlapperCauldron : MonoBehaviour
{
	public SpriteRenderer birdSr;
	public SpriteRenderer[] wingSr;

	public int cauldronNumber;

	public Sprite birdSprite;
	public Sprite wingSprite;

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.name == "FlyingBootle")
		{
			birdSr.sprite = birdSprite;

			foreach(SpriteRenderer sr in wingSr)
			{
				sr.sprite = wingSprite;
			}

			GlobalLogger.logger.Log(string.Format("Found cauldron {0}, switching sprites", cauldronNumber));
		}
	}
}
