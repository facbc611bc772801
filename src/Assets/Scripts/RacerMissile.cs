/*
 * When triggered as a powerup, passes 25 to the given racer's Damage.
 */
using UnityEngine;

public class RacerMissile : MonoBehaviour {

	public void TriggerPowerup(RacerControl racer)
	{
		racer.Damage(25);
	}

}
