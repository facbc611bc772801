using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the coin text reference only; nothing here updates it.
/// </summary>
public class RacerCoinUI : MonoBehaviour {

	public Text coinText;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
