/*
 * Tests the bubble shooter. Player sets player 1's left shoulder at height 1.4 and the hand below
 * it. Shots turns a list of blocks or keys into timed raises of the hand. The tests check the
 * bubble colours fired and three reds popping, the level-clear bonus, the ceiling dropping on the
 * fifth shot, and the dead zone ending the game with a saved high score.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Bubble Lab
public class BubbleLabTests
{
    /// <summary>
    /// Down puts the hand at y 1.0, below the shoulder at 1.4; Up puts it at 1.7, above the
    /// shoulder.
    /// </summary>
    const string Down = "P1AbsLHand -0.2 1.0 1.8", Up = "P1AbsLHand -0.2 1.7 1.8";
    static readonly string[] Player = { "0 P1Found true", "0 P1AbsLShoulder -0.2 1.4 2", "0 " + Down };

    // a shot each 3.5 s from 4 s: the left hand held up for 0.5 s with a block or a key
    static string[] Shots(string[] how)
    {
        List<string> l = new List<string>(Player);
        for (int k = 0; k < how.Length; k++)
        {
            // Shot k is raised at 4 + 3.5k seconds: k=0 from 4 s to 4.5 s, k=1 from 7.5 s to 8 s.
            float t = 4 + 3.5f * k;
            l.Add(t + " " + Up);
            l.Add(t + " " + how[k]);
            l.Add(t + 0.5f + " " + Down);
            // A key entry such as "key r" becomes " up r", so the key is released as the hand
            // drops; block entries are cleared with noblocks instead.
            l.Add(t + 0.5f + (how[k].StartsWith("key") ? " up" + how[k].Substring(3) : " noblocks"));
        }
        return l.ToArray();
    }

    static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    [Fact]
    public void BlocksHeldUpFireTheirColourAndThreeRedsPop()
    {
        // Each block is reported at the raised hand's position, so it reads as being held up.
        List<string> input = Shots(new[] { "red", "red", "yellow", "red" }.Select(c => "block 1 " + c + " -0.2 1.7 1.8").ToArray()).ToList();
        input.Add("0.5 connect");
        Runner r = Helpers.Launch("BUBBLE_LAB", input.ToArray());
        r.RunUntil(17.5f);
        string log = r.EventLog();
        Assert.Contains("holding up a red block. Firing red bubble", log);
        Assert.Contains("holding up a yellow block. Firing yellow bubble", log);
        Assert.Contains("There are 2 red bubbles connected. Destroying them", log);
        Assert.Equal(300, BlockShooterLogic.score);
        Assert.Equal("Score: 300", Text("ScoreText"));
        Assert.Equal(27, Object.FindObjectsOfType<BlockShooterBubble>().Length); // 26 + 4 shots - 3 popped
    }

    [Fact]
    public void AClearedLevelGivesFiveHundredAndTheNextLevel()
    {
        Runner r = Helpers.Launch("scene:BlockShooter", Player);
        r.RunUntil(1);
        // Setting the score to 300 before clearing the level lets the 800 below show a bonus of
        // exactly 500.
        BlockShooterLogic.score = 300;
        // Destroying every bubble empties the level so the level-up runs.
        foreach (BlockShooterBubble b in Object.FindObjectsOfType<BlockShooterBubble>()) Object.Destroy(b.gameObject);
        r.RunUntil(7);
        Assert.Equal(800, BlockShooterLogic.score);
        Assert.Equal(2, BlockShooterGenerator.levelNum);
        Assert.Equal("Level 2", Text("LevelUpText"));
        Assert.Equal(9 + 8 + 9 + 8, Object.FindObjectsOfType<BlockShooterBubble>().Length); // a row more
        Assert.Contains("Level Up! Next level: 2 Score: 800", r.EventLog());
    }

    [Fact]
    public void TheCeilingMovesDownEveryFifthShot()
    {
        Runner r = Helpers.Launch("scene:BlockShooter", Shots(new[] { "key r", "key y", "key b", "key r", "key y", "key b" }));
        Transform ceiling = GameObject.Find("Ceiling").transform;
        float top = ceiling.position.y;
        // Shot k=4, the fifth, is raised at 18 s; at 18.1 s the ceiling has not moved yet.
        r.RunUntil(4 + 3.5f * 4 + 0.1f);
        Assert.Equal(top, ceiling.position.y); // four shots taken
        // By 22 s, half a second after the sixth shot is raised, the ceiling is 0.5 lower, checked
        // to 2 decimal places.
        r.RunUntil(4 + 3.5f * 5 + 0.5f);
        Assert.Equal(top - 0.5f, ceiling.position.y, 2);
        Assert.Contains("Player has taken 5 shots\n", r.EventLog().Replace("\r", ""));
        // At 28 s the sixth shot is well past, and the ceiling must not have dropped again.
        r.RunUntil(4 + 3.5f * 6 + 3);
        Assert.Equal(top - 0.5f, ceiling.position.y, 2); // not on the sixth
    }

    [Fact]
    public void ABubbleHeldInTheDeadZoneEndsTheGameAndSavesAHigherScore()
    {
        List<string> input = new List<string>(Player) { "0 P1ProfileID 7" };
        Runner r = Helpers.Launch("scene:BlockShooter", input.ToArray());
        // The key is spelled exactly as the game stores it, with profile 7 appended, and the value
        // is set before the first frame reads it.
        PlayerPrefs.SetInt("BlockSHooter_hiscore+7", 300);
        r.RunUntil(2);
        Assert.Equal("HiScore: 300", Text("HiScoreText"));
        BlockShooterLogic.score = 400;
        GameObject.Find("Ceiling").transform.position += Vector3.down * 5; // the bubbles held to it reach the dead zone
        r.RunUntil(2.5f);
        BlockShooterDeadZone zone = Object.FindObjectOfType<BlockShooterDeadZone>();
        Assert.False(zone.gameOver); // held for a second first
        // Runs the script to its end, past the second the bubbles must be held in the zone.
        r.Run();
        Assert.True(zone.gameOver);
        // On game over the dead zone is tinted half-transparent red.
        Assert.Equal(new Color(1, 0, 0, 0.5f), zone.GetComponent<SpriteRenderer>().color);
        Assert.Equal("New High Score: 400", Text("GameOverText"));
        Assert.Equal(400, PlayerPrefs.GetInt("BlockSHooter_hiscore+7"));
        Assert.Equal("ended", r.Client.GamePlay);
        Assert.True(Engine.quit);
    }
}
