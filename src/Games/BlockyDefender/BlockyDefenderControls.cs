/*
 * Gives each cannon a random colour code at start and reapplies it every frame, and spawns enemies
 * at the right edge on a random cannon's row with a random colour.
 */
using UnityEngine;
using BBBInterface;
using System.Collections.Generic;

public class BlockyDefenderControls : MonoBehaviour {

    public BlockyDefenderCannon[] cannons;
    int[] blockColours;

    public Transform enemy;

	// Use this for initialization
	void Start () {
        KinectData.instance.InitColourProfiles(0.2f, 0.6f, true);
        blockColours = new int[cannons.Length];
        for(int i = 0; i < blockColours.Length; i++)
        {
            // Integer Random.Range excludes its upper bound, so each cannon gets 0 to 3, and 0
            // leaves it white and not shooting.
            blockColours[i] = Mathf.RoundToInt(Random.Range(0, 4));
        }
	}
	
	// Update is called once per frame
	void Update () {

        // Check if the player is holding the colour
        List<Block> blocks = KinectData.instance.GetBlocks(1, "red");
        blocks.AddRange(KinectData.instance.GetBlocks(1, "blue"));
        blocks.AddRange(KinectData.instance.GetBlocks(1, "yellow"));
        for (int i = 0; i < cannons.Length; i++)
        {
            cannons[i].SetColour(blockColours[i]);
        }


    }

    public void SpawnEnemy()
    {
        int i = Random.Range(0, cannons.Length);

        Vector2 pos = cannons[i].transform.position;
        pos.x = 10;
        Transform t = Instantiate(enemy, pos, Quaternion.identity) as Transform;

        // The range 1 to 3 means enemies are always red, blue or yellow, never the uncoloured code
        // 0.
        t.GetComponent<BlockyDefenderEnemy>().SetColour(Random.Range(1, 4));
    }
}
