/*
 * Runs scripted sessions of the jumping game and checks the results. The first test plays timed
 * key and sensor events through three stages and a stop. It then checks the saved best height, the
 * summary text, the screen and the event log. The second test spawns a breakable platform and two
 * baddies from the level generator's prefabs, then checks which of them get destroyed.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Astro Bootle
public class AstroBootleTests
{
    [Fact]
    public void ThreeStagesThenDoneSavesTheNewBestHeightAndShowsTheSummary()
    {
        string path = Application.dataPath + "/Strings.xml";
        string shipped = File.ReadAllText(path);
        try
        {
            // Sets the stored best height to 5, so any height above it counts as a new best; the
            // finally block writes the shipped text back even when an assertion fails.
            File.WriteAllText(path, Regex.Replace(shipped, "<BestHeight>\\d+", "<BestHeight>5"));
            // Each entry is a time in seconds followed by an event, and each key press at a time
            // is paired with its release about 0.1 s later.
            Runner r = Helpers.Launch("ASTRO_BOOTLE", "0 P1Found true", "0.5 connect", "1 key Return", "1.1 up Return",
                "5 key Space", "7 up Space", "9 key X", "9.1 up X", "10 key Return", "10.1 up Return",
                "14 key X", "14.1 up X", "15 key Return", "15.1 up Return", "19 key X", "19.1 up X");
            r.Run();
            Assert.True(Engine.quit);
            string summary = Object.FindObjectOfType<JumperGameLogic>().summaryText.text;
            // The regex is anchored at both ends, so the summary must be exactly this sentence;
            // the group captures the height.
            Match m = Regex.Match(summary, "^Well done! You reached (\\d+) metres!$");
            Assert.True(m.Success, summary);
            int height = int.Parse(m.Groups[1].Value);
            Assert.True(height > 5);
            // Reading the strings file back proves the reported height was saved as the new best.
            Assert.Equal(height, StringResources.LoadResources().BestHeight);
            Assert.Contains("SummaryText: " + summary, r.Screen());
            string log = r.EventLog();
            foreach (string e in new[] { "Hi score: 5", "GO", "Rocket boost on", "going to stage 1", "going to stage 2", "stopping game", "New hi score: " + height })
                Assert.Contains(e, log);
        }
        finally { File.WriteAllText(path, shipped); }
    }

    [Fact]
    public void AJumpOffABreakablePlatformBreaksItAndATouchedBaddieIsDestroyed()
    {
        Runner r = Helpers.Launch("scene:Jumper");
        r.RunUntil(0.5f);
        JumperPlatformGenerator gen = Object.FindObjectOfType<JumperPlatformGenerator>();
        Transform player = GameObject.Find("Player").transform;
        // Placed at y -3 under the player; Unity's overloaded == makes the destroyed object
        // compare equal to null by 3 s.
        Transform broken = Object.Instantiate(gen.brokenPlatform, new Vector3(0, -3, 0), Quaternion.identity);
        r.RunUntil(3);
        Assert.True(broken == null);
        Assert.NotNull(Object.FindObjectOfType<JumperPlatform>()); // the level platform holds

        Transform touched = Object.Instantiate(gen.baddie, player.position, Quaternion.identity);
        // This baddie is 3 units to the side of the player and is never touched, so it must still
        // exist.
        Transform away = Object.Instantiate(gen.baddie, player.position + new Vector3(3, 0, 0), Quaternion.identity);
        r.RunUntil(3.1f);
        Assert.True(touched == null);
        Assert.True(away != null);
        Assert.Contains("The platform broke!", r.EventLog());
    }
}
