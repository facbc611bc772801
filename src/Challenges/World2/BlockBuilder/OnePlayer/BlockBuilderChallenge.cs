/*
 * Runs a fill-up game in which GameLoop repeatedly starts the coroutine named by state, here Play.
 * Play compares the controls' closest stack with the target each frame. Each match draws a new
 * four-block target and adds 0.2 to the image's fill, so five matches fill it and end Play, after
 * which GameLoop starts it again from zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlockBuilderChallenge : MonoBehaviour {

    public BlockBuilderTargetStack bbts;
    public BlockBuilderControls bbc;
    public Image inventionImage;

    string state = "Play";

    // Use this for initialization
    void Start() {
        KinectData.instance.InitColourProfiles(0.4f, 0.1f, true);
        StartCoroutine("GameLoop");
    }

    void Update() {
    }

    IEnumerator GameLoop() {
        while (true) {
            yield return StartCoroutine(state);
        }
    }

    IEnumerator Play() {
        float fill = 0f;

        while (fill < 1f) {
            if (bbc.closestBlockStack != null) {
                if (bbts.EqualsStack(bbc.closestBlockStack)) {
                    bbts.RandomStack(4);
                    fill += 0.2f;
                }
            }
            if (inventionImage) {
                inventionImage.fillAmount = fill;
            }
            yield return null;
        }

        yield return null;
    }
}
