using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Caches the Text component on the same GameObject in gemText.
/// </summary>
public class MatchingGemCounter : MonoBehaviour {
 
    //To update the gem amounts based on UI input
    private Text gemText;
    
    void Start () {
        gemText = transform.GetComponent<Text>();
    }

    void Update () {

    }

}
