using UnityEngine;
using UnityEngine.UI;

public class MatchingBootleDescription : MonoBehaviour {

	private Text txt;

	// Use this for initialization
	void Start () {

		this.txt = transform.GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// txt is assigned in Start, so this must not be called before Start runs.
	/// </summary>
	public void SetText(string t)
	{
		this.txt.text = t;
	}
}
