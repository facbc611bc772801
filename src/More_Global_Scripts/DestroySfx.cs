using UnityEngine;

public class DestroySfx : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
        // Survives scene loads until TriggerDestroy is called.
        DontDestroyOnLoad(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void TriggerDestroy(float time) {
        // Invokes by name, so renaming Destroy breaks this.
        Invoke("Destroy",time);
    }

    void Destroy() {
        Destroy(this.gameObject);
    }
}
