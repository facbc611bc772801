/*
 * Runs a staged rocket-jumping game. Start loads strings and the best height from StringResources,
 * starts the music, the focus-keeping loop and GameLoop, and shows the press-Enter prompt. Update
 * drives a small input state machine: Enter starts DoCountdown, which switches to Go and resumes
 * camera following. In Go, holding Space powers the rocket, and X either moves to the next of
 * three stages through LoadNextStage or finishes through DoDone. Separately, GameLoop runs the
 * coroutine named after State, and Playing updates score and collisions every frame until the
 * player drops ten units below the camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BBBInterface;

using System.IO;
using System.Xml.Serialization;

using System;
using System.Runtime.InteropServices;

public class JumperGameLogic : MonoBehaviour
{

	/// <summary>
	/// Defaults to Intro, the first member. GameLoop starts the coroutine whose method name equals
	/// ToString of this value, so renaming a member or its method breaks that lookup.
	/// </summary>
	private State state;
	private Transform player;

	//ui
	private int score;
	/// <summary>
	/// Loaded from StringResources.BestHeight in Start; a run's score is saved only when it beats
	/// this value.
	/// </summary>
	private int hiScore;
	private Text scoreText;
	public Text hiScoreText;
	public Text summaryText;
	public JumperCamera followCamera;
	public CanvasGroup fadeCG;

	private GameObject[] baddies;
	public Transform baddiePtcls;
	public AudioClip baddieSfx;

	public AudioClip[] introMusic;
	public AudioClip[] loopMusic;
	public int[]	   musicHeights;
	public GameObject  handTutorial;
	public GameObject  handRestTutorial;
	public Text        handRestText;
	public Text        handText;
	public UnityEngine.UI.RawImage handTutorialImage;

	//transition
	public GameObject LightGroup;
	public UnityEngine.UI.Image Light;
	public Sprite[] LightOnSprites;
	public Sprite LightOffSprite;
	public GameObject LevelPlatform;

	//sfx
	public AudioClip loseSfx;
	public AudioClip winSfx;
	public AudioClip exitSfx;
	public AudioClip restartSfx;
	public AudioSource rocketSfx;

	/// <summary>
	/// Set by ExitGame and Outro; it ends GameLoop and keeps ExitGame from starting a second exit.
	/// </summary>
	private bool exiting = false;

	//new
	private GameState _gameState;
	/// <summary>
	/// True while the rocket is powered, so Update calls RocketPowerOn/Off and starts or stops the
	/// sound only on the frame Space changes, not every frame.
	/// </summary>
	private bool _going = false;

	private StringResources _resources;
	/// <summary>
	/// Index into HandTutorialInstruction and HandTutorialImage; it runs from 0 to 2.
	/// </summary>
	private int _stage = 0;

	private enum GameState
	{
		PressEnter,
		Countdown,
		Go,
		Done
	}

	private enum State {
		Intro,
		Playing,
		Outro
	}

	void Start()
	{
		//find references
		player = GameObject.Find("Player").transform;
		scoreText = GameObject.Find("ScoreText").GetComponent<Text>();

		summaryText.enabled = false;

		//fade in UI
		UIEffects.FadeOut(fadeCG, 1.0f, this);

		//start music
		if (loopMusic[0])
		{
			SoundManager.instance.SetMusic(introMusic[0], loopMusic[0]);
			StartCoroutine("PlayList");
		}

		//load resources
		this._resources = StringResources.LoadResources();

		//load hi stuff
		hiScore = this._resources.BestHeight;
		hiScoreText.text = this._resources.Resources[8] + hiScore.ToString();
		GlobalLogger.logger.Log(String.Format("Start 1P game. Hi score: {0}", hiScore));

		//start game
		StartCoroutine("GameLoop");

		this.handText.text = this._resources.HandTutorialInstruction[_stage];
		this.summaryText.text = this._resources.Resources[0];
		this.summaryText.enabled = true;
		this.handRestText.text = this._resources.Resources[1];
		
		this.LoadTutorialImage();

		StartCoroutine(KeepFocus());
	}

	void Update(){
		// GetKey is true on every frame the key is held; the guard in ExitGame makes that start
		// the exit once.
		if (Input.GetKey(KeyCode.Escape))
		{
			ExitGame();
		}

		switch(this._gameState)
		{
			case GameState.PressEnter:
				// The state leaves PressEnter on the first frame Enter is held, so DoCountdown
				// starts only once.
				if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter))
				{
					GlobalLogger.logger.Log("Player pressed enter");
					this._gameState = GameState.Countdown;
					StartCoroutine(DoCountdown());
				}
			break;

			case GameState.Countdown:
			break;

			case GameState.Go:
				if(Input.GetKey(KeyCode.Space) == true && this._going == false)
				{
					this._going = true;
					player.GetComponent<JumperControl>().RocketPowerOn();
					this.rocketSfx.Play();
				}
				else if(Input.GetKey(KeyCode.Space) == false && this._going == true)
				{
					this._going = false;
					player.GetComponent<JumperControl>().RocketPowerOff();
					this.rocketSfx.Stop();
				}

				if(Input.GetKey(KeyCode.X))
				{
					if(this._stage < 2)
					{
						// The stage counter is incremented inside this log argument, before
						// LoadNextStage reads it. With _stage at 0 or 1, X moves to stage 1 or 2;
						// at 2 it ends the game. Any change here must keep the increment ahead of
						// LoadNextStage.
						GlobalLogger.logger.Log("Received x press, going to stage " + (this._stage += 1));
						this.LoadNextStage();
						this._gameState = GameState.PressEnter;
					}
					else
					{
						GlobalLogger.logger.Log("Received x press, stopping game");
						this._gameState = GameState.Done;
						StartCoroutine(DoDone());
					}
				}
			break;
			case GameState.Done:
				break;
		}
	}

	void OnApplicationQuit()
	{
		GlobalLogger.logger.Close();
	}

	/// <summary>
	/// Prepares the next stage while the player falls. It cuts the rocket, swaps back to the
	/// resting hand tutorial with the new stage's text and image, shows the prompt and first light,
	/// and drops a LevelPlatform 5.3 units below the camera.
	/// </summary>
	void LoadNextStage()
	{
		player.GetComponent<JumperControl>().RocketPowerOff();
		this.rocketSfx.Stop();

		this.handRestTutorial.SetActive(true);
		this.handTutorial.SetActive(false);
		this.handText.text = this._resources.HandTutorialInstruction[_stage];

		this.LoadTutorialImage();

		this.summaryText.text = this._resources.Resources[0];
		this.summaryText.enabled = true;

		this.Light.sprite = LightOnSprites[0];
		this.LightGroup.SetActive(true);
		
		Vector2 platformPos = Camera.main.transform.position;
		platformPos.y -= 5.3f;

		// Example: with the camera at y = 100, the platform goes to 94.7, and following stops once
		// the camera sinks to 98.2 or lower.
		StartCoroutine(StopTrackingWhen(platformPos.y + 3.5f));

		Instantiate(this.LevelPlatform, platformPos, Quaternion.identity);
	}

	IEnumerator StopTrackingWhen(float y)
	{
		while(Camera.main.transform.position.y > y)
		{
			yield return null;
		}

		this.followCamera.StopFollowing();
	}

	void LoadTutorialImage()
	{
		// If the file is absent, the previous texture stays. LoadImage replaces the 2x2
		// placeholder with the image's real size.
		string filePath = Application.dataPath + "/TutorialImages/" + this._resources.HandTutorialImage[_stage];
		if(File.Exists(filePath))
		{
			byte[] fileData = File.ReadAllBytes(filePath);
			Texture2D tex = new Texture2D(2, 2);
			tex.LoadImage(fileData);
			this.handTutorialImage.texture = tex;
		}
	}

	/// <summary>
	/// Polls once a second for a window with this class and title, then asks for foreground focus
	/// every second for as long as this object lives. It uses the Windows user32 imports below.
	/// </summary>
	IEnumerator KeepFocus()
	{
		bool windowFound = false;
		IntPtr windowHandle = IntPtr.Zero;

		while(!windowFound)
		{
			windowHandle = FindWindow("UnityWndClass", "Myo Jumper");

			if(windowHandle != IntPtr.Zero)
			{
				windowFound = true;
			}

			yield return new WaitForSeconds(1.0f);
		}

		//try to keep focus on the window
		while(true)
		{
			SetForegroundWindow(windowHandle);

			yield return new WaitForSeconds(1.0f);
		}
	}

	/// <summary>
	/// Shows Resources[2] and [3] with lights 0 and 1, one second apart, then Resources[4] with
	/// light 2 at go. Resources therefore needs at least five entries, and LightOnSprites at least
	/// three.
	/// </summary>
	IEnumerator DoCountdown()
	{
		int count = 2;
		int index = 2;
		int lightIndex = 0;

		this.summaryText.enabled = false;
		this.summaryText.text = String.Empty;

		yield return new WaitForSeconds(1.0f);

		this.summaryText.enabled = true;

		while(count > 0)
		{
			this.Light.sprite = LightOnSprites[lightIndex];
			lightIndex++;
			
			this.summaryText.text = this._resources.Resources[index++];
			count--;
			
			yield return new WaitForSeconds(1f);
		}
		
		// Set before the rest of this method runs, so Space and X are read from this frame on.
		this._gameState = GameState.Go;

		//start following again, meaning the camera will ascend upwards up the stage
		followCamera.StartFollowing();

		this.summaryText.text = this._resources.Resources[index];
		this.Light.sprite = LightOnSprites[lightIndex];

		GlobalLogger.logger.Log("GO");

		//set up the fist tutorial
		this.handRestTutorial.SetActive(false);
		this.handTutorial.SetActive(true);

		yield return new WaitForSeconds(1.0f);

		this.summaryText.enabled = false;
		this.summaryText.text = String.Empty;

		//turn of the lights
		this.LightGroup.SetActive(false);
	}

	/// <summary>
	/// Ends the final stage: it stops the camera, rocket and music, plays the win sound, kills the
	/// player, shows the score between Resources[5] and [6], saves a new best height, and quits
	/// after about 5.5 seconds.
	/// </summary>
	IEnumerator DoDone()
	{
		//stop tracking the player when he hits the last stage
		this.followCamera.StopFollowing();

		//stop the rocket sfx and power
		player.GetComponent<JumperControl>().RocketPowerOff();
		this.rocketSfx.Stop();

		//turn off the upper tutorial arm
		this.handTutorial.SetActive(false);

		//stop music
		SoundManager.instance.StopMusic();
		SoundManager.instance.PlaySfx(this.winSfx);

		//kill the player
		player.GetComponent<JumperControl>().Kill();

		yield return new WaitForSeconds(0.5f);
		
		summaryText.text = String.Format("{0}{1}{2}", this._resources.Resources[5], score.ToString("F0"), this._resources.Resources[6]);
		summaryText.enabled = true;

		GlobalLogger.logger.Log(summaryText.text);

		//save hi score if we have one
		if (score > hiScore)
		{
			this._resources.BestHeight = score;
			this._resources.SaveSettings();
			GlobalLogger.logger.Log(string.Format("Game over. New hi score: {0}", score));
		}

		yield return new WaitForSeconds(5f);

		StartCoroutine(ExitGameCR());
	}

	/// <summary>
	/// Starts at 1 because Start already set track 0. Each later track begins once the player's y
	/// reaches musicHeights[i], for example 50, so musicHeights needs at least as many entries as
	/// loopMusic.
	/// </summary>
	IEnumerator PlayList()
	{
		int i = 1;
		while(i < this.loopMusic.Length)
		{
			//check player height
			while (player.position.y < this.musicHeights[i])
			{
				yield return null;
			}

			SoundManager.instance.SetMusic(this.introMusic[i], this.loopMusic[i]);
			++i;
		}
	}

	/// <summary>
	/// Runs the coroutine for the current state, waits for it to finish, and repeats until exiting
	/// is set.
	/// </summary>
	IEnumerator GameLoop()
	{

		while (!exiting)
		{
			yield return StartCoroutine(state.ToString());
			yield return null;
		}
		yield return null;
	}
	
	/// <summary>
	/// Moves straight on to Playing for the next GameLoop pass.
	/// </summary>
	IEnumerator Intro()
	{
		state = State.Playing;
		yield return null;
	}

	IEnumerator Playing()
	{
		// Ends once the player falls more than 10 units below the camera; GameLoop then starts the
		// coroutine for the current state again.
		while (player.position.y > Camera.main.transform.position.y - 10)
		{
			CheckCollision();
			UpdateScore();
			yield return null;
		}
		
		yield return null;
	}

	/// <summary>
	/// Shows a final summary with a win or lose sound, saves a new best height, and exits after two
	/// seconds.
	/// </summary>
	IEnumerator Outro()
	{
		exiting = true;

		//stop sfx and music
		SoundManager.instance.StopMusic();

		//check high score
		if (score > hiScore)
		{
			summaryText.text = "You reached new heights!\nFinal Score: " + Mathf.RoundToInt(score);

			this._resources.BestHeight = score;
			this._resources.SaveSettings();
			if (winSfx) SoundManager.instance.PlaySfx(winSfx);

			GlobalLogger.logger.Log(string.Format("Game over. New hi score: {0}", score));
		}
		else
		{
			if (loseSfx) SoundManager.instance.PlaySfx(loseSfx);

			summaryText.text = "You made it all the way up here!\nFinal Score: " + Mathf.RoundToInt(score);
			GlobalLogger.logger.Log(string.Format("Game over. Score: {0}", score));
		}
		//summarize		
		summaryText.enabled = true;

		yield return new WaitForSeconds(2f);

		summaryText.enabled = false;
		//quit the game
		StartCoroutine(ExitGameCR());
	}

	void UpdateScore()
	{
		// The score only rises. It becomes the rounded height when the player is above it, so y =
		// 12.6 sets 13; falling leaves it unchanged.
		if (player.position.y > score)
		{
			score = Mathf.RoundToInt(player.position.y);
			scoreText.text = this._resources.Resources[7] + score.ToString();
		}
	}

	/// <summary>
	/// Any baddie within 1 unit of the player is destroyed with sound and particles; this only
	/// removes it. Music is stopped on every frame the controller reports the player dead.
	/// </summary>
	void CheckCollision()
	{
		JumperControl controller = player.GetComponent<JumperControl>();
		//baddies
		baddies = GameObject.FindGameObjectsWithTag("Baddie");

		foreach (GameObject baddie in baddies)
		{
            float dis = (baddie.transform.position - player.position).magnitude;
            if (dis < 1)
			{
				//baddie sfx and ptcls
				if (baddieSfx) SoundManager.instance.PlaySfx(baddieSfx);
				if (baddiePtcls) Instantiate(this.baddiePtcls, baddie.transform.position, Quaternion.identity);

				Destroy(baddie);
			}
		}
		if (controller.Dead)
		{
			//stop sfx and music
			SoundManager.instance.StopMusic();
		}
		
	}

	void ExitGame()
	{
		if (!exiting)
		{
			exiting = true;
			StartCoroutine(ExitGameCR());
		}
	}

	/// <summary>
	/// Plays the exit sound, fades the canvas over 1 second, and quits after 2; Application.Quit
	/// has no effect in the editor.
	/// </summary>
	IEnumerator ExitGameCR()
	{
		SoundManager.instance.PlaySfx(exitSfx);

		UIEffects.FadeIn(fadeCG, 1f, this);
		yield return new WaitForSeconds(2f);

		Application.Quit();
	}

	/// <summary>
	/// Uses the same fade as ExitGameCR, but reloads the active scene by name.
	/// </summary>
	IEnumerator RestartCR()
	{
		SoundManager.instance.PlaySfx(restartSfx);

		UIEffects.FadeIn(fadeCG, 1f, this);
		yield return new WaitForSeconds(2f);
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Windows-only imports used by KeepFocus.
	/// </summary>
	[DllImport("user32.dll", SetLastError = true)]
	static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

	[DllImport("user32.dll")]
	static extern bool SetForegroundWindow(IntPtr hWnd);
}
