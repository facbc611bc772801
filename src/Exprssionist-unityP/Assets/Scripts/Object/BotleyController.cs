using UnityEngine;
using System.Collections;

/// <summary>
/// Botley's face: mouth animation while speaking, random blinking, and a surprised pose.
/// </summary>
public class BotleyController : MonoBehaviour {
    // Flag indicating if Botley is currently speaking
    public bool speaking { get; private set; }

    // Sprite images for Botley face when he's speaking
    public Sprite[] speakingFrames;
    public Sprite surprisedFace;

    // Images for different types of exclamation points
    public GameObject surprisedExclamationR;
    public GameObject surprisedExclamationL;

    // Blink frame object
    public GameObject blinkFrame;

    // Body parts used for facial expressions and gestures
    private GameObject head;
    private SpriteRenderer headSprite;
    private GameObject rightLowerArm;

    // Keep track of which frame of Botley's mouth is showing when he's talking
    private int speakingFrameNumber;
    private int numSpeakingFrames;

    // Keep track of whether blinking animation is running
    private bool blinking;
    private bool wasBlinking;

    // Current coroutines
    private Coroutine speakingCoroutine;
    private Coroutine blinkingCoroutine;

    public delegate void ButtonPressedDelegate();
    /// <summary>
    /// Awake resets this to null, so handlers must be assigned after this object's Awake.
    /// ButtonPressed does nothing while it is null.
    /// </summary>
    public ButtonPressedDelegate HandleButtonPress;

    void Awake()
    {
        speaking = false;
        speakingFrameNumber = 0;
        blinking = false;
        wasBlinking = false;
        HandleButtonPress = null;
    }

	void Start () {
        // The length is cached here, so later changes to speakingFrames are not seen.
        numSpeakingFrames = speakingFrames.Length;

        // Missing child paths leave these fields null. The face methods check headSprite.
        Transform headTransform = transform.Find("Body/Head");
        if (headTransform != null)
        {
            head = headTransform.gameObject;
        }

        if (head != null)
        {
            // Get the sprite renderer for Botley's head
            headSprite = head.GetComponent<SpriteRenderer>();
        }

        Transform lowerRightArmTransform = transform.Find("Body/Right_Arm_top/Right_Arm_bottom");
        if (lowerRightArmTransform != null)
        {
            rightLowerArm = lowerRightArmTransform.gameObject;
        }
	}
	
	void Update () {
	
	}

    /* outside modules can trigger this function */
    public void ButtonPressed()
    {
        if (HandleButtonPress != null) { HandleButtonPress(); }
    }

    /* Start the talking loop */
    public void StartSpeaking()
    {
        if (!speaking)
        {
            speaking = true;
            speakingCoroutine = StartCoroutine(AnimateSpeaking());
        }
    }

    public void StopSpeaking()
    {
        if (speaking)
        {
            StopCoroutine(speakingCoroutine);

            if (headSprite != null)
            {
                headSprite.sprite = speakingFrames[0]; // Neutral face is at index 0
            }

            speakingFrameNumber = 0; // Set back to start of animation array

            speaking = false;
        }
    }

    public void StartBlinking()
    {
        if (!blinking)
        {
            blinking = true;
            blinkingCoroutine = StartCoroutine(AnimateBlinking());
        }
    }

    public void StopBlinking()
    {
        if (blinking)
        {
            StopCoroutine(blinkingCoroutine);
            blinkFrame.SetActive(false);
            blinking = false;
        }
    }

    public void FlipRightLowerHand()
    {
        Vector3 handScale = rightLowerArm.transform.localScale;
        handScale.x *= -1.0f;
        rightLowerArm.transform.localScale = handScale;
    }

    public void ShowSurprisedEmotion(bool leftSide)
    {
        // Don't want Botley to blink while he's showing a surprised emotion
        if (blinking) { 
            StopBlinking(); 
            wasBlinking = true;
        }

        if(headSprite != null)
        {
            headSprite.sprite = surprisedFace;
        }

        if (leftSide){
            surprisedExclamationL.SetActive(true);
        }
        else{
            surprisedExclamationR.SetActive(true);
        }
    }

    public void ShowNeutralEmotion()
    {
        if (headSprite != null)
        {
            headSprite.sprite = speakingFrames[0];
        }

        surprisedExclamationR.SetActive(false);
        surprisedExclamationL.SetActive(false);

        if (wasBlinking)
        {
            StartBlinking();
            wasBlinking = false;
        }
    }

    /// <summary>
    /// Waits for any current speech to end, then animates the mouth for the clip's length.
    /// dialog.clip must be set.
    /// </summary>
    public IEnumerator PlayDialog(AudioSource dialog)
    {
        while (speaking) {
            yield return null;
        }

        dialog.Play();
        StartSpeaking();

        yield return new WaitForSeconds(dialog.clip.length);

        StopSpeaking();
    }



   /* Animation Loop for Botley's speech */
   private IEnumerator AnimateSpeaking()
   {
       if (headSprite != null)
       {
           while (speaking)
           {
               // The pre-increment means the loop starts on frame 1. With 4 frames it cycles 1, 2,
               // 3, 0, and StopSpeaking returns to 0.
               headSprite.sprite = speakingFrames[++speakingFrameNumber % numSpeakingFrames];
               yield return new WaitForSeconds(0.2f);
           }
       }
   }

    /* Animation loop for blinking */
    private IEnumerator AnimateBlinking()
    {
        if (blinkFrame != null)
        {
            while (blinking)
            {
                blinkFrame.SetActive(true);

                yield return new WaitForSeconds(0.1f);

                blinkFrame.SetActive(false);

                yield return new WaitForSeconds(UnityEngine.Random.Range(3.0f, 5.0f));
            }
        }
    }
}
