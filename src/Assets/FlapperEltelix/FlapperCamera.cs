/*
 * Shrinks the main orthographic camera by 3 units per second every frame, clamped between minSize
 * and maxSize.
 */
using UnityEngine;

public class FlapperCamera : MonoBehaviour
{
	public float maxSize = 30f;
	public float minSize = 10f;

	// Update is called once per frame
	void Update () 
	{
		IncCameraSize(-Time.deltaTime * 3);
	}


	/// <summary>
	/// Positive amounts zoom out and negative amounts zoom in.
	/// </summary>
	public void IncCameraSize(float incAmount)
	{
		float s = Camera.main.orthographicSize;
		s += incAmount;
		s = Mathf.Clamp(s, minSize, maxSize);
		Camera.main.orthographicSize = s;
	}
}
