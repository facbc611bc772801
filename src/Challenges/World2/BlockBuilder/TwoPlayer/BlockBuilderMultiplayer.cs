/*
 * Runs a timed two-player match. After the intro, GameLogic starts one CheckPlayerStack coroutine
 * per player and itself only counts down the shared timer and the cooldown. Each checker compares
 * its player's nearest stack with that player's target and, on a match, freezes, flashes, scores
 * and redraws only that player's pair of stacks. Both checkers share one scoreTime, so a point by
 * either player delays the next point for both. When time runs out, timesUp stops the checkers'
 * loops and the higher score is announced, with a tie reported when the scores are equal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlockBuilderMultiplayer : MonoBehaviour {

    int numStacks = 20;
    int maxHeight = 3;

    /// <summary>
    /// Indexed by player index 0 and 1, in the same order as bbts and bbc; the displayed player
    /// number is index plus one.
    /// </summary>
    int[] score = new int[2];

    public float timer = 120f;
    float scoreTime = 2f;

    public BlockBuilderTargetStack[] bbts;
    public BlockBuilderControls[] bbc;

    public Text timerText;
    public Text[] scoreText;
    public Text finalScoreText;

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
    /// Read by both checker coroutines as their loop condition; it is set once the timer hits zero.
    /// </summary>
    bool timesUp;

    void Awake() {
        KinectData.instance.InitColourProfiles(0.4f, 0.1f, true);

        // Set target stacks to P1 and P2
        for (int i = 0; i < bbts.Length; i++) {
            bbts[i].playerNum = i + 1;
        }

        timesUp = false;
    }

    // Use this for initialization
    void Start() {
        // Kinect play starts here, before the fade and intro, rather than after the intro wait.
        KinectData.instance.StartGame();

        stopwatchAudio = transform.GetComponent<AudioSource>();
        if (loopMusic) {
            SoundManager.instance.SetMusic(introMusic, loopMusic);
        }

        StartCoroutine("GameLogic");

        GlobalLogger.logger.Log("Start 2P game");
    }

    // Update is called once per frame
    void Update() {
        SetTimeText();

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

        // Both checkers run alongside this loop from the end of the intro; the loop below never
        // awards points itself.
        for (int i = 0; i < 2; i++) {
            StartCoroutine(CheckPlayerStack(i));
        }

        while (timer > 0f) {

            // Failsafe so no more than one point at a time
            scoreTime = Mathf.Max(0f, scoreTime - Time.deltaTime);

            // Decrement timer
            timer = Mathf.Max(0f, timer - Time.deltaTime);

            // Start stopwatch sound
            if (timer < 10f) {
                stopwatchAudio.volume = 1f;
            }

            yield return null;
        }

        // When time runs out
        stopwatchAudio.volume = 0f;

        timesUp = true;

        SoundManager.instance.StopMusic();

        if (completeSfx) {
            SoundManager.instance.PlaySfx(completeSfx);
        }

        // Player 1 is the default and is overridden below, so 3–4 shows "Player 2 Wins!" and 5–5
        // shows "It's a Tie!".
        finalScoreText.text = "Player 1 Wins!";
        if (score[1] > score[0]) {
            finalScoreText.text = "Player 2 Wins!";

            GlobalLogger.logger.Log(string.Format("Game over. Player 2 wins! Score: P1: {0} P2: {1}", score[0], score[1]));
        }
        else if (score[1] == score[0]) {
            finalScoreText.text = "It's a Tie!";

            GlobalLogger.logger.Log(string.Format("Game over. It's a tie! Score: P1: {0} P2: {1}", score[0], score[1]));
        }
        else {
            GlobalLogger.logger.Log(string.Format("Game over. Player 1 wins! Score: P1: {0} P2: {1}", score[0], score[1]));
        }

        outroPanelAnim.SetTrigger("appear");

        yield return new WaitForSeconds(3f);

        ExitGame();

        yield return null;
    }

    IEnumerator CheckPlayerStack(int playerIndex) {
        while (!timesUp) {

            // If player has built target stack
            if (bbts[playerIndex].EqualsStack(bbc[playerIndex].closestBlockStack) && scoreTime <= 0f) {

                GlobalLogger.logger.Log(string.Format("Player {0} built target stack!", bbts[playerIndex].playerNum));

                // Disable stack checking
                bbc[playerIndex].EnableStackUpdate(false);

                // Pause a moment
                yield return new WaitForSeconds(1f);

                // Play correct sound
                SoundManager.instance.PlaySfx(correctSfx);

                // Start flashing stack
                StartCoroutine(FlashStack(playerIndex));

                // Pause for flashing
                yield return new WaitForSeconds(1f);

                // Setup available time and score points
                scoreTime = 2f;
                score[playerIndex]++;

                GlobalLogger.logger.Log(string.Format("Award a point to player {0}. New score: {1}", bbts[playerIndex].playerNum, score[playerIndex]));

                // Log built stack
                bbts[playerIndex].LogStack();

                // Splosion
                Vector3 pos = new Vector3(-4f, 0f, 0f);
                if (playerIndex == 1) {
                    pos = new Vector3(4f, 0f, 0f);
                }
                Instantiate(smokeSplosionPrefab, pos, Quaternion.identity);

                yield return new WaitForSeconds(0.5f);

                // Show new target stack
                bbts[playerIndex].RandomStack(maxHeight);

                // Show real stack and enable
                bbc[playerIndex].ShowStack();
                bbts[playerIndex].ShowStack();
                bbc[playerIndex].EnableStackUpdate(true);
            }

            // Each checker refreshes only its own player's score text, once per frame.
            SetScoreText(playerIndex);

            yield return null;
        }
    }

    /// <summary>
    /// Same one-second flash as in single-player, but applied only to this player's display and
    /// target.
    /// </summary>
    IEnumerator FlashStack(int playerIndex) {
        float timeRemaining = 1f;
        while (timeRemaining > 0f) {
            bbc[playerIndex].ShowStack();
            bbts[playerIndex].ShowStack();
            yield return new WaitForSeconds(0.1f);
            timeRemaining -= 0.1f;
            bbc[playerIndex].HideStack();
            bbts[playerIndex].HideStack();
            yield return new WaitForSeconds(0.1f);
            timeRemaining -= 0.1f;
        }
    }

    void SetTimeText() {
        int minutes = Mathf.FloorToInt(timer / 60F);
        int seconds = Mathf.FloorToInt(timer % 60F);

        timerText.text = minutes.ToString("00") + ":" + seconds.ToString("00");
    }

    void SetScoreText(int i) {
        scoreText[i].text = "Score: " + score[i];
    }

    void ExitGame() {
        // The flag lets a time-out and an Escape press start only one exit sequence.
        if (!exiting) {
            exiting = true;
            StartCoroutine(ExitGameCR());
        }
    }

    IEnumerator ExitGameCR() {
        // Kinect play ends first, then the fade and a 2-second wait run before the application
        // quits.
        KinectData.instance.EndGame();
        yield return StartCoroutine(UIEffects.FadeInCR(fadeCg, 1f));
        yield return new WaitForSeconds(2f);
        Application.Quit();
    }
}
