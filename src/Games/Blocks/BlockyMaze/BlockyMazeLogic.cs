/*
 * Each frame opens the gates matching the block colour player 1 holds most and closes all the
 * others; blue is chosen unless red or yellow strictly outnumbers both other colours.
 */
using UnityEngine;

public class BlockyMazeLogic : MonoBehaviour {

    BlockyGate[] gates;

	// Use this for initialization
	void Start () {
        KinectData.instance.InitColourProfiles(0.2f, 0.6f, true);
        // Gates are gathered once at start, so gates created later are never switched.
        gates = FindObjectsOfType<BlockyGate>();
	}
	
	// Update is called once per frame
	void Update () {
        int b = KinectData.instance.GetBlocks(1, "blue").Count;
        int r = KinectData.instance.GetBlocks(1, "red").Count;
        int y = KinectData.instance.GetBlocks(1, "yellow").Count;

        string colour = string.Empty;
        if(b + r + y > 0)
        {
            colour = "blue";
            if(r > b && r > y)
            {
                colour = "red";
            }
            if(y > b && y > r)
            {
                colour = "yellow";
            }
        }

        foreach(BlockyGate g in gates)
        {            
            if(g.colourName == colour)
            {
                g.SetOpen(true);
            }
            else
            {
                g.SetOpen(false);
            }
        }
	}
}
