/*
 * On a Player-tagged trigger entry, hands damage to that RacerControl, then plays its impact
 * sound, spawns its particles and destroys itself.
 */
using UnityEngine;

public class RacerObstacle : MonoBehaviour {

	public int damage = 25;

	public AudioClip impactSfx;
	public Transform impactPtcls;

	public void Kill()
	{
		SoundManager.instance.PlaySfx(impactSfx);
		Instantiate(impactPtcls, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "Player")
		{
			col.GetComponent<RacerControl>().Damage(damage);
			Kill();
		}
	}

}
