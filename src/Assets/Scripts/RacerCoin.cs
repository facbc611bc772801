/*
 * Coin pickup. Start binds the coin to the first RacerControl in the scene. While that car's
 * magentic flag is on and the car comes within range, the coin locks on and accelerates toward it.
 * A Player-tagged trigger credits value coins, then Kill plays the sound, spawns particles and
 * destroys the coin.
 */
using UnityEngine;

public class RacerCoin : MonoBehaviour {

	private Transform target;
	private RacerControl targetRacerControl;
	public int value = 1;

	private float range = 4f;
	private float speed = 3f;

	private bool collected;

	public AudioClip impactSfx;
	public Transform impactPtcls;

	// Use this for initialization
	void Start () {
		targetRacerControl = FindObjectOfType<RacerControl>();
		target = targetRacerControl.transform;
	
	}
	
	// Update is called once per frame
	void Update () {
		if (targetRacerControl.magentic == true)
		{
			Vector2 toward = target.position - transform.position;
			if (!collected)
			{
				// Once within 4 units the coin latches collected and restarts at speed 0, so the
				// pull starts gently and never releases, even if the car moves away.
				if (toward.magnitude < range)
				{
					collected = true;
					speed = 0;
				}
			}
			else
			{
				// Speed rises 2 units/s every second, so after 1 s the coin moves about 2 units/s;
				// motion stops whenever magentic turns off.
				speed += Time.deltaTime * 2;
				toward.Normalize();
				toward *= speed * Time.deltaTime;
				transform.position = (Vector2)transform.position + toward;
			}
		}

	}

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
			col.GetComponent<RacerControl>().AddCoin(value);
			Kill();
		}
	}

}
