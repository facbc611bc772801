/*
 * Picks one of three effects with equal chance: SpeedUp(1), Halt(0.5, 1) or Damage(25).
 */
using UnityEngine;

public class RacerRandomPowerup : MonoBehaviour {

	public void TriggerPowerup(RacerControl racer)
	{
		switch (Random.Range(0, 3))
		{
			case 0: racer.SpeedUp(1); break;
			case 1: racer.Halt(0.5f, 1f); break;
			default: racer.Damage(25); break;
		}
	}

}
