/*
 * Endless single-player mode, using the same string-named state loop as the fixed race, but the
 * loop stops once exiting is set. The high score is stored in PlayerPrefs under a key built from
 * Kinect player 1's ID. Playing runs until health reaches 0, easing the shown score upward and
 * keeping the camera and track pieces on the player. Death compares and saves the score, then
 * calls ExitGame. Escape also calls ExitGame, whose guard lets only one exit run; that exit ends
 * the Kinect game, fades and quits.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RacerInfiniteGameLogic : MonoBehaviour {

	public Transform[] trackPieces;
	public RacerControl playerControl;
	public static bool multiplayer = false;
	private Transform player;

	private float score;
	private float hiScore;

	private float currentScore;

	public Text scoreText;
	public Text hiScoreText;
	public Image healthBarImage;
	public Text completedText;
	public Text failedText;
    public Image[] heartImages;

	public Animator introPanel;

    public CanvasGroup fadeCG;

    public AudioClip levelCompleteSfx;
    public AudioClip cheeringSfx;
    public AudioClip failSfx;
    public AudioClip introMusic;
    public AudioClip loopMusic;
    public AudioClip silence;

    public Transform hiscoreParticles;

    private bool exiting = false;

	private string state = "Intro";

	// Use this for initialization
	void Start () {
		player = playerControl.transform;
		ShowText(completedText, false);
		ShowText(failedText, false);

		KinectData.instance.SetMultiplayer(false);

		// With no saved value GetFloat gives 0, so a new player starts at 0.
		hiScore = PlayerPrefs.GetFloat("RacerHiScore_" +KinectData.instance.GetPlayerID(1).ToString());
		hiScoreText.text = "Hi-Score: " + Mathf.RoundToInt(hiScore);

        // Music changes only when a loop clip is set; introMusic is passed as it is.
        if (loopMusic)
        {
            SoundManager.instance.SetMusic(introMusic, loopMusic);
        }

        GlobalLogger.logger.Log("Start 1P game. Hi score: " + hiScore);
        StartCoroutine("GameLoop");
	}

	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ExitGame();
        }
        UpdateHealth();
	}

    void OnApplicationQuit()
    {
        GlobalLogger.logger.Close();
    }


	IEnumerator GameLoop()
	{
		// exiting is checked only between states, so a running Playing coroutine finishes its own
		// loop first.
		while(!exiting)
		{
			yield return StartCoroutine(state);
			yield return null;
		}
	}

	IEnumerator Intro()
	{
        UIEffects.FadeOut(fadeCG, 1, this);
        yield return new WaitForSeconds(1);
		introPanel.SetTrigger("appear");
        yield return new WaitForSeconds(3);
		KinectData.instance.StartGame();
		playerControl.StartCar(true);

		state = "Playing";
		yield return null;
	}

	IEnumerator Playing()
	{
		while (playerControl.Health > 0)
		{
			UpdateScore();
			UpdateCamera();
			UpdateTrackPieces();
			yield return null;
		}
			state = "Death";

		yield return null;
	}

	IEnumerator Death()
	{
        SoundManager.instance.StopMusic();
        yield return new WaitForSeconds(0.5f);

        // A tie does not count as a new high score.
        if (score > hiScore)
        {
            failedText.text = "New High Score\n" + score + "!";
            hiScore = score;
            // Writes under the same key Start reads.
            PlayerPrefs.SetFloat("RacerHiScore_" + KinectData.instance.GetPlayerID(1), hiScore);

            if (levelCompleteSfx)
            {
                SoundManager.instance.PlaySfx(levelCompleteSfx);
            }

            if (cheeringSfx)
            {
                SoundManager.instance.PlaySfx(cheeringSfx);
            }
            // Particles spawn 3 units along z from the camera.
            Instantiate(hiscoreParticles, Camera.main.transform.position + new Vector3(0,0,3), Quaternion.identity);

            GlobalLogger.logger.Log("Game over. New hi score: " + score);
        }
        else
        {
            failedText.text = "Final Score\n" + score + "!";
            if (levelCompleteSfx)
            {
                SoundManager.instance.PlaySfx(levelCompleteSfx);
            }

            GlobalLogger.logger.Log("Game over. Score: " + score);
        }

        ShowText(failedText, true);
        yield return new WaitForSeconds(3);
        ExitGame();
        yield return null;
	}

	void UpdateScore()
	{
		// The shown score climbs toward score by at most 100 per second and drops at once if score
		// is lower. One coin makes score 100, shown over about 1 s; score is refreshed after the
		// step, so the display lags a frame.
		currentScore += Mathf.Min((score - currentScore), Time.deltaTime*100);
			score = playerControl.Coin*100;
			scoreText.text = "Score: " + Mathf.RoundToInt(currentScore);
    }

    void UpdateHealth()
    {
        for (int i = 0; i < 4; i++)
        {
            if (playerControl.Health >= 25 * (i + 1))
            {
                heartImages[i].enabled = true;
            }
            else
            {
                heartImages[i].enabled = false;
            }
        }
    }

    void UpdateCamera()
	{
		Vector3 newCamPos = Camera.main.transform.position;
		newCamPos.y = player.position.y + 3;
		Camera.main.transform.position = newCamPos;
	}


	void ShowText(Text text, bool flag)
	{
		if(flag)
		{
			text.transform.localPosition = Vector2.zero;
		}
		else
		{
			text.transform.localPosition = new Vector2(-3000, 0);
		}
	}
	
	void UpdateTrackPieces()
	{
		// Each piece keeps its x and follows the camera's y, so the road never runs out.
		foreach(Transform t in trackPieces)
		{
			Vector2 newPos = t.position;
			newPos.y = Camera.main.transform.position.y;
            t.position = newPos;
		}
	}

    void ExitGame()
    {
        // A second Escape or the Death path does nothing once an exit has begun.
        if (!exiting)
        {
            exiting = true;
            StartCoroutine(ExitGameCR());
        }
    }

    IEnumerator ExitGameCR()
    {
        KinectData.instance.EndGame();
        UIEffects.FadeIn(fadeCG, 1, this);
        // Waits past the 1 s fade before quitting; Application.Quit has no effect in the editor.
        yield return new WaitForSeconds(2);
        Application.Quit();
    }

}
