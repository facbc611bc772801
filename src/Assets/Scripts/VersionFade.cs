/*
 * Keeps the version label across scene loads, then after four seconds fades its alpha to 0 over
 * two seconds, ignoring time scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VersionFade : MonoBehaviour {

    public Text versionText;

    void Start() {
        DontDestroyOnLoad(gameObject);
        StartCoroutine(Fade());
    }

    private IEnumerator Fade() {
        yield return new WaitForSeconds(4);
        if (versionText) { versionText.CrossFadeAlpha(0, 2, true); }
        yield return null;
    }
}
