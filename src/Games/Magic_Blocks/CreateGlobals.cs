using UnityEngine;

public class CreateGlobals : MonoBehaviour {
    public Transform[] globalGameObjects;
    /// <summary>
    /// Static, so the objects are created only once per run, even if this scene loads again.
    /// </summary>
    public static bool created = false;
	// Use this for initialization
	void Awake () {
        if (!created) {
            foreach (Transform t in globalGameObjects) {
                Instantiate(t, Vector2.zero, Quaternion.identity);
            }
            created = true;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
