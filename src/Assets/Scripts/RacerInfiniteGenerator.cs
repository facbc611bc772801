/*
 * Spawns props ahead of the player in chunks of 8 rows. Each chunk reads one row of chunkInfo for
 * its prop counts and scenery set, moving to the next row per chunk and staying on the last. Start
 * builds chunks at rows 2 and 10; Update adds the next one each time the player passes
 * thresholdY·spacing. Placement uses a fresh 5×8 occupancy grid per chunk, with random cells tried
 * up to 2000 times.
 */
using UnityEngine;
using System.Xml.Serialization;

public class RacerInfiniteGenerator : MonoBehaviour {

	public Transform coinPrefab;
	public Transform bushPrefab;
	public Transform cratePrefab;
	public Transform movingPrefab;
	public Transform movingCratePrefab;
	public Transform boostPrefab;

	/// <summary>
	/// Row index is the chunk number; the final row repeats for every later chunk.
	/// </summary>
	int[,] chunkInfo = new int[,]
	{
		{5, 0, 0, 0, 0, 0, 0},
		{5, 3, 0, 0, 0, 1, 0},
		{5, 3, 3, 2, 0, 0, 1},
		{5, 3, 4, 1, 0, 1, 1},
		{5, 3, 5, 0, 0, 2, 1},
		{5, 3, 2, 0, 2, 0, 2},
		{5, 3, 1, 0, 3, 3, 2},
		{5, 2, 2, 0, 3, 3, 2},
	};
    //Coin - Tree, Crate, MovingObstacle, MovingCrate, Boost, Environment


	public float spacing = 20;
	private float cellSize = 10;

	private int trackWidth = 5;
	private int chunkSize = 8;
	private int[,] grid;
	private int thresholdY;

	public RacerControl player;

	RacerSceneryGenerator sceneryGen;

	private int chunkNum = 0;
	
	// Use this for initialization
	void Start () {
		sceneryGen = FindObjectOfType<RacerSceneryGenerator>();
		GenerateChunk(2);
		GenerateChunk(2 + chunkSize);
		thresholdY = 2 + chunkSize;
		player = FindObjectOfType<RacerControl>();
	}
	
	// Update is called once per frame
	void Update () {

		// With spacing 20 and threshold 10, passing y 200 builds rows 18–25 and moves the
		// threshold to 18, keeping one chunk ahead.
		if (player.transform.position.y > thresholdY * spacing)
		{
			GenerateChunk(thresholdY + chunkSize);
			thresholdY += chunkSize;
		}
	}

	void GenerateChunk(int startY)
	{
		//DATA
		int numCoins = chunkInfo[chunkNum, 0];
		int numTrees = chunkInfo[chunkNum, 1];
		int numCrates = chunkInfo[chunkNum, 2];
		int numMovings = chunkInfo[chunkNum, 3];
		int numMovingCrates = chunkInfo[chunkNum, 4];
		int numBoosts = chunkInfo[chunkNum, 5];
        int setNum = chunkInfo[chunkNum, 6];

		if(sceneryGen)
		{
			sceneryGen.setNum = setNum;
		}

		// Integer division gives 2-unit cells, so the origin is x −4 and columns sit at −4, −2, 0,
		// 2 and 4 across the −5..5 track.
		cellSize = 10 / trackWidth;
		Vector2 origin = new Vector2(-5 + cellSize * 0.5f, 0);
		// Occupancy resets per chunk, so props never check against earlier chunks.
		grid = new int[trackWidth, chunkSize];


		PlaceProps(coinPrefab, numCoins, origin, startY, false);
		PlaceProps(bushPrefab, numTrees, origin, startY, true);
		PlaceProps(cratePrefab, numCrates, origin, startY, true);
		PlaceProps(movingPrefab, numMovings, origin, startY, false);
		PlaceProps(movingCratePrefab, numMovingCrates, origin, startY, false);
		PlaceProps(boostPrefab, numBoosts, origin, startY, true);

		if (chunkNum+1 < chunkInfo.GetLength(0))
		{
			chunkNum++;
		}
	}

	void PlaceProps(Transform propPrefab, int number, Vector2 origin, int startY, bool sameRow)
	{
		for (int i = 0; i < number; i++)
		{
            int x = 0, y = 0;
			// A prop with no open cell is skipped, so a chunk can hold fewer than its count.
			if (!GetOpenPosition(out x, out y, sameRow))
			{
				continue;
			}
			grid[x, y] = 1;

			// World y is (startY + row)·spacing: startY 10, row 3 and spacing 20 give 260.
			Vector2 pos = origin + new Vector2(x * cellSize, (startY + y) * spacing);
			Transform clone = Instantiate(
				propPrefab,
				pos,
				Quaternion.Euler(0, 0, 0)
				);
		}
	}

	bool GetOpenPosition(out int x, out int y, bool sameRow)
	{
		int maxTries = 2000;
		int i = 0;
		x = UnityEngine.Random.Range(0, trackWidth);
		y = UnityEngine.Random.Range(0, chunkSize);
		bool occupied = true;
		while(occupied && i < maxTries)
		{
			occupied = false;
			i++;
			x = UnityEngine.Random.Range(0, trackWidth);
			y = UnityEngine.Random.Range(0, chunkSize);
			// When sameRow is false the whole row must be empty, so coins and moving props each
			// need a row free of everything placed earlier. When it is true only the chosen cell
			// must be free.
			if(!sameRow)
			{
				for(int j = 0; j < trackWidth; j++)
				{
					if(grid[j, y] > 0)
					{
						occupied = true;
					}
				}
			}
				else
			{
				 if (grid[x, y] > 0)
				{
					occupied = true;
				}
			}
		}
		// After 2000 failed tries the placement fails and is logged.
		if (occupied)
		{
			Debug.Log("Fail");
		}
		return !occupied;
	}
}
