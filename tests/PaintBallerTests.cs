/*
 * These tests run the Paint Baller game from scripted body input. Body sets the shoulders, resting
 * hands and a 0.6 m reach, and Play moves the hands through a whole game. Other tests spawn a
 * paint ball or bomb straight onto the bootle, or check the timed hand switch and its slow-down.
 * Private fields are read through Helpers.Get.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Paint Baller
public class PaintBallerTests
{
    // Shoulders at rest, max reach 0.6: a hand 0.6 m off its shoulder is the screen's edge (orthographic size 5)
    static readonly string[] Body = {
        "0 P1Found true", "0 P1ProfileID 3", "0 P1AbsLShoulder -0.2 1.4 2", "0 P1AbsLHand -0.2 1.4 2",
        "0 P1AbsRShoulder 0.2 1.4 2", "0 P1AbsRHand 0.2 1.4 2", "0 P1ReachLMax 0.6", "0 P1ReachRMax 0.6", "0.5 connect",
    };

    // As example/input/paintballer-hiscore.txt (seed 1): the left hand onto six balls, then into the bombs
    static readonly string[] Play = {
        "3.62 P1AbsLHand -0.2 1.64 2", "8.22 P1AbsLHand 0.16 1.4 2", "10.36 P1AbsLHand -0.56 1.4 2", "12.36 P1AbsLHand -0.08 1.4 2",
        "14.22 P1AbsLHand -0.2 1.04 2", "16.40 P1AbsLHand -0.08 1.4 2", "18.30 P1AbsLHand -0.2 1.52 2", "24.32 P1AbsLHand -0.2 1.64 2",
        "33.60 P1AbsRHand 0.2 1.04 2",
    };

    /// <summary>
    /// Looked up on each use, so every launch gets the logic object of its own scene.
    /// </summary>
    static MatchingGameLogic Logic { get { return Object.FindObjectOfType<MatchingGameLogic>(); } }

    [Fact]
    public void TheHandSteersTheBootleOntoPaintBallsThenBombsTakeTheHeartsAndNoHeartsEndsWithTheNewHiScoreSaved()
    {
        // The whole script runs, then Run continues until the game quits.
        Runner r = Helpers.Launch("PAINT_BALLER", Body.Concat(Play).ToArray());
        r.Run();
        Assert.True(Engine.quit);
        string log = r.EventLog();
        Assert.Contains("Collected paint ball. Score: 6", log);
        Assert.Contains("Hit a bomb! Health: 0", log);
        Assert.Contains("Switch hands", log);
        Assert.Contains("Game over. New hi score: 8", log);
        // The key holds profile ID 3, set in Body.
        Assert.Equal(8, PlayerPrefs.GetInt("Expressionist_3_hiscore"));
        Assert.Contains("ScoreText: Score: 8", r.Screen());
        Assert.Contains("FinalScoreText: New High Score! / 8", r.Screen()); // End ran once
    }

    [Fact]
    public void ABallReachedByTheBootleScoresOneAndABombCostsAHeart()
    {
        Runner r = Helpers.Launch("PAINT_BALLER", Body);
        r.RunUntil(4);
        MatchingGameLogic g = Logic;
        // A target spawned exactly at the private bootle position overlaps it by the next check.
        Vector3 at = Helpers.Get<Transform>(g, "bootle").position;
        Object.Instantiate(g.target, at, Quaternion.identity);
        r.RunUntil(4.1f);
        Assert.Equal(1, Helpers.Get<int>(g, "score"));
        // Health starts at 3, and a paint ball leaves it unchanged.
        Assert.Equal(3, Helpers.Get<int>(g, "health"));

        // A bomb at the same spot takes health from 3 to 2 and triggers the injury animation. The
        // hearts go out from the end: index 2 is off, index 1 stays on.
        Object.Instantiate(g.bombPrefab, at, Quaternion.identity);
        r.RunUntil(4.2f);
        Assert.Equal(1, Helpers.Get<int>(g, "score"));
        Assert.Equal(2, Helpers.Get<int>(g, "health"));
        Assert.Contains("injured", g.injuryAnim.triggers);
        Assert.False(g.heartImages[2].enabled);
        Assert.True(g.heartImages[1].enabled);
    }

    [Fact]
    public void AfterTheSwitchHandsTimeTheOtherHandSteersAndTimeSlowsForASecond()
    {
        // play starts at 3.56: the switch at 33.56; the left hand then the right hand points down
        Runner r = Helpers.Launch("PAINT_BALLER", Body.Concat(new[] { "20 P1AbsLHand -0.2 1.04 2", "33 P1AbsRHand 0.2 1.76 2" }).ToArray());
        // The left hand has been lowered 0.36 m since 20 s. 0.36 / 0.6 reach = 0.6 of the
        // half-height 5, so the hand sits at y -3.
        r.RunUntil(33.5f);
        MatchingGameLogic g = Logic;
        Assert.Equal(-3, g.hand.position.y, 3);
        Assert.Equal(1, Time.timeScale);
        r.RunUntil(33.7f);
        // After the switch, the right hand raised 0.36 m steers instead, giving +3 by the same
        // sum.
        Assert.Equal(3, g.hand.position.y, 3);
        Assert.Equal(0.4f, Time.timeScale);
        Assert.Contains("appear", g.switchHandsAnim.triggers);
        r.RunUntil(35.9f); // 0.88 s of game time
        Assert.Equal(0.4f, Time.timeScale);
        // From 33.7 s, 2.6 s real at scale 0.4 is 1.04 s of game time, past one second, so normal
        // speed is back.
        r.RunUntil(36.3f);
        Assert.Equal(1, Time.timeScale);
    }
}
