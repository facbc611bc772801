/*
 * Runs a small state machine of coroutines. GameLoop starts the coroutine named by state and waits
 * for it to finish. Intro switches state to Play. Play then asks the controls object to spawn an
 * enemy on a repeating timer and never returns.
 */
using UnityEngine;
using System.Collections;

public class BlockyDefenderLogic : MonoBehaviour
{
	public int numberOfTracks = 0;

	string state = "Intro";
	BlockyDefenderControls bdc;
	
	public float enemyInterval = 4f;

	// Use this for initialization
	void Start () 
	{
		bdc = FindObjectOfType<BlockyDefenderControls>();
		StartCoroutine(GameLoop());	
	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	IEnumerator GameLoop()
	{
		while(true)
		{
			// StartCoroutine with a string looks the method up by name, so state must match a
			// coroutine's name exactly.
			yield return StartCoroutine(state);
		}
	}

	IEnumerator Intro()
	{
		state = "Play";

		yield return null;
	}
	IEnumerator Play()
	{
		float enemyTimer = 0f;

		while(true)
		{
			enemyTimer += Time.deltaTime;
			// With the default 4 s interval, the first enemy appears just after 4 s and then
			// roughly every 4 s.
			if(enemyTimer > enemyInterval)
			{
				enemyTimer = 0f;
				bdc.SpawnEnemy();
			}

			yield return null;
		}
	}
	IEnumerator Outro()
	{
		
		yield return null;
	}
}
