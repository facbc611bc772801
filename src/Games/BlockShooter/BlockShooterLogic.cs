using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using BBBInterface;

/// <summary>
/// Runs the level as states: Intro, then Play, then End (next level) or Dead (quit). Score and
/// levelNum are static so they survive the scene reload in End.
/// </summary>
public class BlockShooterLogic : MonoBehaviour
{
    // Singleton
    public static BlockShooterLogic instance = null;

    public BlockShooterGenerator bsg;
    public BlockShooterDeadZone bsdz;

    public static int score;
    public static int hiScore;

    public Text gameOverText;
    public CanvasGroup fadeCG;

    public Text scoreText;
    public Text hiScoreText;

    public Text levelUpText;
    public Animator introAnim;
    public Animator outroAnim;
    public Animator levelUpAnim;

    public Animator bootleAnim;

    public Animator blockTutAnim;
    public Animator bubbleTutAnim;
    public Animator gameOverAnim;
    private bool shownBlockTut;
    private bool shownBubbleTut;
    private bool shownGameOverTut;
    private float tutTimer;

    public AudioClip failSfx;
    public AudioClip winSfx;
    public AudioClip levelUpSfx;

    public AudioClip raiseBlockRDialogue;
    public AudioClip raiseBlockLDialogue;
    public AudioClip popBubblesDialogue;
    public AudioClip gameOverTutDialogue;

    public AudioClip[] bootleSfx;

    public AudioClip introMusic;
    public AudioClip loopMusic;

    private bool exiting;

    private string state = "Intro";

    private void Awake()
    {
        // Make calibration relatively easy for the blocks
        KinectData.instance.InitColourProfiles(0.2f, 0.6f, true);
    }

    // Use this for initialization
    void Start()
    {
        GlobalLogger.logger.Log("Start 1P game");

        // Create a singleton
        instance = this;

        // set the hi score text to 0, until its been found
        hiScore = PlayerPrefs.GetInt("BlockSHooter_hiscore+" + KinectData.instance.GetPlayerID(1).ToString());
        hiScoreText.text = "HiScore: " + hiScore.ToString();

        GlobalLogger.logger.Log($"Previous hi score: {hiScore}");

        // Start music
        if (BlockShooterGenerator.levelNum == 1)
        {
            SoundManager.instance.SetMusic(introMusic, loopMusic);
        }



        // Start the game loop
        StartCoroutine(Loop());
    }

