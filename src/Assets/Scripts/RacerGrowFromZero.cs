using UnityEngine;
using System.Collections;

public class RacerGrowFromZero : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine(GrowFromZero());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Scales linearly from zero to full size over about one second, then snaps to exactly 1 to
	/// absorb frame overshoot.
	/// </summary>
	IEnumerator GrowFromZero()
	{
		float s = 0;
		
		float t = 0;
		while(t < 1)
		{
			s = t;
			Vector3 scale = s * Vector3.one;
			transform.localScale = scale;
			yield return null;
			t += Time.deltaTime;
		}
		transform.localScale = Vector3.one;
		yield return null;
	}
}
