/*
 * Runs a two-player race as a chain of state coroutines chosen by name. `GameLoop` keeps starting
 * the coroutine named by `state`: `Intro` counts down and starts the cars, then `Playing` runs the
 * per-frame catch-up, cameras and progress icons until someone crosses the finish line or a health
 * reaches 0. It then moves to `Outro`, which shows the winner and quits, or to `Death`, which
 * loads the title scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class Racer2PlayerLogic : MonoBehaviour {

	public static bool multiplayer = false;

	public Transform finishLine;

	public RacerControl[] playerControl;
	public Transform[] cameras;

	/// <summary>
	/// Cached from `playerControl` in `Start`; index i matches `cameras`, `racerIcon` and
	/// `playerWinsText`.
	/// </summary>
	Transform[] player;
	public Text scoreText;
	public Text[] playerWinsText;
	public Text countdownText;
	public Image trackProgress;
	public Image[] racerIcon;
	public CanvasGroup fadeCG;

	int winner;
	float score;

	public AudioClip introMusic;
	public AudioClip loopMusic;
	public AudioClip countdownSfx1;
	public AudioClip countdownSfx2;

	/// <summary>
	/// Passed to `StartCoroutine` as a string, so it must exactly match a coroutine method's name.
	/// </summary>
	string state = "Intro";
	bool exiting = false;

	void Start () 
	{
		KinectData.instance.StartGame ();
		KinectData.instance.SetMultiplayer ( true );

		player = new Transform[2];
		player[0] = playerControl[0].transform;
		player[1] = playerControl[1].transform;

		ShowText(playerWinsText[0], false);
		ShowText(playerWinsText[1], false);
		ShowText(countdownText, false);

		if (loopMusic) {
			SoundManager.instance.SetMusic (introMusic, loopMusic);
		}

		GlobalLogger.logger.Log("Starting 2P game");
		StartCoroutine("GameLoop");
	}//End Start

	void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			ExitGame ();
		}
	}//End Update

	void OnApplicationQuit()
	{
		GlobalLogger.logger.Close();
	}//End OnApplicationQuit

	/// <summary>
	/// Runs the current state to completion, then re-reads `state` on the next frame. A state that
	/// does not change `state` runs again.
	/// </summary>
	IEnumerator GameLoop() 
	{
		while (true) {
			yield return StartCoroutine( state );
			yield return null;
		}
	}//End GameLoop

	IEnumerator Intro()
	{
		UIEffects.FadeOut(fadeCG, 1f, this);
		yield return new WaitForSeconds(1f);

		countdownText.text = "3";
		ShowText(countdownText, true);
		SoundManager.instance.PlaySfx (countdownSfx1);

		yield return new WaitForSeconds(1f);

		countdownText.text = "2";
		SoundManager.instance.PlaySfx(countdownSfx1);

		yield return new WaitForSeconds(1f);

		countdownText.text = "1";
		SoundManager.instance.PlaySfx(countdownSfx1);

		yield return new WaitForSeconds(1f);

		countdownText.text = "GO!";
		SoundManager.instance.PlaySfx(countdownSfx2);

		playerControl[0].StartCar(true);
		playerControl[1].StartCar(true);

		state = "Playing";

		yield return null;
	}//End Intro

	IEnumerator Playing()
	{
		// Hides the "GO!" text one second into the race.
		float timer = 1f;

		while( !PlayerFinished() && playerControl[0].Health > 0 && playerControl[1].Health > 0)
		{
			if( timer > 0f )
			{
				timer -= Time.deltaTime;
				if( timer < 0f )
				{
					ShowText( countdownText, false );
				}
			}

			UpdateHealth();

			UpdatePlayerSpeeds ();

			UpdateCamera();

			UpdateTrackProgress(0);
			UpdateTrackProgress(1);

			yield return null;
		}//End while

		// Larger y is further along. A tie gives the win to player 0.
		if (playerControl [0].Health > 0 && playerControl [1].Health > 0) {
			if (player [0].position.y < player [1].position.y) {
				winner = 1;
			} else {
				winner = 0;
			}
			state = "Outro";
		} else {
			state = "Death";
		}

		yield return null;
	}//End Playing

	IEnumerator Death(){
		ShowText(countdownText, true);
		yield return new WaitForSeconds(3);
		UIEffects.FadeIn(fadeCG, 1f, this);
		yield return new WaitForSeconds(1f);
		SceneManager.LoadScene ("RacerTitle");

		yield return null;
	}//End Death

	IEnumerator Outro()
	{
		KinectData.instance.EndGame();
		GlobalLogger.logger.Log(string.Format("Game over. Player {0} wins!", winner + 1));

		ShowText(playerWinsText[winner], true);

		yield return new WaitForSeconds(3f);
		UIEffects.FadeIn(fadeCG, 1f, this);
		yield return new WaitForSeconds(2f);
		Application.Quit();

		yield return null;
	}//End Outro

	void UpdateHealth()
	{
		
	}//End UpdateHealth

	/// <summary>
	/// Catch-up boost: distance = y0 - y1 and speedUp = clamp(distance / 10, -0.7, 0.7), given to
	/// whoever trails. For example, y0 = 20 and y1 = 25 give -5, so player 0 gets 0.5 and is ranked
	/// 2. Equal positions change nothing.
	/// </summary>
	void UpdatePlayerSpeeds()
	{
		float distance = (player [0].position.y - player [1].position.y); 
		float speedUp = Mathf.Clamp (distance / 10, -.7f, .7f);

		if (distance < 0) {
			playerControl[0].additionalSpeed = -speedUp;
			playerControl[1].additionalSpeed = 0;
			playerControl [0].position = 2;
			playerControl [1].position = 1;
		}

		if (distance > 0) {
			playerControl[1].additionalSpeed = speedUp;
			playerControl[0].additionalSpeed = 0;
			playerControl [0].position = 1;
			playerControl [1].position = 2;
		}
	}//End UpdatePlayerSpeeds

	bool PlayerFinished()
	{
		if(player[0].position.y > finishLine.position.y || player[1].position.y > finishLine.position.y){
			return true;
		}
		return false;
	}//End PlayerFinished

	void UpdateCamera()
	{
		// Each camera sits 3 units ahead of its player in y; `cameras` must not be longer than the
		// two players.
		for (int i = 0; i < cameras.Length; i++) {
			Vector3 pos = cameras [i].position;
			pos.y = player [i].position.y + 3;
			cameras [i].position = pos;
		}

	}//End UpdateCamera

	/// <summary>
	/// Progress is y divided by the finish line's y, clamped to 0–1, and mapped from -half to +half
	/// of the bar height. For example, with a bar of 400 and progress 0.25 the icon sits at -100.
	/// </summary>
	void UpdateTrackProgress(int playerIndex)
	{
		float barHeight = trackProgress.rectTransform.rect.height;
		float totalTrackDistance = finishLine.position.y;
		float playerProgress = Mathf.Clamp( player[playerIndex].position.y / totalTrackDistance, 0f, 1f );

		float playerIconOffset = (-0.5f + playerProgress) * barHeight;
		racerIcon[playerIndex].transform.localPosition = new Vector2( 0f, playerIconOffset );
	}//End UpdateTrackProgress

	/// <summary>
	/// Hides text by moving it to x = -3000 rather than disabling it.
	/// </summary>
	void ShowText( Text text, bool flag )
	{
		if( flag )
		{
			text.transform.localPosition = Vector2.zero;
		}
		else
		{
			text.transform.localPosition = new Vector2(-3000, 0);
		}
	}//End ShowText

	void ExitGame()
	{
		// The guard stops repeated Esc presses from starting the exit sequence more than once.
		if( !exiting )
		{
			exiting = true;
			StartCoroutine( ExitGameCR() );
		}
	}//End ExitGame

	IEnumerator ExitGameCR()
	{
		KinectData.instance.EndGame ();
		UIEffects.FadeIn(fadeCG, 1f, this);
		yield return new WaitForSeconds(2f);
		Application.Quit();
	}//End ExitGameCR
}//End Racer2PlayerLogic
