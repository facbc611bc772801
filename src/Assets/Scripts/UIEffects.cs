/*
 * Fades a CanvasGroup's alpha over a given time. The static helpers run the coroutine on the
 * MonoBehaviour passed in, so the fade stops if that behaviour's object is destroyed or
 * deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIEffects : MonoBehaviour {

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public static void FadeOut(CanvasGroup cg, float duration, MonoBehaviour instance) {
        instance.StartCoroutine(UIEffects.FadeOutCR(cg, duration));
    }

    public static void FadeIn(CanvasGroup cg, float duration, MonoBehaviour instance) {
        instance.StartCoroutine(UIEffects.FadeInCR(cg, duration));
    }

    public static IEnumerator FadeOutCR(CanvasGroup cg, float duration) {
        float startAlpha = 1;
        // Alpha falls by deltaTime/duration each frame, which takes about 60 frames for duration 1
        // at 60 fps, and is then set to exactly 0.
        for (float a = startAlpha; a >= 0; a -= Time.deltaTime / duration) {
            cg.alpha = a;
            yield return null;
        }
        cg.alpha = 0; yield return null;
    }

    public static IEnumerator FadeInCR(CanvasGroup cg, float duration) {
        float startAlpha = 0;
        for (float a = startAlpha; a <= 1; a += Time.deltaTime / duration) {
            cg.alpha = a;
            yield return null;
        }
        cg.alpha = 1; yield return null;
    }
}
