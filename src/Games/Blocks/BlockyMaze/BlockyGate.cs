using UnityEngine;

public class BlockyGate : MonoBehaviour {

    Vector2 startPos;
    public string colourName = "red";

	// Use this for initialization
	void Start () {
        startPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetOpen(bool flag)
    {
        if(flag)
        {
            // Opening moves the gate out to (999, 999) rather than disabling it; closing returns
            // it to its Start position.
            transform.position = Vector2.one * 999;
        }
        else
        {
            transform.position = startPos;
        }
    }
}
