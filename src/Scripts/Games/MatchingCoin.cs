/*
 * Spawns a coin that travels toward the origin along one axis and grows in on spawn. AddForce can
 * redirect it, and it is removed past 15 units or by Destroy, which adds sound and tinted
 * particles.
 */
using UnityEngine;

public class MatchingCoin : MonoBehaviour {

	public Vector2 dir = Vector2.one;
	private float speed = 2f;
	private Vector2 vel;

	private float initScale;
	private float scale;

	public AudioClip[] dingSfx;
	public Transform destroyPtcls;
	public int damage;
	public Sprite[] sprites;
	public Color[] colours;
	private int colourNum;

	void Awake(){
		if(this.sprites.Length > 0)
		{
			// colours is indexed with the same number, so it needs at least as many entries as
			// sprites.
			this.colourNum = Random.Range(0, this.sprites.Length);
			transform.GetComponent<SpriteRenderer>().sprite = this.sprites[this.colourNum];
			transform.GetComponentInChildren<ParticleSystem>().startColor = this.colours[this.colourNum];
		}

		MatchingGameLogic gameLogic = FindObjectOfType<MatchingGameLogic>();

		// The coin heads toward the origin along the dominant axis. From (3, -1), the direction
		// (-0.95, 0.32) becomes (-0.95, 0), and speed 2 gives (-1.9, 0).
		vel = -(Vector2)transform.position;
		vel.Normalize();
		
		if(Mathf.Abs(vel.x) > Mathf.Abs(vel.y)){
			vel.y = 0;
		}else{
			vel.x = 0;
		}
		
		vel *= speed;
		
		initScale = transform.localScale.x;
		// scale starts at 0, so the coin grows from nothing to full size in half a second.
		transform.localScale = Vector2.one * scale;

		dir = ((Vector2)transform.position - gameLogic.GetShoulderPos());
	}

	// Update is called once per frame
	void Update () {

		Vector2 currentPos = transform.position;
		currentPos += Time.deltaTime * vel;
		transform.position = currentPos;

		if(transform.position.magnitude > 15){
			Destroy(gameObject);
		}

		scale = Mathf.Min(initScale, scale + (Time.deltaTime * initScale * 2));
		transform.localScale = Vector2.one * scale;
	}

	/// <summary>
	/// Only the direction changes; the result is renormalized to speed 2.
	/// </summary>
	public void AddForce(Vector2 force){
		vel += force;
		vel.Normalize();
		vel *= speed;
	}

	public void Destroy()
	{
		SoundManager.instance.RandomiseSfx(this.dingSfx);

		if(this.destroyPtcls != null)
		{
			Transform t = (Transform)Instantiate(this.destroyPtcls, transform.position, Quaternion.Euler(0, 0, Random.value * 360));
			
			if(this.sprites.Length > 0)
			{
				t.GetComponent<ParticleSystem>().startColor = this.colours[this.colourNum];
				t.GetComponentInChildren<SpriteRenderer>().color = this.colours[this.colourNum];
			}
		}
		// Because of the argument, this calls Object.Destroy, not this method.
		Destroy(gameObject);
	}
}
