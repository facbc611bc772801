/*
 * These tests drive the Power Washer calibration scene. Start puts both hands below the mid spine
 * and sets their screen positions, and each test adds its own timed moves. Progress is read from
 * the private _calibrationState, and the other private fields show which hand leads, how much
 * paint remains and whether the first window counts as cleaned. The full run from an example input
 * file must log its steps in order and end with the fader fully opaque.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Power Washer
public class PowerWasherTests
{
    /// <summary>
    /// Walks up from the test binary's folder until example/input holds the file. If it is never
    /// found, d.Parent becomes null and the loop throws.
    /// </summary>
    static string[] InputFile(string name)
    {
        DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(d.FullName, "example", "input", name))) d = d.Parent;
        return File.ReadAllLines(Path.Combine(d.FullName, "example", "input", name));
    }

    /// <summary>
    /// Absolute hands at y 0.8 sit below the mid spine at 1; both screen hand positions start at
    /// (0, -454).
    /// </summary>
    static readonly string[] Start = { "0 P1Found true", "0 P1AbsMidSpine 0 1 2", "0 P1AbsRHand 0.3 0.8 2", "0 P1AbsLHand -0.3 0.8 2",
        "0 P1RHand 0 -454", "0 P1LHand 0 -454", "0 connect" };

    static Runner Launch(params string[] more) { return Helpers.Launch("POWER_WASHER", Start.Concat(more).ToArray()); }

    static PowerWasherSceneManager Manager { get { return UnityEngine.Object.FindObjectOfType<PowerWasherSceneManager>(); } }

    [Fact]
    public void BothHandsCleanTheWindowsCatchTheBootlesAndTheMaximaPerSideAreLoggedBeforeTheEnd()
    {
        Runner r = Helpers.Launch("POWER_WASHER", InputFile("powerwasher-bothhands.txt"));
        r.Run();
        // One array entry per log line, for the ordered search below.
        string[] log = r.EventLog().Split('\n');
        string[] steps = { "detected as right", "Window cleaned: 0.00%", "First bootle caught", "Start second hand", "switched hands. Left",
            "Window cleaned: 6.43%", "used right hand first", "Right: Max Reach: 0.620 Max Shoulder Abduction: 75.000 Max Shoulder Flexion: 95.000 Max Elbow Extension 170.000 Min Elbow Flexion 120.000",
            "Left: Max Reach: 0.550 Max Shoulder Abduction: 50.000 Max Shoulder Flexion: 70.000 Max Elbow Extension 160.000 Min Elbow Flexion 140.000",
            "Second bootle caught", "PlayerCalibrationSceneManager complete" };
        // Each step is searched from the line of the previous match, so the steps must appear in
        // this order. Because at is not advanced past the match, two steps may share one line.
        int at = 0;
        foreach (string s in steps)
        {
            int i = Array.FindIndex(log, at, l => l.Contains(s));
            Assert.True(i >= 0, "missing after line " + at + ": " + s);
            at = i;
        }
        Assert.True(Engine.quit);
        // An alpha of 1 means the fader fully covers the scene at the end.
        Assert.Equal(1f, Manager.sceneFader.GetComponent<Renderer>().material.color.a);
    }

    /// <summary>
    /// The state is read as an object; ToString gives its name.
    /// </summary>
    static string State(PowerWasherSceneManager m) { return Helpers.Get<object>(m, "_calibrationState").ToString(); }

    static bool Cleaned(PowerWasherSceneManager m) { return Helpers.Get<bool>(m, "_firstWindowCleaned"); }

    [Fact]
    public void TheFirstHandIsTheOneMovingAboveTheMidSpine()
    {
        // the right hand waves below the mid spine, the left above it
        Runner r = Launch("11 P1AbsRHand 0.6 0.8 2", "11 P1AbsLHand -0.6 1.3 2", "11.5 P1AbsRHand 0.3 0.8 2", "11.5 P1AbsLHand -0.3 1.3 2",
            "12 P1LHand 100 50");
        r.RunUntil(12.5f);
        // Only the left hand is above the mid spine (1.3 > 1) and moving, so it becomes the first
        // hand. The right hand's wave below doesn't count.
        Assert.Equal("FirstHand", State(Manager));
        Assert.False(Helpers.Get<bool>(Manager, "_rightHandActive"));
        // The sponge takes the left hand's screen position, set at 12 s.
        Assert.Equal(new Vector3(100, 50, 0), Manager.sponge.transform.position);
        Assert.Equal(1, Manager.sponge.transform.localScale.x);

        // raised but still: no hand yet
        r = Launch("5 P1AbsRHand 0.3 1.3 2", "5 P1AbsLHand -0.3 1.3 2");
        // Both hands are raised at 5 s but never move, so detection is still waiting at 13 s.
        r.RunUntil(13);
        Assert.Equal("FirstHandDetection", State(Manager));
    }

    /// <summary>
    /// The right hand rises above the mid spine at 11 s and moves sideways at 11.5 s, making it the
    /// first hand.
    /// </summary>
    static readonly string[] RightWaves = { "11 P1AbsRHand 0.3 1.3 2", "11.5 P1AbsRHand 0.6 1.3 2" };

    [Fact]
    public void SpongeStrokesLowerThePaintAndTheWindowIsCleanedAtTheMinimumTheTimeLimitOrWhenItStalls()
    {
        // the checks run from 9.76 s. One stroke, then still: a 20 x 20 brush of the 60 x 35 paint map is cleared;
        // at the second 5 s check the cleaning has stalled
        Runner r = Launch(RightWaves.Concat(new[] { "13 P1RHand -400 -150", "13.5 P1RHand 0 -454" }).ToArray());
        r.RunUntil(14);
        // One brush clears 20 x 20 = 400 of the 60 x 35 = 2100 paint cells, leaving 1 - 400/2100 ≈
        // 0.810.
        Assert.Equal(1 - 400f / 2100, Manager.paintHandler.GetPaintLevel(), 3);
        r.RunUntil(19.7f);
        Assert.False(Cleaned(Manager));
        r.RunUntil(19.8f);
        Assert.True(Cleaned(Manager));
        // The amount stored is the share cleared, 400/2100 ≈ 0.190.
        Assert.Equal(400f / 2100, Helpers.Get<float>(Manager, "_firstWindowCleanAmount"), 3);

        // the same stroke with a minimum above what is left
        r = Launch(RightWaves.Concat(new[] { "13 P1RHand -400 -150" }).ToArray());
        r.RunUntil(1);
        // Set at 1 s, before the stroke at 13 s.
        Manager.minCleanPercentage = 0.85f;
        r.RunUntil(12.9f);
        Assert.False(Cleaned(Manager));
        // The window counts as cleaned just after the stroke, without waiting for a 5 s check.
        r.RunUntil(13.1f);
        Assert.True(Cleaned(Manager));

        // no stroke at all: the paint stays over 90%, so only the time limit ends it
        r = Launch(RightWaves);
        r.RunUntil(39.7f);
        Assert.False(Cleaned(Manager));
        r.RunUntil(39.8f);
        Assert.True(Cleaned(Manager));
        // With no stroke, the stored clean amount is 0.
        Assert.Equal(0, Helpers.Get<float>(Manager, "_firstWindowCleanAmount"));
    }

    [Fact]
    public void ABootleTouchedByTheHandIsCapturedAndHiddenOnlyIfCapturable()
    {
        Runner r = Launch();
        r.RunUntil(1);
        PowerWasherSceneManager m = Manager;
        // Time advances 0.1 s at a time until the first bootle appears, with a 60 s limit so a
        // stuck state fails rather than loops.
        m.minCleanPercentage = 1; // the window counts as clean at once
        while (State(m) != "FirstBootle" && Time.realtimeSinceStartup < 60) r.RunUntil(Time.realtimeSinceStartup + 0.1f);

        BootleController painter = m.painterBootleControllers[0].GetComponent<BootleController>();
        MoveHand(r, painter.transform.position);
        Assert.True(painter.visible); // no EnableBootleCapture
        Assert.Equal(Vector3.one, painter.transform.localScale);

        BootleController bootle = m.bootle1Controller;
        Assert.True(bootle.visible);
        // A capturable bootle touched by the hand is hidden and scaled to zero.
        MoveHand(r, bootle.transform.position);
        Assert.False(bootle.visible);
        Assert.Equal(Vector3.zero, bootle.transform.localScale);
        Transform hand = GameObject.Find("Hand").transform;
        // Reappearing 400 units to the side makes it visible again after one step.
        bootle.ApparateBootle(hand.position + new Vector3(400, 0, 0)); // made to reappear beside the hand
        Engine.Step();
        Assert.True(bootle.visible);
        bootle.transform.position = hand.position;
        Engine.Step();
        Assert.False(bootle.visible); // touched again: captured again
        // Two seconds after the capture, the first bootle is deactivated and the second one is
        // shown.
        r.RunUntil(Time.realtimeSinceStartup + 2);
        Assert.False(bootle.gameObject.activeSelf);
        Assert.True(m.bootle2Controller.visible);
    }

    /// <summary>
    /// Sets both screen hand positions to the target, so whichever hand was chosen touches it, then
    /// runs 0.1 s.
    /// </summary>
    static void MoveHand(Runner r, Vector3 to)
    {
        r.Client.P1RHand = r.Client.P1LHand = to;
        r.RunUntil(Time.realtimeSinceStartup + 0.1f);
    }
}
