/*
 * Each frame while updating is enabled, finds the player's nearest detected block stack and paints
 * its colours onto a row of sprites. GetClosest reads player 1 or player 2 stacks from KinectData,
 * depending on playerNum. It keeps the stack whose first block has the smallest real-world z below
 * 10 and stores that stack's colours in closestBlockStack, which the game controllers read for
 * matching. ShowClosest then colours one sprite per block and clears the rest. EnableStackUpdate
 * and HideStack let callers freeze and blank the display, for example while it flashes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlockBuilderControls : MonoBehaviour {

    public Text output;
    public Transform[] stackSprites;

    public BlockColours[] closestBlockStack;
    Vector3 closestStackPos;
    bool updateStack;

    public int playerNum = 1;

    float scale = 10f;

    // Use this for initialization
    void Start() {
        // An empty array rather than null lets the controllers compare against it before any stack
        // has been detected.
        closestBlockStack = new BlockColours[0];
        updateStack = true;
    }

    // Update is called once per frame
    void Update() {
        if (updateStack) {
            GetClosest();
            ShowClosest();
        }
    }

    void GetClosest() {
        List<BlockStack> stacks = new List<BlockStack>();

        if (playerNum == 2) {
            stacks = KinectData.instance.GetP2StacksOfBlocks();
        } else {
            stacks = KinectData.instance.GetP1StacksOfBlocks();
        }

        // Only stacks nearer than 10 on z qualify; if none does, closestBlockStack and
        // closestStackPos keep their previous values.
        float dist = 10f;
        BlockStack closestStack = null;

        foreach (BlockStack bs in stacks) {
            // The first block's z stands for the whole stack; with stacks at z 3.2 and 2.5, the
            // 2.5 one ends up selected.
            if (bs.blocks[0].block.RealWorldPositon.z < dist) {
                closestStack = bs;
                dist = bs.blocks[0].block.RealWorldPositon.z;
            }
        }

        if (closestStack != null) {
            closestBlockStack = KinectData.instance.GetStackColours(closestStack);
            closestStackPos = closestStack.blocks[0].block.RealWorldPositon;
        }
    }

    void ShowClosest() {
        // Blocks beyond the number of sprites are not drawn, and a colour outside the four cases
        // leaves that sprite as it was.
        for (int i = 0; i < closestBlockStack.Length; i++) {
            if (i < stackSprites.Length) {
                switch (closestBlockStack[i]) {
                    case BlockColours.Blue:
                        stackSprites[i].GetComponent<SpriteRenderer>().color = Color.blue;
                        break;
                    case BlockColours.Green:
                        stackSprites[i].GetComponent<SpriteRenderer>().color = Color.green;
                        break;
                    case BlockColours.Red:
                        stackSprites[i].GetComponent<SpriteRenderer>().color = Color.red;
                        break;
                    case BlockColours.Yellow:
                        stackSprites[i].GetComponent<SpriteRenderer>().color = Color.yellow;
                        break;
                }
            }
        }
        // Sprites above the stack's height are cleared, so a 3-block stack shown on 4 sprites
        // blanks sprite index 3.
        for (int j = closestBlockStack.Length; j < stackSprites.Length; j++) {
            stackSprites[j].GetComponent<SpriteRenderer>().color = Color.clear;
        }
    }

    public void EnableStackUpdate(bool enable) {
        updateStack = enable;
    }

    /// <summary>
    /// Only blanks the sprites; if updating is still enabled, the next Update repaints them.
    /// </summary>
    public void HideStack() {
        for (int i = 0; i < stackSprites.Length; i++) {
            stackSprites[i].GetComponent<SpriteRenderer>().color = Color.clear;
        }
    }

    public void ShowStack() {
        ShowClosest();
    }
}
