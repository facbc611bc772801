/*
 * Runs the session. On start it loads this player's collected stars from PlayerPrefs, shows the
 * star counter, and starts music and tracking. Stars report pickups through CollectStar. On Escape
 * or an ExitGame request, it ends tracking, saves progress, fades out and quits after 2 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class FlapperGameLogic : MonoBehaviour 
{
	public Animator fadeAnim;
	public Animator flashAnim;
	int starCount = 0;
	public Text starCountText;
	public AudioClip starCollectSfx;
	public AudioClip introMusic;
	public AudioClip loopMusic;
	public AudioClip exitSfx;

	bool exiting = false;

	public FlapperStar[] stars;
	bool[] starCollected;
	public int totalStarCount = 10;

	// Use this for initialization
	void Start () 
	{
		// starCollected must exist before LoadData, whose loop uses its length; stars and
		// starCollected share indexes.
		starCollected = new bool[stars.Length];
		LoadData();
		starCountText.text = starCount.ToString() + " out of " + totalStarCount.ToString();

		GlobalLogger.logger.Log(string.Format("Bird Adventure started. Collected {0} of {1} stars.", starCount, totalStarCount));

		if(loopMusic)
		{
			SoundManager.instance.SetMusic(introMusic,loopMusic);
		}

		KinectData.instance.StartGame();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			ExitGame();
		}
	}

	void OnApplicationQuit()
	{
		GlobalLogger.logger.Close();
	}


	public void CollectStar(bool got)
	{
		flashAnim.SetTrigger("flash");

		if(starCollectSfx)
		{
			SoundManager.instance.PlaySfx(starCollectSfx);
		}

		// A star collected in an earlier session passes true, so it flashes but does not raise the
		// count.
		if(!got)
		{
			starCount++;
		}

		starCountText.text = starCount.ToString() + " out of " + totalStarCount.ToString();
	}


	public void ExitGame()
	{
		// exiting makes the exit sequence run once even when several callers request it.
		if(!exiting)
		{
			KinectData.instance.EndGame();
			exiting = true;
			SaveData();

			StartCoroutine(ExitGameCR());
		}
	}

	IEnumerator ExitGameCR()
	{
		SoundManager.instance.StopMusic();

		if(exitSfx)
		{
			SoundManager.instance.PlaySfx(exitSfx);
		}

		fadeAnim.SetTrigger("fadeIn");		
		yield return new WaitForSeconds(2f);

		Application.Quit();
	}


	void LoadData()
	{
		// Keys are per player: "FlapperData", then the player ID, "_starCollected_" and the star
		// index.
		string fileName = "FlapperData" + KinectData.instance.GetPlayerID(1).ToString();

		for(int i = 0; i < starCollected.Length; i++)
		{
			// GetInt returns 0 for a missing key, so a new player starts with no stars.
			int star = PlayerPrefs.GetInt(fileName + "_starCollected_" + i);
			
			if(star > 0)
			{
				starCollected[i] = true;
				starCount++;
				stars[i].Got();
				GlobalLogger.logger.Log(string.Format("Previously collected star number {0}", i));
			}
		}

	}

	void SaveData()
	{
		string fileName = "FlapperData" + KinectData.instance.GetPlayerID(1).ToString();

		for(int i = 0; i < starCollected.Length; i++)
		{
			int star = 0;

			// A star picked up this session has been destroyed, and a destroyed object compares
			// equal to null in Unity, so it is saved as 1 as well.
			if(stars[i].got || stars[i] == null)
			{
				star = 1;
			}
			PlayerPrefs.SetInt(fileName + "_starCollected_" + i, star);
		}
	}
}