    // Update is called once per frame
    void Update()
    {
        // Re-read while zero, so a stored score that becomes readable after Start is still used by
        // Dead.
        if (hiScore == 0)
        {
            hiScore = PlayerPrefs.GetInt("BlockSHooter_hiscore+" + KinectData.instance.GetPlayerID(1).ToString());
        }

        // Update the score
        scoreText.text = "Score: " + score.ToString();

        // Show tut animations over time, if score is still at 0
        tutTimer += Time.deltaTime;
        if (score == 0)
        {
            if (tutTimer > 10 && !shownBlockTut && score == 0)
            {
                blockTutAnim.SetTrigger("show");
                shownBlockTut = true;
            }
            if (tutTimer > 20 && !shownBubbleTut && score == 0)
            {
                bubbleTutAnim.SetTrigger("show");
                shownBubbleTut = true;
            }
            if (tutTimer > 40 && !shownGameOverTut)
            {
                gameOverAnim.SetTrigger("show");
                shownGameOverTut = true;
            }
        }

        // Exit when escape is pressed
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ExitGame();
        }
    }

    void OnApplicationQuit()
    {
        GlobalLogger.logger.Close();
    }

    /// <summary>
    /// Game Loop
    /// </summary>
    /// <returns></returns>
    IEnumerator Loop()
    {
        // Each state sets the next state's name before returning. The name must match an
        // IEnumerator method here, because StartCoroutine(string) looks it up by name.
        while (!exiting)
        {
            yield return StartCoroutine(state);
        }
    }

    /// <summary>
    /// First state, open level and fade in
    /// </summary>
    /// <returns></returns>
    IEnumerator Intro()
    {
        // Generate level
        if (bsg)
        {
            // The generator is optional. Without it, Play ends at once unless bubbles already
            // exist in the scene.
            bsg.GenerateLevel();
        }

        // Fade screen in
        UIEffects.FadeOut(fadeCG, 1.0f, this);
        yield return new WaitForSeconds(1.0f);

        // If this is the first level, show the intro text
        if (BlockShooterGenerator.levelNum == 1)
        {
            // Data collection starts only on the first level; it is ended once, in ExitGameCR.
            KinectData.instance.StartGame();

            introAnim.SetTrigger("appear");
            yield return new WaitForSeconds(2.0f);
        }

        // Show the level number
        levelUpText.text = "Level " + ((0 + BlockShooterGenerator.levelNum).ToString());
        levelUpAnim.SetTrigger("appear");

        // Move to play state
        state = "Play";

        GlobalLogger.logger.Log($"Starting level {BlockShooterGenerator.levelNum}");

        yield return null;
    }

    /// <summary>
    /// Active the game, rely on deadzone and level generator logic
    /// </summary>
    /// <returns></returns>
    IEnumerator Play()
    {
        // Wait for the level to end
        while ((FindObjectsOfType<BlockShooterBubble>().Length > 0) && !bsdz.gameOver)
        {
            yield return null;
        }

        // Go to the end state
        state = "End";

        if(bsdz.gameOver)
        {
            state = "Dead";
        }

        yield return null;
    }

    /// <summary>
    /// Player has completed this level
    /// Fade out and start the next level
    /// </summary>
    /// <returns></returns>
    IEnumerator End()
    {
        // Play a sound
        if(levelUpSfx)
        {
            SoundManager.instance.PlaySfx(levelUpSfx);
        }

        // Show the score increase
        levelUpText.text = "+ 500";
        // Each cleared level adds a flat 500 to the running score.
        score += 500;
        levelUpAnim.SetTrigger("appear");

        // Celebrate Bootle
        bootleAnim.SetTrigger("celebrate");

        // Wait
        yield return new WaitForSeconds(1.0f);

        // Fade out screen
        UIEffects.FadeIn(fadeCG, 1.0f, this);

        // Wait until faded
        yield return new WaitForSeconds(1.0f);

        // Increment level count
        BlockShooterGenerator.levelNum++;

        GlobalLogger.logger.Log($"Level Up! Next level: {BlockShooterGenerator.levelNum} Score: {score}");

        // Restart game
        SceneManager.LoadScene("BlockShooter");

        yield return null;
    }

    /// <summary>
    /// Game over
    /// </summary>
    /// <returns></returns>
    IEnumerator Dead()
    {
        GlobalLogger.logger.Log($"Game over, bubbles crossed the line. Score: {score}");

        // Stop music
        SoundManager.instance.StopMusic();

        // A score equal to the stored high score counts as a loss and is not saved.
        if (score <= hiScore)
        {
            if (failSfx)
            {
                SoundManager.instance.PlaySfx(failSfx);
            }

            gameOverText.text = "Game Over!\nFinal Score: " + score.ToString();
        }
        else
        {
            // Written under the same key that Start and Update read.
            PlayerPrefs.SetInt("BlockSHooter_hiscore+" + KinectData.instance.GetPlayerID(1).ToString(), score);

            if (winSfx)
            {
                SoundManager.instance.PlaySfx(winSfx);
            }

            gameOverText.text = "New High Score: " + score.ToString();

            GlobalLogger.logger.Log("Got a new hi score!");
        }

        outroAnim.SetTrigger("appear");
        yield return new WaitForSeconds(3.0f);

        // Goes through the exiting guard, so Escape during the outro does not start a second exit.
        ExitGame();

        yield return null;
    }

    /// <summary>
    /// Make Bootle flip
    /// </summary>
    public void TriggerAnim()
    {
        bootleAnim.SetTrigger("flip");

        SoundManager.instance.RandomiseSfx(bootleSfx);
    }

    private void ExitGame()
    {
        // exiting also ends Loop, so no further state starts once exiting begins.
        if(!exiting)
        {
            exiting = true;
            StartCoroutine(ExitGameCR());
        }
    }

    /// <summary>
    /// Ends tracking, covers the screen, then quits after 2 seconds.
    /// </summary>
    private IEnumerator ExitGameCR()
    {
        // Stop data collection
        KinectData.instance.EndGame();

        // Fade out
        UIEffects.FadeIn(fadeCG, 1.0f, this);

        // Wait
        yield return new WaitForSeconds(2.0f);

        // Quit the application
        Application.Quit();
    }
}
