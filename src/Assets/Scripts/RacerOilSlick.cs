/*
 * When triggered as a powerup, calls Halt(0.5, 1) on the given racer.
 */
using UnityEngine;

public class RacerOilSlick : MonoBehaviour {

	public void TriggerPowerup(RacerControl racer)
	{
		racer.Halt(0.5f, 1f);
	}

}
