using System.Linq;
using UnityEngine;
using Xunit;

// Jetpack Bootle
public class JetpackTests
{
    // The left arm (right-handed player) up past 0.75 of its flexion maximum over the bottom obstacles (seed 1:
    // bottom, top, top, bottom, top, top, bottom): six passed, the seventh kills
    static readonly string[] Flight = {
        "0 P1Found true", "0 P1ProfileID 7", "0 P1ShoulderFlexionLMax 160", "0 P1LShoulderFlexion 20", "0.5 connect",
        "0 P1AbsRShoulder 0.2 1.4 2", "0 P1AbsRHand 0.3 1 2",
        "2 P1LShoulderFlexion 150", "3.1 P1LShoulderFlexion 20", "5.2 P1LShoulderFlexion 150", "6.3 P1LShoulderFlexion 20",
    };

    /// <summary>
    /// Extra input lines are appended after Flight.
    /// </summary>
    static Runner Fly(params string[] more) { return Helpers.Launch("JETPACK_BOOTLE", Flight.Concat(more).ToArray()); }

    [Fact]
    public void PassingObstaclesScoresOneEachAndAnObstacleKillsThenTheGameExits()
    {
        Runner r = Fly();
        r.RunUntil(2.5f);
        JetpackPlayerControls p = Object.FindObjectOfType<JetpackPlayerControls>();
        AudioSource rocket = p.GetComponent<AudioSource>();
        // The rocket plays at volume 0.5 while the arm is up.
        Assert.True(rocket.isPlaying && rocket.volume == 0.5f); // boosting: the rocket is heard
        r.RunUntil(8.5f);
        Assert.Equal(6, p.Score);
        Assert.False(p.Dead);
        r.Run();
        Assert.True(p.Dead);
        Assert.Equal(6, p.Score);
        Assert.True(Engine.quit);
        Assert.True(Time.realtimeSinceStartup < 22); // 2 s, summary 4 s, try again 5 s, fade 2 s
        string log = r.EventLog();
        Assert.Contains("Player hit obstacle at (71 -2.5)", log);
        Assert.Contains("Game over! Score: 6", log);
        Assert.DoesNotContain("try again", log);
        Assert.Contains("FinalScoreText: 6", r.Screen());
    }

    [Fact]
    public void TheHiScoreIsSavedForThePlayerAndAHandRaisedAfterNeutralRestartsWithTheHiScoreLine()
    {
        // The right hand is raised at 16 s, after resting at y 1 below the shoulder since the
        // start.
        Runner r = Fly("16 P1AbsRHand 0.3 1.7 2");
        r.RunUntil(19);
        Assert.False(Engine.quit);
        Assert.Equal(6, PlayerPrefs.GetInt("JetpackHiscore_7"));
        Assert.Contains("New hi score!", r.EventLog());
        Assert.Contains("Player has chosen to try again!", r.EventLog());
        Assert.Equal(0, Object.FindObjectOfType<JetpackPlayerControls>().Score); // the scene reloaded
        Assert.Equal(62, GameObject.Find("HiScoreLine").transform.position.x); // at the sixth obstacle
        Assert.Contains("HiScoreText: HiScore: 6", r.Screen());

        // held up since the game over, never neutral: no restart, it exits
        r = Fly("9 P1AbsRHand 0.3 1.7 2");
        r.Run();
        Assert.True(Engine.quit);
        Assert.Equal(6, Object.FindObjectOfType<JetpackPlayerControls>().Score); // not reloaded
    }

    [Fact]
    public void APowerupRaisesTheTopSpeed()
    {
        Runner r = Fly();
        r.RunUntil(1);
        JetpackPlayerControls p = Object.FindObjectOfType<JetpackPlayerControls>();
        float before = p.topSpeed;
        Transform powerup = Object.FindObjectOfType<JetpackCorridorGenerator>().powerup;
        Object.Instantiate(powerup, p.transform.position + new Vector3(2, 0, 0), Quaternion.identity);
        r.RunUntil(1.5f);
        Assert.Contains("Player collected speed up", r.EventLog());
        // Half a second at 0.8 a second adds at most 0.4 to the 10.
        Assert.InRange(p.topSpeed, before + 10, before + 10.4f); // +10, then no more than the 0.8 a second
    }
}
