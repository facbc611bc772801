/*
 * Moves and scales the object between a small and a large layout set in the inspector. Each move
 * is animated over one second of real time, so it works while Time.timeScale is 0. The animating
 * flag blocks a new animation while one runs and lets callers wait for the end.
 */
using UnityEngine;
using System.Collections;

public class VideoFrameController : MonoBehaviour{
    public Vector3 SmallPosition;
    public Vector3 SmallScale;
    public Vector3 LargePosition;
    public Vector3 LargeScale; 

    /// <summary>
    /// True from an EnlargeVideo or ShrinkVideo call until its coroutine finishes.
    /// </summary>
    public bool animating { get; private set; }

    private void Awake() {
       animating = false;
    }
    private void Start() {
    }


    private void Update() {
    }

    /// <summary>
    /// Snaps straight to the small layout with no animation and leaves animating unchanged.
    /// </summary>
    public void HideVideo() {
        transform.localPosition = SmallPosition;
        transform.localScale = SmallScale;
    }

    public void EnlargeVideo() {
        // Calls made while an animation runs are ignored, not queued.
        if (!animating) {
            animating = true;
            StartCoroutine(DoPausedEnlarge());
        }
    }

    public void ShrinkVideo() {
        if (!animating) {
            animating = true;
            StartCoroutine(DoPausedShrink());
        }
    }

    private IEnumerator DoPausedEnlarge() {
        float elapsedTime = 0;
        float startTime = Time.realtimeSinceStartup;
        float enlargeTime = 1f;

        // Lerps from wherever the transform is now, so a layout reached some other way still ends
        // exactly at the target.
        Vector3 startPos = transform.localPosition;
        Vector3 startScale = transform.localScale;

        while (elapsedTime < enlargeTime && animating) {
            elapsedTime = Mathf.Min(Time.realtimeSinceStartup - startTime, enlargeTime);
            transform.localPosition = Vector3.Lerp(startPos, LargePosition, elapsedTime / enlargeTime);
            transform.localScale = Vector3.Lerp(startScale, LargeScale, elapsedTime / enlargeTime);

            yield return null;
        }

        animating = false;
    }

    private IEnumerator DoPausedShrink() {
        float elapsedTime = 0;
        float startTime = Time.realtimeSinceStartup;
        float shrinkTime = 1f;

        Vector3 startPos = transform.localPosition;
        Vector3 startScale = transform.localScale;

        while (elapsedTime < shrinkTime && animating) {
            elapsedTime = Mathf.Min(Time.realtimeSinceStartup - startTime, shrinkTime);
            transform.localPosition = Vector3.Lerp(startPos, SmallPosition, elapsedTime / shrinkTime);
            transform.localScale = Vector3.Lerp(startScale, SmallScale, elapsedTime / shrinkTime);

            yield return null;
        }

        animating = false;
    }
}
