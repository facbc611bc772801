using UnityEngine;

public class EscapeKey : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Quits on Escape; Application.Quit has no effect in the editor.
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
	}
}
