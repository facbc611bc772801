/*
 * A collectable star that can start hidden until Show is called. On pickup by a Player-tagged
 * object, it tells FlapperGameLogic whether it was collected before, then destroys itself. Got
 * marks a star loaded as already collected and dims it to half-transparent black.
 */
using UnityEngine;

public class FlapperStar : MonoBehaviour 
{
	public bool got = false;
	public int starNumber;

	public bool startActive = true;

	// Use this for initialization
	void Start () 
	{
		if(!startActive)
		{
			gameObject.SetActive(false);
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.tag == "Player")
		{
			FlapperGameLogic fgl = FindObjectOfType<FlapperGameLogic>();
			if(fgl)
			{
				fgl.CollectStar(got);
				// The star is removed only when a game logic object exists.
				Destroy(this.gameObject);
				GlobalLogger.logger.Log(string.Format("Collected star number {0}, This was collected before:{1}", starNumber, got));
			}
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Got()
	{
		got = true;
		transform.GetComponent<SpriteRenderer>().color = new Color(0,0,0,0.5f);
	}
}
