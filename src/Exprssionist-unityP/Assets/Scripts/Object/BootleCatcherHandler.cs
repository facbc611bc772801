using UnityEngine;

public class BootleCatcherHandler: MonoBehaviour {

    // Use this for initialization
    void Start () {
	}
	
	void Update () {
	}

    /// <summary>
    /// The trigger collider is a child tagged Bootle. Its controller and capture marker sit on the
    /// parent.
    /// </summary>
    void OnTriggerEnter2D (Collider2D coll) {

        // Only capture when the bootle is visible
        if (coll.gameObject.tag == "Bootle" && coll.gameObject.activeInHierarchy)
        {
            BootleController controller = coll.gameObject.transform.parent.GetComponent<BootleController>();
            EnableBootleCapture capturableComponent = coll.gameObject.transform.parent.GetComponent<EnableBootleCapture>();

            // If bootle visible & capturable
            if (controller.visible && capturableComponent != null)
            {
                // Do individual bootle capture
                controller.CaptureBootle();
            }
        }
	}
}
