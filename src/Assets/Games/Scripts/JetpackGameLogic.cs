using UnityEngine;
using System.Collections;

public class JetpackGameLogic : MonoBehaviour {
	public JetpackPlayerControls player;		// Reference to a player for score tracking
	public Transform hiScoreLine;		// Prefab for previous hi score indicator
	public AudioClip introMusic;		// Background intro
	public AudioClip loopMusic;		// Background loop
	public AudioClip exitSfx;		// End game sound
	public AudioClip restartSfx;		// Restart game sound
	public AudioClip summarySfx;		// Game over sound
	public AudioClip hiScoreSfx;		// New high score get sound

	private int hiScore;		// Used to store high score
	private bool exiting = false;		// Used to check if user has requested end
	private bool stop = false;		// Used to check if game is being restarted
	private string state = "StartGame";		// Used to control game state loop

	void Start () {
		// Falls back to the object tagged "Player" when no player is assigned in the inspector.
		if (!player) {
			player = GameObject.FindGameObjectWithTag ("Player").GetComponent<JetpackPlayerControls> ();
		}

		if (SoundManager.instance && loopMusic) {
			SoundManager.instance.SetMusic (introMusic, loopMusic);
		}

		// Retrieves recorded hi score and places indicator line on track
		hiScore = PlayerPrefs.GetInt ("JetpackHiscore_" + KinectData.instance.GetPlayerID(1).ToString());
		if (hiScore > 0) {
			JetpackUIManager.instance.SetHiScoreText (hiScore);
			// Puts the line at 9 * hiScore + 8, the x of the nth obstacle under the corridor
			// defaults. For example, a hi score of 5 gives x 53.
			hiScoreLine.position = new Vector2 ((hiScore * 3 * 3) + 18 - 10, 0f);
		} else {
			Destroy (hiScoreLine.gameObject);
		}
		GlobalLogger.logger.Log(string.Format ("Start 1P game. Hi score: {0}", hiScore));

		StartCoroutine ("GameLoop");
	}

	/**
	 * Checks if user has requested to end
	 */
	void Update () {
		// The exiting flag keeps repeated Escape presses from starting several Exit coroutines.
		if (Input.GetKeyDown (KeyCode.Escape) && !exiting) {
			exiting = true;
			StartCoroutine ("Exit");
		}
	}

	/**
	 * Closes opened log files on exit
	 */
	void OnApplicationQuit () {
		GlobalLogger.logger.Close();
	}

	/**
	 * Infinite loop that drives game state
	 */
	IEnumerator GameLoop () {
		while (!stop) {
			// state must name one of this class's coroutines. Each state sets the next one before
			// it finishes, and stop ends the loop after the current state returns.
			yield return StartCoroutine(state);
		}
	}

	/**
	 * Transition to play game
	 */
	IEnumerator StartGame () {
		state = "PlayGame";
		yield return null;
	}

	/**
	 * Wait till player is dead and update game score text
	 */
	IEnumerator PlayGame () {
		KinectData.instance.StartGame ();
		while (!player.Dead) {
			JetpackUIManager.instance.SetDistanceText (player.Score);
			yield return null;
		}
		KinectData.instance.EndGame ();

		// Transition to game over
		state = "GameOver";
		yield return null;
	}

	/**
	 * Display final score and provide try again option
	 */
	IEnumerator GameOver () {
		// trigger starts true, so a hand already raised when the panel appears does not count. The
		// hand must drop once and then rise again.
		bool trigger = true;		// Flag to check if user has went back to neutral after first restart request
		SoundManager.instance.StopMusic ();
		yield return new WaitForSeconds (2f);

		GlobalLogger.logger.Log (string.Format ("Game over! Score: {0}", player.Score));
		// The new hi score is saved before the summary is shown.
		if (player.Score > hiScore) {
			hiScore = player.Score;
			PlayerPrefs.SetInt ("JetpackHiscore_" + KinectData.instance.GetPlayerID(1).ToString(), hiScore);
			SoundManager.instance.PlaySfx (hiScoreSfx);
			GlobalLogger.logger.Log ("New hi score!");
		}
		SoundManager.instance.PlaySfx (summarySfx);
		JetpackUIManager.instance.ShowSummary (player.Score);

		yield return new WaitForSeconds (4f);		// Allow some time for viewing final score
		JetpackUIManager.instance.ShowTryAgainPanel ();
		// Exit is the default, so letting the timer run out quits.
		state = "Exit";
		float timer = 0f;

		// Give user 5 seconds wait period to choose to exit or restart
		while (timer < 5f) {
			// The fill runs from 1 down to 0 over 5 seconds; at 2.5 s it is 0.5.
			JetpackUIManager.instance.SetTryAgainTimer (1f - (timer / 5f));
			if (KinectData.instance.HandRaised(1)) {
				if (!trigger) {		// Ensures user has gone back to neutral before issuing another command
					GlobalLogger.logger.Log ("Player has chosen to try again!");
					state = "RestartCR";		// Transition to restart game
					break;
				}
			} else {
				trigger = false;
			}
			yield return null;
			timer += Time.deltaTime;
		}

		yield return null;
	}
		
	/**
	 * Start restart coroutine
	 */
	void Restart () {
		StartCoroutine ("RestartCR");
	}

	/**
	 * Reloads the current scene and places hiScoreLine accordingly
	 */
	IEnumerator RestartCR () {
		// Setting stop here ends GameLoop, which started this coroutine through state, before it
		// can run another state.
		stop = true;		// Stops the game loop

		// Fade effect
		SoundManager.instance.PlaySfx (restartSfx);
		JetpackUIManager.instance.FadeOut ();
		yield return new WaitForSeconds (2f);

		UnityEngine.SceneManagement.SceneManager.LoadScene (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name);		// Reload scene
	}

	/**
	 * Exit coroutine
	 */
	IEnumerator Exit () {
		stop = true;

		// Exit all applications
		SoundManager.instance.PlaySfx (exitSfx);
		JetpackUIManager.instance.FadeOut ();
		yield return new WaitForSeconds (2f);
		Application.Quit ();
	}
}
