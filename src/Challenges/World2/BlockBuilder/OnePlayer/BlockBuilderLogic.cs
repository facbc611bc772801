/*
 * Runs the timed single-player match. GameLogic fades in, shows the intro, then checks every frame
 * whether the player's nearest stack matches the target. On a match it freezes the player's
 * display, plays a sound, flashes both stacks, awards a point and draws a new target, which grows
 * to four blocks once the score passes 4. The countdown only runs after the first point; when it
 * reaches zero the outro shows and ExitGame fades out and quits. Update refreshes the timer and
 * score text every frame and lets Escape exit early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlockBuilderLogic : MonoBehaviour {

    int numStacks = 20;
    int maxHeight = 3;

    int score = 0;
    int hiScore = 0;

    public float timer = 12f;
    /// <summary>
    /// Cooldown in seconds: a match only scores once this has drained to zero, so the starting 2
    /// blocks scoring for the first 2 seconds of the play loop.
    /// </summary>
    float scoreTime = 2f;

    public BlockBuilderTargetStack bbts;
    public BlockBuilderControls bbc;

    public Text timerText;
    public Text scoreText;
    public Text finalScoreText;
    public Text hiScoretext;

    public Animator introPanelAnim;
    public Animator outroPanelAnim;

    public CanvasGroup fadeCg;

    public AudioClip correctSfx;
    public AudioClip completeSfx;
    public AudioClip introMusic;
    public AudioClip loopMusic;

    AudioSource stopwatchAudio;

    public Transform smokeSplosionPrefab;

    bool exiting;

    /// <summary>
    /// Setting playerNum in Awake puts it in place before the target stack's Start logs its first
    /// target.
    /// </summary>
    void Awake() {
        KinectData.instance.InitColourProfiles(0.4f, 0.1f, true);

        // Set single target stack to P1
        bbts.playerNum = 1;
    }

    // Use this for initialization
    void Start() {
        stopwatchAudio = transform.GetComponent<AudioSource>();
        if (loopMusic) {
            SoundManager.instance.SetMusic(introMusic, loopMusic);
        }

        StartCoroutine("GameLogic");

        GlobalLogger.logger.Log("Start 1P game");
    }

    // Update is called once per frame
    void Update() {
        SetTimeText();
        SetScoreText();

        if (Input.GetKeyDown(KeyCode.Escape)) {
            ExitGame();
        }
    }

    void OnApplicationQuit() {
        GlobalLogger.logger.Close();
    }

    IEnumerator GameLogic() {
        yield return StartCoroutine(UIEffects.FadeOutCR(fadeCg, 1f));

        introPanelAnim.SetTrigger("appear");

        yield return new WaitForSeconds(2f);

        KinectData.instance.StartGame();

        while (timer > 0f) {

            // If more than 4 points earned, allow for 4 size stacks
            if (score > 4) {
                // maxHeight changes at the top of the loop, so the target drawn right after the
                // fifth point is still 3 blocks; the first 4-block target follows the sixth point.
                maxHeight = 4;
            }

            // If target stack has been built
            if (bbts.EqualsStack(bbc.closestBlockStack) && scoreTime <= 0f) {

                GlobalLogger.logger.Log(string.Format("Player {0} built target stack!", bbts.playerNum));

                // Disable stack checking
                bbc.EnableStackUpdate(false);

                // Pause a moment
                yield return new WaitForSeconds(1f);

                // Play correct sound
                SoundManager.instance.PlaySfx(correctSfx);

                // Start flashing stack
                StartCoroutine(FlashStack());

                // Pause for flashing
                yield return new WaitForSeconds(1f);

                // Setup available time and score points
                scoreTime = 2f;
                // Resetting scoreTime to 2 just above keeps the same still-matching stack from
                // scoring again until a new target has been shown and the cooldown has drained.
                score++;

                GlobalLogger.logger.Log(string.Format("Award a point to player {0}. New score: {1}", bbts.playerNum, score));

                // Log built stack
                bbts.LogStack();

                // Splosion
                Instantiate(smokeSplosionPrefab);

                yield return new WaitForSeconds(0.5f);

                // Show new target stack
                bbts.RandomStack(maxHeight);

                // Show real stack and enable
                bbc.ShowStack();
                // ShowStack only re-enables repainting, which undoes the hidden state FlashStack
                // may have left behind.
                bbts.ShowStack();
                bbc.EnableStackUpdate(true);
            }

            // Failsafe so no more than one point at a time
            scoreTime = Mathf.Max(0f, scoreTime - Time.deltaTime);

            // Decrement if a point has been scored. 
            if (score >= 1) {
                // With timer at 12, the player has 12 seconds counted from the first point, and
                // further points do not add time.
                timer = Mathf.Max(0f, timer - Time.deltaTime);
            }

            // Start stopwatch sound
            if (timer < 10f) {
                // Once the timer is below 10 seconds, the volume stays at 1 until the loop ends
                // and it is muted.
                stopwatchAudio.volume = 1f;
            }

            yield return null;
        }

        // When time runs out
        stopwatchAudio.volume = 0f;

        SoundManager.instance.StopMusic();

        if (completeSfx) {
            SoundManager.instance.PlaySfx(completeSfx);
        }

        // The newline puts the score on its own line, for example "Final Score" then "7".
        finalScoreText.text = "Final Score\n" + score;

        GlobalLogger.logger.Log(string.Format("Game over. Final score: {0}", score));

        outroPanelAnim.SetTrigger("appear");

        yield return new WaitForSeconds(3f);

        ExitGame();

        yield return null;
    }

    /// <summary>
    /// Alternates show and hide every 0.1 seconds for about one second, leaving both stacks hidden;
    /// the caller shows them again afterwards.
    /// </summary>
    IEnumerator FlashStack() {
        float timeRemaining = 1f;
        while (timeRemaining > 0f) {
            bbc.ShowStack();
            bbts.ShowStack();
            yield return new WaitForSeconds(0.1f);
            timeRemaining -= 0.1f;
            bbc.HideStack();
            bbts.HideStack();
            yield return new WaitForSeconds(0.1f);
            timeRemaining -= 0.1f;
        }
    }

    void SetTimeText() {
        // For example, 75.4 seconds gives 1 minute and 15 seconds, shown as "01:15".
        int minutes = Mathf.FloorToInt(timer / 60F);
        int seconds = Mathf.FloorToInt(timer % 60F);

        timerText.text = minutes.ToString("00") + ":" + seconds.ToString("00");
    }

    void SetScoreText() {
        scoreText.text = "Score: " + score;
    }

    void ExitGame() {
        // The flag makes sure a time-out and an Escape press start only one exit sequence.
        if (!exiting) {
            exiting = true;
            StartCoroutine(ExitGameCR());
        }
    }

    IEnumerator ExitGameCR() {
        // Kinect play ends first, then the 1-second fade and a 2-second wait run before the
        // application quits.
        KinectData.instance.EndGame();
        yield return StartCoroutine(UIEffects.FadeInCR(fadeCg, 1f));
        yield return new WaitForSeconds(2f);
        Application.Quit();
    }
}
