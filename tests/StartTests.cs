/*
 * xUnit tests that start the game with Helpers.Launch, passing a scene name and timed input lines
 * written as a time in seconds, a command and its arguments. Each test then advances simulated
 * time with RunUntil or Engine.Step and checks shared state: the Runner's Client, the KinectData
 * and SoundManager singletons, the Pauser in the scene and the active scene index. The tests cover
 * the event log, the interface handshake and scene choice, pausing and resuming, body queries and
 * sound.
 */
using System.IO;
using System.Linq;
using BBBInterface;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Launch, pause, body queries, event log, sound
public class StartTests
{
    [Fact]
    public void EventLogIsACsvWithSyncAndEachEventFlushedByClose()
    {
        Runner r = Helpers.Launch("scene:Init");
        GlobalLogger.logger.Log("first event");
        Engine.Step();
        GlobalLogger.logger.Log("second event");
        // Each line is trimmed after splitting on '\n', so a trailing '\r' from Windows line
        // endings does not break the comparison.
        string[] lines = r.EventLog().Trim().Split('\n').Select(l => l.Trim()).ToArray();
        // The second event follows one Engine.Step, so a step is expected to advance the logged
        // time from 0.000 to 0.020.
        Assert.Equal(new[] { "Time,Event", "0.000,Sync", "0.000,first event", "0.020,second event" }, lines);
        Assert.NotEmpty(Directory.GetFiles(Path.Combine(Application.dataPath, "Logs"), "*-Events.csv"));
    }

    [Fact]
    public void LaunchWaitsForTheInterfaceThenSendsSettingsAndLoadsTheSceneForThePlayers()
    {
        Runner r = Helpers.Launch("OTHER", "0 P1Found true", "1 connect");
        // The connect line is scripted at 1 s, so at 0.9 s no settings may have gone out and okGo
        // is still false.
        r.RunUntil(0.9f);
        Assert.Equal(0, r.Client.SettingsSent);
        Assert.False(KinectData.instance.okGo);
        r.RunUntil(1.5f);
        Assert.Equal(1, r.Client.SettingsSent);
        Assert.True(KinectData.instance.okGo);
        // With one player the game loads build index 1; the next launch scripts two players and
        // expects index 2.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        r = Helpers.Launch("OTHER", "0 NumPlayers 2", "0 connect");
        r.RunUntil(0.5f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);

        r = Helpers.Launch("POWER_WASHER", "0 connect");
        r.RunUntil(0.5f);
        Client c = r.Client;
        // These flags are expected from the POWER_WASHER game choice; the next line lists flags
        // that must stay off.
        Assert.True(c.EnableReachP1 && c.EnableSpineP1 && c.EnableElbowFlexionExtensionP1);
        Assert.False(c.EnableHandP2 || c.EnableLeanP1 || c.EnableShoulderFlexionP2);
        Assert.Contains(Engine.Lines, l => l.Contains("settings sent") && l.Contains("reach P1 True"));
    }

    // two players (a scene without music of its own), P1 lost at 1 s, with music playing
    static Runner StartPaused(bool remindAtOnce, params string[] more)
    {
        // Both shoulders sit at height 0.5 and the right hand starts at 0.2, below them, so the
        // hand raise only happens when a caller scripts it later.
        string[] input = { "0 NumPlayers 2", "0 P2Found true", "0 P1Found true", "0 P1LShoulder 0.3 0.5", "0 P1RShoulder 0.7 0.5", "0 P1RHand 0.7 0.2", "0.1 connect", "1 P1Found false" };
        Runner r = Helpers.Launch("OTHER", input.Concat(more).ToArray());
        // A zero delay makes the no-one-there reminder play as soon as the pause starts, which the
        // first test checks.
        if (remindAtOnce) Object.FindObjectOfType<Pauser>().delayHandRaiseReminder = 0;
        // The second AudioSource on the SoundManager is used as the music channel, matching the
        // loop source in the last test.
        AudioSource music = SoundManager.instance.GetComponents<AudioSource>()[1];
        music.clip = Make.Clip("music", 100);
        music.Play();
        r.RunUntil(3);
        return r;
    }

