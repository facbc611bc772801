using UnityEngine;
using System.Collections.Generic;

public class JetpackCorridorGenerator : MonoBehaviour {
	public Transform player;		// Reference to player for spawning determination
	public Transform ceilingPiece;		// Prefab for ceiling
	public Transform floorPiece;		// Prefab for floor
	public Transform obstacle;		// Prefab obstacle
	public Transform powerup;		// Prefab powerup

	public float chunkSize = 3f;		// Size of one ceiling or floor piece
	/// <summary>
	/// Starting at -7 delays the first obstacle to the tenth chunk, which starts at x 17 with the
	/// defaults. After that, one obstacle comes every third chunk (9 units apart).
	/// </summary>
	private int obstacleCount = -7;		// Used in counting whether to spawn obstacle
	private int obstacleInterval = 2;		// Interval between consecutive obstacles
	private float topY = 4f;		// Height of ceiling
	private float bottomY = -4f;		// Height of floor
	private float farthestX = -10f;		// Limit until when to spawn corridors
	private int bottomCount = 0;		// Used in counting whether to spawn obstacle at bottom
	private int bottomInterval = 3;		// Interval between bottom obstacles

	private List<Transform> pieces;		// Used to keep track of corridor pieces instantiated

	void Start () {
		pieces = new List<Transform> ();
	}

	void Update () {
		// Spawn new chunks until past player by 10
		while (farthestX < player.position.x + 10f) {
			AddChunk ();

			// Remove pieces passed by player
			for (int i = pieces.Count - 1; i >= 0; i--) {
				Transform piece = pieces [i];
				if (piece.position.x < player.position.x - 10f) {
					pieces.Remove (piece);
					Destroy (piece.gameObject);
				}
			}
		}
	}

	/**
	 * Instantiate ceiling if floor and obstacles in between and powerups
	 */ 
	void AddChunk () {
		float startX = farthestX;		// Start position of next spawn
		float endX = farthestX + chunkSize;		// End position of next spawn
		float minY = 0;		// Used in powerup spawn
		// Powerup y spans ±0.3 * 8 = ±2.4 around zero with the default ceiling and floor.
		float maxY = topY - bottomY;		// Used in powerup spawn

		MakeSegment (startX, endX);
		farthestX = endX;

		obstacleCount++;
		// At interval, spawn an obstacle at random height
		if (obstacleCount > obstacleInterval) {
			obstacleCount = 0;
			MakeObstacle (startX, bottomY, topY);
		} else if (Random.value < 0.15f && farthestX > 20f) {
			// Sometimes spawn a powerup if not close to beginning
			MakePowerup (startX, Random.Range (minY - (0.3f * maxY), minY + (0.3f * maxY)));
		}
	}

	/**
	 * Instantiates new ceiling and floor piece
	 */
	void MakeSegment (float startX, float endX) {
		// Pieces are centred on the chunk, so a prefab must be chunkSize wide to tile without
		// gaps.
		Vector2 spawnPoint = new Vector2 (0.5f * (startX + endX), topY);
		Transform ceiling = (Transform)Instantiate (ceilingPiece, spawnPoint, Quaternion.Euler (0f, 0f, 0f));
		pieces.Add (ceiling);			// Add ceiling to pieces list to keep track of it
		
		spawnPoint = new Vector2 (0.5f * (startX + endX), bottomY);
		Transform floor = (Transform)Instantiate (floorPiece, spawnPoint, Quaternion.Euler (0f, 0f, 0f));
		pieces.Add (floor);			// Add floor to pieces list to keep track of it
	}

	/**
	 * Instantiates a random height obstacle with some tweaks
	 */
	void MakeObstacle (float x, float minY, float maxY) {
		float obstacleOffset = 1.5f;			// Height offset to fine tune spawns
		// With defaults the three heights are -2.5, 0 and 2.5, and index 0 is the bottom one.
		float[] randomY = { minY + obstacleOffset, 0f, maxY - obstacleOffset };
		int i = Random.Range (0, 3);

		// With bottomInterval 3, at most two non-bottom obstacles come in a row. The third is
		// forced to the bottom.
		if (i != 0) {
			// After several non-bottom obstacles in a row, force a bottom one
			bottomCount++;
			if (bottomCount >= bottomInterval) {
				bottomCount = 0;
				i = 0;
			}
		} else {
			bottomCount = 0;
		}

		GlobalLogger.logger.Log (string.Format ("Make obstacle at ({0} {1})", x, randomY [i]));
		Transform wall = (Transform)Instantiate (obstacle, new Vector2 (x, randomY [i]), Quaternion.identity);
		pieces.Add (wall);			// Add obstacle to pieces list to keep track of it
	}

	/**
	 * Instantiates a powerup (Rocket Booster) based on specified spawn location
	 */
	void MakePowerup (float x, float y) {
		GlobalLogger.logger.Log (string.Format ("Make power up at {0},{1}", x, y));
		// Powerups are not added to pieces, so the cleanup loop never destroys them.
		Instantiate (powerup, new Vector2 (x, y), Quaternion.identity);
	}
}
