/*
 * Tests the flying game. Start connects player 1 with profile 7, and Flap raises both shoulders to
 * 90 at 2 s and drops them at 2.3 s. Put places the bird on a named object and steps one frame, so
 * checks made right after it see that single frame. The first test saves a star in one run and
 * relaunches to find it already collected. The other tests cover the gem race, the crate counter,
 * and the pause and exit states of game play.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Bird Adventure (Flapper*)
public class BirdAdventureTests
{
    static readonly string[] Start = { "0 P1Found true", "0 P1ProfileID 7", "0.5 connect" };
    static readonly string[] Flap = { "2 P1LShoulderAbduction 90", "2 P1RShoulderAbduction 90", "2.3 P1LShoulderAbduction 0", "2.3 P1RShoulderAbduction 0" };

    /// <summary>
    /// First throws if no Text component has this object name.
    /// </summary>
    static string Text(string name) { return Object.FindObjectsOfType<Text>().First(t => t.name == name).text; }

    static GameObject Bird { get { return GameObject.Find("FlyingBootle"); } }

    // puts the bird, at rest, on an object and steps a frame
    static void Put(string name)
    {
        Bird.transform.position = GameObject.Find(name).transform.position;
        Bird.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Engine.Step();
    }

    [Fact]
    public void AFlapLiftsTheBirdToAStarThatCountsIsSavedForThePlayerAndShowsAsGotOnTheNextStart()
    {
        // Escape comes at 3.5 s, after the flap has carried the bird up to the star.
        Runner r = Helpers.Launch("BIRD_ADVENTURE", Start.Concat(Flap).Concat(new[] { "3.5 key Escape" }).ToArray());
        r.RunUntil(2);
        Assert.Equal("0 out of 3", Text("StarCount"));
        r.RunUntil(2.6f);
        Assert.True(Bird.transform.position.y > 2);
        r.Run(); // Escape saves and quits
        Assert.True(Engine.quit);
        Assert.Contains("Collected star number 0, This was collected before:False", r.EventLog());
        Assert.Equal("ended", r.Client.GamePlay);

        // The second launch is given the persistent data path, so the star saved by the first run
        // must load as got, drawn at half alpha and counted.
        r = Runner.Launch("BIRD_ADVENTURE", Start.Concat(Flap), Application.persistentDataPath);
        r.RunUntil(1);
        FlapperStar star = GameObject.Find("Star0").GetComponent<FlapperStar>();
        Assert.True(star.got);
        Assert.Equal(0.5f, star.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal("1 out of 3", Text("StarCount"));
        // The same flap reaches the star again by 3.5 s; the star is destroyed but the count does
        // not rise.
        r.RunUntil(3.5f);
        Assert.Equal("1 out of 3", Text("StarCount")); // touched again: counted once
        Assert.True(star == null);
    }

    [Fact]
    public void GemsTakenInOrderAndAllCratesCountedRevealTheirStarsAndAGemTimingOutResetsTheRace()
    {
        Runner r = Helpers.Launch("scene:FlapperPrototype", "0 P1Found true", "0 connect");
        FlapperRaceCourse race = Object.FindObjectOfType<FlapperRaceCourse>();
        race.gems[2].timerImage = null; // a gem without a timer image, hidden by the race
        r.RunUntil(0.5f);
        Assert.False(race.star.gameObject.activeSelf);

        Put("Gem0");
        r.RunUntil(2);
        Assert.True(race.gems[0].got);
        Assert.True(race.gems[1].active);
        r.RunUntil(5); // gem 1 not taken within its 4 s
        // Gem 1 timing out undoes the race so far, so gem 0 is neither got nor inactive any more.
        Assert.False(race.gems[0].got);
        Assert.True(race.gems[0].active);

        // Each Put steps a single frame, so this sequence is 0, 2 (refused because gem 1 is still
        // pending), 1, then 2, which completes the race and shows its star.
        Put("Gem0");
        Put("Gem2"); // out of order: not taken
        Assert.False(race.gems[2].got);
        Put("Gem1");
        Put("Gem2");
        Assert.True(race.star.gameObject.activeSelf);

        FlapperBoxCounter counter = Object.FindObjectOfType<FlapperBoxCounter>();
        Assert.False(counter.star.gameObject.activeSelf);
        foreach (string crate in new[] { "Crate0", "Crate1" })
        {
            // Each crate is moved onto the counter and given one frame to register before the next
            // crate.
            GameObject.Find(crate).transform.position = counter.transform.position;
            Engine.Step();
        }
        Assert.Equal("2 out of 2", Text("CrateCount"));
        Assert.Equal("All the crates are home!", Text("CratesDone"));
        Assert.True(counter.star.gameObject.activeSelf);
        Assert.Contains("Race 1: Time ran out on gem 1", r.EventLog());
    }

    [Fact]
    public void RestingForFiveSecondsPausesPlayTimeAndRestingAtTheExitEndsTheGame()
    {
        // No flap comes until 6 s, so the bird rests from the start and play should pause at about
        // 5 s.
        Runner r = Helpers.Launch("scene:FlapperPrototype", "0 P1Found true", "0 connect", "6 P1LShoulderAbduction 90", "6 P1RShoulderAbduction 90", "6.3 P1LShoulderAbduction 0", "6.3 P1RShoulderAbduction 0");
        r.RunUntil(4.5f);
        Assert.Equal("started", r.Client.GamePlay);
        // The state changes between 4.5 s and 5.5 s, which brackets the five seconds of rest.
        r.RunUntil(5.5f);
        Assert.Equal("paused", r.Client.GamePlay);
        r.RunUntil(6.5f);
        Assert.Equal("resumed", r.Client.GamePlay); // a flap

        r.RunUntil(8);
        Assert.Single(Engine.Lines, l => l.EndsWith("game play resumed")); // once, while flying on
        Put("Exit");
        Engine.Step(); // at rest in it
        Assert.Equal("ended", r.Client.GamePlay);
        Assert.Contains("fadeIn", Object.FindObjectOfType<FlapperGameLogic>().fadeAnim.triggers);
        Assert.Equal(1, PlayerPrefs.GetInt("FlapperData0_starCollected_0")); // the star got on the way up
        r.Run();
        Assert.True(Engine.quit);
        // The whole run, including the exit fade, ends in under 11 s of real time.
        Assert.True(Time.realtimeSinceStartup < 11);
    }
}
