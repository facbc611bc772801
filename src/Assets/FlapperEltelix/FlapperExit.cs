/*
 * Requests the game exit when a Player-tagged body stays in this trigger at a speed under 0.3.
 * ExitGame ignores repeated calls, so lingering does no extra work.
 */
using UnityEngine;

public class FlapperExit : MonoBehaviour 
{

	void OnTriggerStay2D(Collider2D col)
	{
		if(col.tag == "Player")
		{
			if(col.GetComponent<Rigidbody2D>().velocity.magnitude < 0.3f)
			{
				FlapperGameLogic fgl = FindObjectOfType<FlapperGameLogic>();
				if(fgl)
				{
					GlobalLogger.logger.Log("Player has rested. Time to exit");
					fgl.ExitGame();
				}
			}
		}
	}
}
