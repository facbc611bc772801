using UnityEngine;

public class FlapperSway : MonoBehaviour
{
	private float t;
	public float magnitude = 10;
	// Use this for initialization
	void Start () 
	{
		t = Random.value * 360;
	}

	// Update is called once per frame
	void Update () 
	{
		// One full sway takes about 21 seconds (2π / 0.3), swinging ±magnitude degrees.
		t += Time.deltaTime * 0.3f;
		float sway = Mathf.Sin(t) * magnitude;

		transform.localRotation = Quaternion.Euler(0,0,sway);
	}
}
