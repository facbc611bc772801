/*
 * When a Player-tagged collider enters, passes speedUp to its RacerControl's SpeedUp and destroys
 * this pickup.
 */
using UnityEngine;

public class RacerPowerup : MonoBehaviour {

	public float speedUp = 1;

	public void TriggerPowerup(RacerControl racer)
	{
		racer.SpeedUp(speedUp);
		Destroy(gameObject);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "Player")
		{
			TriggerPowerup(col.GetComponent<RacerControl>());
		}
	}

}
