/*
 * These tests run Bootle Kart and the Racer track from example input files and advance time to
 * fixed points. They check hearts, coins, score text and speeds, and the final hi score. One test
 * teleports the kart past each chunk threshold to check where generated props are placed. The two
 * track runs must each load the title scene exactly as the checks require.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Bootle Kart 1P and 2P, the Racer track
public class RacerTests
{
    /// <summary>
    /// The folder sits four levels above the test binary's folder.
    /// </summary>
    static string[] Input(string file)
    {
        return File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "..", "..", "..", "..", "example", "input", file));
    }

    /// <summary>
    /// A heart counts while its image is enabled.
    /// </summary>
    static int Hearts(Image[] hearts) { return hearts.Count(h => h.enabled); }

    [Fact]
    public void OneDriverCollectsCoinsLosesAHeartPerObstacleAndNoHeartsSavesTheHiScore()
    {
        Runner r = Helpers.Launch("BOOTLE_KART", Input("racer-1p.txt"));
        r.RunUntil(22);
        RacerInfiniteGameLogic logic = Object.FindObjectOfType<RacerInfiniteGameLogic>();
        RacerControl kart = logic.playerControl;
        Assert.Equal(1, kart.Coin);
        Assert.Equal(3, Hearts(logic.heartImages));
        // The first AudioSource is the engine loop.
        Assert.True(kart.GetComponents<AudioSource>()[0].isPlaying); // the engine loop
        r.RunUntil(26);
        Assert.Equal("Score: 200", logic.scoreText.text); // the coin in the lane steered to
        // Steered into the lane at x -2, compared to whole units.
        Assert.Equal(-2, kart.transform.position.x, 0);
        r.RunUntil(31);
        Assert.Equal(2, Hearts(logic.heartImages)); // the first bush
        Assert.Equal(50, kart.Health);
        r.RunUntil(43);
        Assert.Equal(0, Hearts(logic.heartImages));
        Assert.Equal("New High Score\n200!", logic.failedText.text);
        Assert.Equal(Vector3.zero, logic.failedText.transform.localPosition);
        // The key uses the ID KinectData reports for player 1.
        Assert.Equal(200, PlayerPrefs.GetFloat("RacerHiScore_" + KinectData.instance.GetPlayerID(1)));
        r.Run();
        Assert.True(Engine.quit);
        Assert.Equal("New High Score\n200!", logic.failedText.text); // Death ran once
        Assert.Contains("Game over. New hi score: 200", r.EventLog());
    }

    [Fact]
    public void LaterChunksGiveEachPropACellAndEachMovingObstacleARowOfItsOwn()
    {
        Runner r = Helpers.Launch("BOOTLE_KART", "0 P1Found true", "0.5 connect");
        r.RunUntil(1);
        Transform kart = Object.FindObjectOfType<RacerControl>().transform;
        for (int row = 10; row < 90; row += 8) // past each threshold a chunk of eight rows is made
        {
            // x 100 keeps the kart off the props while it moves up the rows.
            kart.position = new Vector3(100, row * 20 + 1, 0); // beside the track
            Engine.Step();
        }
        // Every collider except the kart's own is a placed prop.
        Transform[] props = Object.FindObjectsOfType<Collider2D>().Select(c => c.transform).Where(t => t != kart).ToArray();
        // No two props share a position, so each has its own cell.
        Assert.Equal(props.Length, props.Select(p => p.position).Distinct().Count());
        foreach (Transform moving in props.Where(p => p.name.StartsWith("Moving"))) // boosts come after, into any free cell
            Assert.Single(props, p => p.position.y == moving.position.y && p.name != "Boost");
    }

    [Fact]
    public void TwoPlayersBoostHelpsTheTrailingCarAndTheFirstOverTheLineWins()
    {
        Runner r = Helpers.Launch("BOOTLE_KART", Input("racer-2p.txt"));
        r.RunUntil(4.2f);
        Racer2PlayerLogic logic = Object.FindObjectOfType<Racer2PlayerLogic>();
        RacerControl p1 = logic.playerControl[0], p2 = logic.playerControl[1];
        // At 4.2 s the countdown shows "1" and neither car has moved.
        Assert.Equal("1", logic.countdownText.text);
        Assert.Equal(0, p1.transform.position.y, 1); // not yet started
        r.RunUntil(11);
        Assert.Equal(10, p2.topSpeed);
        r.RunUntil(12);
        // Taking the boost raises player 2's top speed from 10 to 14.
        Assert.Equal(14, p2.topSpeed); // the boost taken
        Assert.Equal(10, p1.topSpeed);
        r.RunUntil(17.4f);
        Assert.Equal(14, p2.topSpeed);
        // Player 1 trails in position 2 and gets extra speed; the leader gets none.
        Assert.True(p1.additionalSpeed > 0 && p2.additionalSpeed == 0); // the trailing car helped
        Assert.Equal(2, p1.position);
        r.RunUntil(18.2f);
        Assert.Equal(10, p2.topSpeed); // six seconds later
        r.RunUntil(25);
        // The winner's text is moved to the centre, while the loser's stays off it.
        Assert.Equal(Vector3.zero, logic.playerWinsText[1].transform.localPosition);
        Assert.NotEqual(Vector3.zero, logic.playerWinsText[0].transform.localPosition);
        Assert.Contains("Game over. Player 2 wins!", r.EventLog());
        Assert.True(p2.transform.position.y > logic.finishLine.position.y);
    }

    [Fact]
    public void TheTrackEndsCompletedOrFailedThenLoadsTheTitle()
    {
        Runner r = Helpers.Launch("scene:Racer", Input("racer-track.txt"));
        r.RunUntil(19);
        RacerGameLogic logic = Object.FindObjectOfType<RacerGameLogic>();
        // Completed text at the centre, failed text away from it, and one heart lost to the crate.
        Assert.Equal(Vector3.zero, logic.completedText.transform.localPosition);
        Assert.NotEqual(Vector3.zero, logic.failedText.transform.localPosition);
        Assert.Equal(2, Hearts(logic.heartImages)); // the crate
        Assert.Equal("Score: 3", logic.scoreText.text);
        // At y 200 the icon has reached the top of the progress bar.
        Assert.Equal(200, logic.racerIcon.transform.localPosition.y, 0); // the top of the progress bar
        r.Run();
        // Exactly one engine line names RacerTitle, and it is the scene load itself.
        Assert.EndsWith("Loaded scene 6 \"RacerTitle\"", Assert.Single(Engine.Lines, l => l.Contains("RacerTitle"))); // no refusals

        // On the failing track every crate is hit, and the title scene is still loaded at the end.
        r = Helpers.Launch("scene:Racer", Input("racer-track-failed.txt"));
        r.RunUntil(16);
        logic = Object.FindObjectOfType<RacerGameLogic>();
        Assert.Equal(0, Hearts(logic.heartImages)); // every crate
        Assert.Equal(Vector3.zero, logic.failedText.transform.localPosition);
        Assert.NotEqual(Vector3.zero, logic.completedText.transform.localPosition);
        r.Run();
        Assert.Equal("RacerTitle", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
