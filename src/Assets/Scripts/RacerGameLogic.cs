/*
 * Runs a fixed-length race as a state machine. GameLoop starts the coroutine named by state and
 * waits for it, so each state must set state before it ends. Intro fades in and starts the car and
 * the Kinect game. Playing updates score, timer, camera and progress marker until the player
 * passes the finish line's y or health reaches 0. Outro or Death then shows text, fades out, ends
 * the Kinect game and loads RacerTitle, while Update refreshes the hearts every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RacerGameLogic : MonoBehaviour {

	public Transform finishLine;
	public RacerControl playerControl;
	public static bool multiplayer = false;
	private Transform player;

	private float timer;
	private float score;
	private float hiScore;

	public Text scoreText;
	public Text hiScoreText;
	public Text timerText;
	public Image healthBarImage;
	public Text completedText;
	public Text failedText;
    public Image trackProgress;
    public Image racerIcon;
    public Image[] heartImages;

    public CanvasGroup fadeCG;

    public AudioClip levelCompleteSfx;
    public AudioClip failSfx;

	/// <summary>
	/// Must match a coroutine method name, because GameLoop starts states by string.
	/// </summary>
	private string state = "Intro";

	// Use this for initialization
	void Start () {
		player = playerControl.transform;
		ShowText(completedText, false);
		ShowText(failedText, false);

		KinectData.instance.SetMultiplayer(false);

		StartCoroutine("GameLoop");
	}

	// Update is called once per frame
	void Update () {
			UpdateHealth();
	}

	IEnumerator GameLoop()
	{
		while(true)
		{
			// Waits for the whole state coroutine before reading state again.
			yield return StartCoroutine(state);
			yield return null;
		}
	}

	IEnumerator Intro()
	{
        UIEffects.FadeOut(fadeCG, 1, this);
        yield return new WaitForSeconds(1);
        playerControl.StartCar(true);
		state = "Playing";
		KinectData.instance.StartGame();
		yield return null;
	}

	IEnumerator Playing()
	{
		while (!PlayerFinished() && playerControl.Health > 0)
		{
			UpdateScore();
			UpdateTimer();
			UpdateCamera();
            UpdateTrackProgress();
			yield return null;
		}
		// Reaching the finish alive leads to Outro; losing all health leads to Death.
		if (playerControl.Health > 0)
		{
			state = "Outro";
		}
        else
        {
			state = "Death";
        }
		yield return null;
	}

	IEnumerator Death()
    {
        yield return new WaitForSeconds(1.0f);
        ShowText(failedText, true);
        if (failSfx)
        {
            SoundManager.instance.PlaySfx(failSfx);
        }
        yield return new WaitForSeconds(3);
        UIEffects.FadeIn(fadeCG, 1, this);
        yield return new WaitForSeconds(1);
        KinectData.instance.EndGame();

        SceneManager.LoadScene("RacerTitle");
        yield return null;
	}

	IEnumerator Outro()
	{
        ShowText(completedText, true);
        if (levelCompleteSfx)
        {
            SoundManager.instance.PlaySfx(levelCompleteSfx);
        }
        yield return new WaitForSeconds(3);
        UIEffects.FadeIn(fadeCG, 1, this);
        yield return new WaitForSeconds(1);
        KinectData.instance.EndGame();

        SceneManager.LoadScene("RacerTitle");
        yield return null;
	}

	void UpdateScore()
	{
		// The text is rewritten only when the coin count changes.
		if(score != playerControl.Coin)
		{
			score = playerControl.Coin;
			scoreText.text = "Score: " + Mathf.RoundToInt(score);
		}
	}

	void UpdateHealth()
	{
		// Four hearts, each needing 25 more health; 60 lights the first two. heartImages needs at
		// least four entries.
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

	void UpdateTimer()
	{
		timer += Time.deltaTime;
        if (timerText)
        {
            // For 125.7 s this shows 02:05.
            int mins = Mathf.FloorToInt(timer / 60);
            int secs = Mathf.FloorToInt(timer % 60);
            timerText.text = mins.ToString("00") + ":" + secs.ToString("00");
        }
	}

	bool PlayerFinished()
	{
		if(player.position.y > finishLine.position.y)
		{
			return true;
		}
		else return false;
	}

	void UpdateCamera()
	{
		Vector3 newCamPos = Camera.main.transform.position;
		// Keeps the camera 3 units ahead of the player in y, leaving x and z unchanged.
		newCamPos.y = player.position.y + 3;
		Camera.main.transform.position = newCamPos;
	}

    void UpdateTrackProgress()
    {
        float length = trackProgress.rectTransform.rect.height;
        float finishLineY = finishLine.position.y;
        // Progress assumes the track starts at y = 0: y 50 with the finish at 200 gives 0.25.
        float progress = Mathf.Clamp(player.position.y / finishLineY, 0, 1);


        // Maps progress 0..1 to −half..+half of the bar height, so 0.25 sits a quarter of the
        // length below centre.
        float barAmountP1 = (-0.5f + progress) * length;

        racerIcon.transform.localPosition = new Vector2(0, barAmountP1);
    }

	void ShowText(Text text, bool flag)
	{
		if(flag)
		{
			text.transform.localPosition = Vector2.zero;
		}
		else
		{
			// Text is hidden by moving it 3000 units left, not by disabling it.
			text.transform.localPosition = new Vector2(-3000, 0);
		}
	}
}
