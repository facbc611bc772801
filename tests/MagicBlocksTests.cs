/*
 * Each test starts a Magic Blocks game or scene from scripted "time command args" input lines,
 * advances time with RunUntil or Run, and then inspects the live objects. Private fields are read
 * through Helpers.Get, and the event log and screen text are checked too. The last test skips the
 * script: See puts blocks straight into the client's player-1 list, and each GetP1StacksOfBlocks
 * call counts as one frame.
 */
using System.Collections.Generic;
using System.Linq;
using BBBInterface;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Magic Blocks 1P and 2P, the invention challenge, block stacks; targets from seed 1
public class MagicBlocksTests
{
    /// <summary>
    /// Both lines arrive at 4 s for player 1. The trailing 2 on the blue block stacks it twice,
    /// which gives the blue, blue, green stack noted.
    /// </summary>
    static readonly string[] Target1 = { "4 block 1 blue 0 0.1 1.5 2", "4 block 1 green 0.02 0.3 1.5" }; // blue, blue, green

    [Fact]
    public void OnePlayerBuildsTheTargetScoresAndTheGameEndsWithTheFinalScore()
    {
        Runner r = Helpers.Launch("MAGIC_BLOCKS", new[] { "0 P1Found true", "0 connect" }.Concat(Target1).ToArray());
        r.RunUntil(4);
        BlockBuilderLogic logic = Object.FindObjectOfType<BlockBuilderLogic>();
        Assert.Equal(12, logic.timer); // no point yet: the timer waits
        r.RunUntil(8);
        // By 8 s the stack has matched the target, and the private score has risen from 0 to 1.
        Assert.Equal(1, Helpers.Get<int>(logic, "score"));
        Assert.True(logic.timer < 12);
        BlockBuilderTargetStack target = Object.FindObjectOfType<BlockBuilderTargetStack>();
        Assert.Equal(Color.yellow, target.stackSprites[0].color); // the new target: yellow, red, green
        // The stack still held up does not equal the new target, so the final score stays 1 rather
        // than growing each frame.
        Assert.False(target.EqualsStack(logic.bbc.closestBlockStack));
        r.Run();
        Assert.Contains("Award a point to player 1. New score: 1", r.EventLog()); // EventLog closes the log: at the end
        Assert.Contains("Game over. Final score: 1", r.EventLog());
        Assert.Contains("FinalScoreText: Final Score / 1", r.Screen());
        // The client reports the finished game through its GamePlay value.
        Assert.Equal("ended", r.Client.GamePlay);
    }

    [Fact]
    public void TwoPlayersScoreEachWithTheirOwnStackAndTheWinnerIsShown()
    {
        // Player 1 shows player 2's target at 4 s, and player 2 shows the same stack at 9 s.
        Runner r = Helpers.Launch("MAGIC_BLOCKS", "0 NumPlayers 2", "0 P1Found true", "0 P2Found true", "0 connect",
            "4 block 1 yellow 0 0.1 1.5", "4 block 1 red 0 0.2 1.5", "4 block 1 green 0 0.3 1.5", // P2's target, built by P1
            "9 block 2 yellow 0.5 0.1 1.5", "9 block 2 red 0.5 0.2 1.5", "9 block 2 green 0.5 0.3 1.5");
        r.RunUntil(9);
        BlockBuilderMultiplayer game = Object.FindObjectOfType<BlockBuilderMultiplayer>();
        // At 9 s nobody has scored, because player 1's stack only matched the other player's
        // target.
        Assert.Equal(new[] { 0, 0 }, Helpers.Get<int[]>(game, "score"));
        r.RunUntil(13);
        // By 13 s index 1, player 2, has scored with a stack matching their own target.
        Assert.Equal(new[] { 0, 1 }, Helpers.Get<int[]>(game, "score"));
        r.Run();
        Assert.Contains("Game over. Player 2 wins! Score: P1: 0 P2: 1", r.EventLog());
        Assert.Contains("FinalScoreText: Player 2 Wins!", r.Screen());
    }

    [Fact]
    public void EachMatchedStackFillsTheInventionByAFifth()
    {
        // This scene runs without a connect line; the same blue, blue, green stack arrives at 1 s.
        Runner r = Helpers.Launch("scene:BlockBuilderChallenge", "0 P1Found true", "1 block 1 blue 0 0.1 1.5 2", "1 block 1 green 0 0.3 1.5");
        r.RunUntil(2);
        // One matched stack fills 0.2 of the image, compared to three decimal places.
        Assert.Equal(0.2f, Object.FindObjectOfType<BlockBuilderChallenge>().inventionImage.fillAmount, 3);
        // Slots the new target does not use are coloured clear, so four coloured sprites means a
        // four-block target.
        Assert.Equal(4, Object.FindObjectOfType<BlockBuilderTargetStack>().stackSprites.Count(s => s.color != Color.clear));
    }

    /// <summary>
    /// Adds one block to player 1's list with the given position, and n becomes its NumStacked.
    /// </summary>
    static void See(Client c, string colour, float x, float y, float z, int n = 1)
    {
        c.Blocks[1].Add(new KeyValuePair<Color, Block>(Runner.BlockColour(colour), new Block { RealWorldPositon = new Vector3(x, y, z), NumStacked = n }));
    }

    [Fact]
    public void BlocksStackByXzInHeightOrderValidAfterFiveFramesAndDroppedAfterFiveLost()
    {
        Runner r = Helpers.Launch("scene:Init");
        r.RunUntil(0.1f);
        KinectData k = KinectData.instance;
        k.InitColourProfiles(0.4f, 0.1f, true);
        // Red at y 0.3 and the blue pair at y 0.1 lie within a few centimetres in x and z, so they
        // form one stack. Yellow at x 0.5 stands alone.
        See(r.Client, "red", 0, 0.3f, 1.5f);
        See(r.Client, "blue", 0.03f, 0.1f, 1.52f, 2);
        See(r.Client, "yellow", 0.5f, 0.2f, 1.5f); // another x: its own stack
        // Each call is one frame; the first six calls return nothing.
        for (int frame = 1; frame <= 6; frame++) Assert.Empty(k.GetP1StacksOfBlocks());
        List<BlockStack> stacks = k.GetP1StacksOfBlocks(); // the seventh frame seen
        Assert.Equal(2, stacks.Count);
        BlockStack two = stacks.Find(s => s.blocks.Count == 2);
        // Colours run by height: the two stacked blues at y 0.1 come first, then red at 0.3.
        Assert.Equal(new[] { BlockColours.Blue, BlockColours.Blue, BlockColours.Red }, k.GetStackColours(two));

        r.Client.Blocks[1].Clear();
        // After the blocks are lost, both stacks are still returned for five more calls.
        for (int frame = 1; frame <= 5; frame++) Assert.Equal(2, k.GetP1StacksOfBlocks().Count);
        Assert.Empty(k.GetP1StacksOfBlocks()); // the sixth frame lost
    }
}
