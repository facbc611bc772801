using UnityEngine;

/// <summary>
/// Pulses the object's scale around the scale it had when first seen.
/// </summary>
public class BlockGrowShrinkAnim : MonoBehaviour
{
    float t;
    float initS;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // A zero x scale is taken as not yet captured, so a zero-scaled object keeps re-reading
        // it.
        if (initS == 0)
        {
            initS = transform.localScale.x;
        }
        t += Time.deltaTime;
		// Sin stays within -1..1, so the scale swings between 0.5 and 1.5 times initS.
		float s = initS + 0.5f * initS * Mathf.Sin(t);
        transform.localScale = Vector3.one * s;
    }
}
