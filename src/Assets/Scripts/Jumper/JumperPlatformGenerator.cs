/*
 * Builds the level upward in 15-unit chunks ahead of the player. Difficulty rises with each chunk,
 * adding broken platforms, tighter spacing and baddies.
 */
using UnityEngine;

public class JumperPlatformGenerator : MonoBehaviour {

	public Transform normalPlatform;
	public Transform brokenPlatform;
	public Transform movingPlatform;
	public Transform baddie;
	public Transform movingBaddie;
	public Transform[] powerups;
	public float xRange = 4;
	
	private Transform player;
	private float threshold;
	private float interval = 15;
	private float difficulty = 1;

	// Use this for initialization
	void Start () {

		// The first chunk covers 3.5 to 30. After that, each time the player passes threshold, the
		// band 15 to 30 above it is filled; passing 15 fills 30 to 45.
		GenerateChunk(3.5f, interval * 2);

		player = GameObject.Find("Player").transform;
		threshold = interval;
	}

	void Update(){

		if(player.position.y > threshold){

			GenerateChunk(threshold + interval, threshold + (interval * 2));
			threshold += interval;
		}
	}

	void GenerateChunk(float startY, float endY){

		float lastY = startY;
		// Spacing between platforms is 1 + diffRed to 2 + diffRed. Above difficulty 2 it shrinks:
		// 2.25 gives 1.675 to 2.675.
		float diffRed = difficulty;

		if(difficulty > 2)
		{
			diffRed *= 0.3f;
		}

		float y = startY;
		while(y < endY){
			
			float x = Random.Range(-1f, 1f);
			x *= xRange;
			
			Transform chosenPlatform = normalPlatform;
			if(difficulty > 1 && Random.value < 0.25f)
			{
				chosenPlatform = brokenPlatform;
			}
			Instantiate(chosenPlatform, new Vector2(x, y), Quaternion.identity);
			
			if(difficulty > 2 && y != startY && Random.value < 0.25f)
			{
				float baddieX = Random.Range(3.0f, 5.0f);
				
				if(Random.value < 0.5f)
					baddieX *= -1.0f;
				// Wraps an out-of-range x by 2·xRange, so 4.5 becomes -3.5 with xRange 4.
				if(baddieX < -xRange)
					baddieX += xRange * 2;
				if(baddieX > xRange)
					baddieX -= xRange * 2;

				float baddieY = ((lastY + y) * 0.5f);
					
				float choice = Random.value;
				if (difficulty < 2.5f) choice = 1;

				if(choice > 0.5f)
				{
					Instantiate(baddie, new Vector2(baddieX, baddieY), Quaternion.identity);
				}
				else
				{
					Instantiate(movingBaddie, new Vector2(baddieX, baddieY), Quaternion.identity);
				}
			}

			lastY = y;
			y += Random.Range(1 + diffRed, 2 + diffRed);
		}
		// Difficulty starts at 1 and rises 0.25 per chunk, up to 3. Broken platforms appear from
		// the second chunk, baddies once difficulty is above 2, and moving baddies from 2.5.
		difficulty = Mathf.Min(difficulty + 0.25f, 3.0f);
	}

	void DeletePlatforms(){

		JumperPlatform[] platforms = FindObjectsOfType<JumperPlatform>();

		for (int i = platforms.Length - 1; i >= 0; i--){

			Transform platform = platforms[i].transform;

			// Removes platforms lower than half a unit above the camera's bottom edge.
			if(platform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize + 0.5f){

				Destroy(platform.gameObject);
			}
		}
	}
}