    [Fact]
    public void PlayerLostPausesAndAHandHeldOverTheShoulderResumes()
    {
        // At 4 s the right hand moves to 0.8, above the 0.5 shoulder height, and must stay there
        // before play resumes.
        Runner r = StartPaused(true, "3 P1Found true", "4 P1RHand 0.7 0.8");
        Pauser p = Object.FindObjectOfType<Pauser>();
        AudioSource music = SoundManager.instance.GetComponents<AudioSource>()[1];
        Assert.True(p.paused);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("paused", r.Client.GamePlay);
        Assert.True(music.isPlaying);
        // Paused music keeps playing but drops to a quarter of its volume; it returns to 1 after
        // resuming.
        Assert.Equal(0.25f, music.volume, 3);
        Assert.True(p.pausedSFX.isPlaying || p.noOneThere.isPlaying);
        Assert.Equal(p.playerViewController.LargeScale, p.playerViewController.transform.localScale);
        Assert.Contains(p.pauseText.text, p.pauseMessages);
        Assert.True(p.noOneThere.isPlaying); // the reminder: no one there

        r.RunUntil(4.3f);
        Assert.True(p.paused); // the hand not yet held for 0.5 s
        r.RunUntil(8);
        Assert.False(p.paused);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1f, music.volume, 3);
        Assert.Equal(p.playerViewController.SmallScale, p.playerViewController.transform.localScale);
        Assert.Equal("resumed", r.Client.GamePlay);
    }

    [Fact]
    public void SpaceResumesAndASecondPlayerLostPausesInTwoPlayerGames()
    {
        // Space is pressed at 5 s and released at 5.1 s, after P1 has been found again at 3 s.
        Runner r = StartPaused(false, "3 P1Found true", "5 key space", "5.1 up space");
        r.RunUntil(8);
        Assert.False(Object.FindObjectOfType<Pauser>().paused);

        r = Helpers.Launch("OTHER", "0 NumPlayers 2", "0 P1Found true", "0 P2Found true", "0.1 connect", "1 P2Found false");
        r.RunUntil(1.5f);
        Assert.True(Object.FindObjectOfType<Pauser>().paused);
    }

    [Fact]
    public void BodyQueriesReadZeroWithoutAPlayerAndTheLeanFallsBackOnMissingMaxima()
    {
        Runner r = Helpers.Launch("scene:Init", "0 P1AbsRHand 0.5 1 2", "0 P1RLean 30");
        r.RunUntil(0.1f);
        KinectData k = KinectData.instance;
        Assert.Equal(Vector3.zero, k.GetHandPosR(1));
        Assert.Equal(0, k.GetLean(1));

        // No step follows, so the queries below read the Client's values as they are set here.
        r.Client.P1Found = true;
        Assert.Equal(new Vector3(0.5f, 1, 2), k.GetHandPosR(1));
        Assert.Equal(1, k.GetNormalisedLean(1)); // 30 / 15 (maxima 0), within -1..1
        r.Client.P1RLean = 7.5f;
        r.Client.P1LeanLMax = r.Client.P1LeanRMax = float.NaN;
        Assert.Equal(0.5f, k.GetNormalisedLean(1), 3); // not a number: 15
        r.Client.P1LeanLMax = 5;
        r.Client.P1LeanRMax = 10;
        // With maxima 5 and 10 the lean 7.5 is divided by 5, giving 1.5, which is clamped to 1.
        Assert.Equal(1, k.GetNormalisedLean(1)); // the smaller maximum
    }

    [Fact]
    public void HandSpeedIsTheDistanceOverEachHalfSecondAndHandsAreAboveTheMidSpineByHeight()
    {
        Runner r = Helpers.Launch("scene:Init", "0 P1Found true", "0 P1AbsMidSpine 0 1 2", "0 P1AbsRHand 0 1.2 2", "0 P1AbsLHand 0 0.8 2",
            "0.8 P1AbsRHand 0.5 1.2 2");
        KinectData.instance.EnableHandSpeed(true);
        r.RunUntil(1.1f);
        KinectData k = KinectData.instance;
        // The right hand moves 0.5 m between 0 and 0.8 s, so over the half second before 1.1 s the
        // speed is 0.5 / 0.5 = 1, checked to one decimal.
        Assert.Equal(1f, k.GetHandSpeedR(1), 1); // 0.5 m in the half second
        Assert.Equal(0, k.GetHandSpeedL(1));
        r.RunUntil(2);
        Assert.Equal(0, k.GetHandSpeedR(1)); // still since
        bool right, left;
        // Mid spine is at height 1, the right hand at 1.2 and the left at 0.8, so only the right
        // hand is above.
        k.IsHandAboveMidSpine(1, out right, out left);
        Assert.True(right);
        Assert.False(left);
    }

    [Fact]
    public void MusicFadesToTheIntroThenTheLoopAndSfxPlayThroughThePrefab()
    {
        Runner r = Helpers.Launch("scene:Init");
        r.RunUntil(0.1f);
        AudioSource[] sources = SoundManager.instance.GetComponents<AudioSource>();
        SoundManager.instance.SetMusic(Make.Clip("intro", 2), Make.Clip("loop", 10));
        r.RunUntil(1.2f);
        Assert.True(sources[0].isPlaying);
        Assert.False(sources[1].isPlaying);
        // The 2 s intro plays on the first source while fading in, so by 1.2 s its volume is still
        // below 0.5.
        Assert.True(sources[0].volume < 0.5f);
        r.RunUntil(3.5f);
        // By 3.5 s the intro has finished and the loop has taken over on the second source at full
        // volume.
        Assert.False(sources[0].isPlaying);
        Assert.True(sources[1].isPlaying);
        Assert.Equal(1, sources[1].volume);

        AudioClip ding = Make.Clip("ding", 0.5f);
        SoundManager.instance.PlaySfx(ding);
        // The sound effect plays on its own AudioSource, found here by its clip.
        AudioSource sfx = Object.FindObjectsOfType<AudioSource>().First(a => a.clip == ding);
        Assert.True(sfx.isPlaying);
        r.RunUntil(7);
        // Unity's equality reports a destroyed object as null, so this checks that the 0.5 s
        // effect's source was removed by 7 s.
        Assert.True(sfx == null); // DestroyAfter removed it
    }
}
