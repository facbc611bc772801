/*
 * When breakable is set, Hit logs, spawns the particle prefab and optional break sound, and
 * destroys the platform; otherwise Hit does nothing.
 */
using UnityEngine;

public class JumperPlatform : MonoBehaviour {

	private Transform player;
	private JumperControl jumperControl;

	public Transform ptcls;
	public bool breakable = false;

	public AudioClip breakSfx;

	// Use this for initialization
	void Start () {

		jumperControl = FindObjectOfType<JumperControl>();
	}
	
	public void Hit () {
		if(breakable)
		{
			GlobalLogger.logger.Log("The platform broke!");

			Instantiate(ptcls, transform.position, Quaternion.identity);
			if(breakSfx) SoundManager.instance.PlaySfx(breakSfx);
			Destroy(gameObject);
		}
	}
}
