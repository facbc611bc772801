/*
 * Holds the colour sequence a player must build and shows it on sprites. RandomStack replaces the
 * sequence, EqualsStack checks a detected stack against it, and LogStack writes it to the log.
 * Update repaints the sprites from the sequence while updating is on, and HideStack clears them
 * and stops repainting until ShowStack turns it back on.
 */
using UnityEngine;

public class BlockBuilderTargetStack : MonoBehaviour {

    BlockColours[] stack;
    public SpriteRenderer[] stackSprites;

    public int playerNum;

    bool updateStack;

    // Use this for initialization
    void Start() {

        // The first target is always 3 blocks; the controllers redraw it at their own height after
        // each point.
        RandomStack(3);
        LogStack();

        updateStack = true;
    }

    // Update is called once per frame
    void Update() {
        if (updateStack) {
            for (int i = 0; i < stackSprites.Length; i++) {
                // Sprites beyond the target's length are cleared, so a 3-block target on 4 sprites
                // blanks the last one.
                if (i < stack.Length) {
                    stackSprites[i].color = GetUnityBlockColour(stack[i]);
                }
                else {
                    stackSprites[i].color = Color.clear;
                }
            }
        }
    }

    Color GetUnityBlockColour(BlockColours blockColour) {
        switch (blockColour) {
            case BlockColours.Blue:
                return Color.blue;
            case BlockColours.Green:
                return Color.green;
            case BlockColours.Red:
                return Color.red;
            case BlockColours.Yellow:
                return Color.yellow;
        }
        return Color.clear;
    }

    public void RandomStack(int max) {
        // Each call allocates a fresh array of length max. The integer Random.Range excludes its
        // upper bound, so each colour is drawn evenly from the four options.
        stack = new BlockColours[max];

        for (int i = 0; i < max; i++) {
            BlockColours[] options = new BlockColours[] { BlockColours.Blue, BlockColours.Green, BlockColours.Red, BlockColours.Yellow };
            BlockColours randomBlock = options[Random.Range(0, options.Length)];
            stack[i] = randomBlock;
        }
    }

    /// <summary>
    /// A match needs the same length and the same colour at every index, so the same colours in a
    /// different order do not match.
    /// </summary>
    public bool EqualsStack(BlockColours[] playerStack) {
        bool isequal = true;

        if (playerStack.Length == stack.Length) {
            for (int i = 0; i < stack.Length; i++) {
                if (stack[i] != playerStack[i]) {
                    isequal = false;
                    break;
                }
            }
        }
        else {
            isequal = false;
        }

        return isequal;
    }

    public void LogStack() {
        string stackOutput = string.Format("Player {0} must build {1} size stack: ", playerNum, stack.Length);

        // Every colour but the last is followed by a comma, giving for example "Player 1 must
        // build 3 size stack: red, blue, green".
        for (int i = 0; i < stack.Length - 1; i++) {
            stackOutput += BlockColourToString(stack[i]) + ", ";
        }
        stackOutput += BlockColourToString(stack[stack.Length - 1]);

        GlobalLogger.logger.Log(stackOutput);
    }

    public void ShowStack() {
        updateStack = true;
    }

    public void HideStack() {
        updateStack = false;
        for (int i = 0; i < stackSprites.Length; i++) {
            stackSprites[i].color = Color.clear;
        }
    }

    string BlockColourToString(BlockColours bc) {
        switch (bc) {
            case BlockColours.Blue:
                return "blue";
            case BlockColours.Green:
                return "green";
            case BlockColours.Red:
                return "red";
            case BlockColours.Yellow:
                return "yellow";
        }
        return "unknown";
    }
}
