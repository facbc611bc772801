/*
 * Each time FlyingBootle enters the trigger, spawns one random prefab from spawnPrefabs at this
 * spot. It also plays the spawn sound, adds the optional effect and logs the spawner number.
 */
using UnityEngine;

public class FlapperSpawn : MonoBehaviour 
{
	public Transform spawnFx;
	public Transform[] spawnPrefabs;
	public AudioClip spawnSfx;
	public int spawnNumber;

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.name == "FlyingBootle")
		{
			GlobalLogger.logger.Log(string.Format("Player triggered spawner {0}", spawnNumber));
			
			if(spawnPrefabs.Length > 0)
			{
				// The integer Range excludes its upper bound, so any prefab in the array can be
				// picked.
				int ind = Random.Range(0,spawnPrefabs.Length);
				Instantiate(spawnPrefabs[ind], transform.position, Quaternion.identity);
			}

			SoundManager.instance.PlaySfx(spawnSfx);

			if(spawnFx)
			{
				Instantiate(spawnFx, transform.position, Quaternion.identity);
			}
		}
	}
}
