using UnityEngine;

public class DestroyAfter : MonoBehaviour {
    public float timer = 0.1f;
    
	// Use this for initialization
	void Start () {
        // Invokes by name, so renaming Kill breaks this.
        Invoke("Kill", timer);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void Kill() {
        Destroy(this.gameObject);
    }
}
