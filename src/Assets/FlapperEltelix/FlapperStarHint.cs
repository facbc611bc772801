/*
 * Keeps a single instance that fires a shooting star toward the nearest uncollected star when
 * HintTime seconds pass without the timer being reset. Pickups and the shooting star's arrival
 * call ResetHintTimer. GameStars and StarLocations pair by index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlapperStarHint : MonoBehaviour
{
	class StarDistance
	{
		public int starIndex;
		public bool valid;
		public float distance;
	}

	public static FlapperStarHint instance;
	public FlapperStar[] GameStars;
	public GameObject[] StarLocations;
	public FlapperShootingStar HintStar;
	public GameObject FlapperBird;
	public float HintTime = 20.0f;

	float _hintTimeRemaining;

	void Awake()
	{
		// A second copy destroys its whole GameObject and keeps the first as instance.
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	// Use this for initialization
	void Start () 
	{
		_hintTimeRemaining = HintTime;
	}
	
	// Update is called once per frame
	void Update ()
	{
		_hintTimeRemaining -= Time.deltaTime;
		if(_hintTimeRemaining <= 0)
		{
			GlobalLogger.logger.Log("Firing hint star");

			// The timer is reset before firing, so one expiry fires only one hint.
			ResetHintTimer();
			StartCoroutine(FireShootingStar());
		}
	}

	public void ResetHintTimer()
	{
		_hintTimeRemaining = HintTime;
		GlobalLogger.logger.Log(string.Format("Resetting star hint timer to {0}", HintTime));
	}

	IEnumerator FireShootingStar()
	{
		List<StarDistance> distances = GetDistanceToStars();

		for(int i=0; i<distances.Count; i++)
		{
			if(distances[i].valid)
			{
				Vector3 targetStar = StarLocations[distances[i].starIndex].transform.position;
				// The direction points from the target through the bird, so the star starts beyond
				// the bird on the far side and flies past it to the target.
				Vector3 starDir = FlapperBird.transform.position - targetStar;
				// Twice the orthographic size equals the camera's full visible height.
				Vector3 shootingStarStartPos = FlapperBird.transform.position + starDir.normalized * Camera.main.orthographicSize * 2;
				// Taking the target's depth keeps the whole flight in one plane.
				shootingStarStartPos.z = targetStar.z;
				HintStar.Fire(shootingStarStartPos, targetStar);
				yield break;
			}
		}

		yield return null;
	}

	List<StarDistance> GetDistanceToStars()
	{
		List<StarDistance> ret = new List<StarDistance>(GameStars.Length);

		for(int i=0; i<GameStars.Length; i++)
		{
			StarDistance d = new StarDistance();
			d.starIndex = i;
			// Collected stars are destroyed and compare equal to null, so they become invalid
			// here; the distance ignores z.
			if(GameStars[i] != null && !GameStars[i].got)
			{
				d.valid = true;
				d.distance = ((Vector2)(FlapperBird.transform.position - StarLocations[i].transform.position)).magnitude;
			}
			else
			{
				d.valid = false;
				// MaxValue sorts invalid entries after all valid ones, so the first valid entry
				// after sorting is the nearest uncollected star.
				d.distance = float.MaxValue;
			}

			ret.Add(d);
		}

		ret.Sort((StarDistance s1, StarDistance s2) => {return s1.distance.CompareTo(s2.distance); });

		return ret;
	}
}
