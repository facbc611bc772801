using UnityEngine;

public class JumperSensor : MonoBehaviour {

	public bool sensing = false;

	public Collider2D col2d;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		sensing = false;

		Vector3 topLeft = transform.position + new Vector3(-0.5f, 0.05f, 0);
		Vector3 bottomRight = transform.position + new Vector3(0.5f, -0.05f, 0);

		// This is an assignment, not a comparison: it stores the overlapping collider (or null),
		// and Unity's bool conversion tests it. The box is 1 wide and 0.1 tall.
		if(col2d = Physics2D.OverlapArea(topLeft, bottomRight))
		{
			sensing = true;
		}
	}
}
