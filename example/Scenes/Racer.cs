/*
 * Builds the three kart scenes from shared helpers that make each object and its prefabs.
 * RacerInfinite has one kart, a camera carrying a scenery generator, and a generator and game
 * logic given coin, obstacle and boost prefabs. Racer2P has two karts, each followed by its own
 * camera, racing to a finish line at y = 200. Racer lays a fixed course of coins and crates before
 * a finish at y = 150. RacerPlace drops copies of the prefabs at track positions, and karts are
 * tagged Player so the pickups' trigger scripts react to them.
 */
using UnityEngine;
using UnityEngine.UI;

// Bootle Kart: RacerInfinite (1P), Racer2P and the Racer track
public static partial class Scenes
{
    public static void RacerInfinite()
    {
        Transform cam = RacerCam("Main Camera").transform;
        cam.gameObject.tag = "MainCamera";
        // As a child of the camera the generator moves with it, and RacerSceneryGenerator spawns a
        // pair of props each time its y gets more than interval past the last spawn.
        RacerSceneryGenerator scenery = Make.Add<RacerSceneryGenerator>(Make.Go("SceneryGenerator", cam));
        // setNum indexes this array, so set 0 is Trees, 1 is Houses and 2 is Rocks.
        scenery.setPieces = new[] { RacerProp("Trees", Color.green), RacerProp("Houses", new Color(0.5f, 0.5f, 0.5f)), RacerProp("Rocks", Color.black) };

        RacerControl kart = RacerKart("Kart", 1, 0);
        Make.Add<RacerInfiniteGenerator>(Make.Go("Generator"), g =>
        {
            g.coinPrefab = RacerCoinPrefab();
            g.bushPrefab = RacerObstaclePrefab("Bush", new Color(0, 0.5f, 0), false);
            g.cratePrefab = RacerObstaclePrefab("Crate", new Color(0.6f, 0.4f, 0.2f), false);
            // The moving variants differ from bush and crate only by the Animator that
            // RacerObstaclePrefab adds when moving is true.
            g.movingPrefab = RacerObstaclePrefab("MovingBush", new Color(0, 0.5f, 0), true);
            g.movingCratePrefab = RacerObstaclePrefab("MovingCrate", new Color(0.6f, 0.4f, 0.2f), true);
            g.boostPrefab = RacerBoostPrefab();
            g.player = kart;
        });

        Transform ui = Make.Go("Canvas").transform;
        Make.Add<RacerInfiniteGameLogic>(Make.Go("GameLogic"), l =>
        {
            l.trackPieces = new[] { RacerTrack("Track"), RacerTrack("Verge") };
            l.playerControl = kart;
            l.scoreText = Make.Text("ScoreText", ui, "Score: 0");
            l.hiScoreText = Make.Text("HiScoreText", ui);
            l.healthBarImage = Make.Ui<Image>("HealthBar", ui);
            l.completedText = Make.Text("CompletedText", ui);
            l.failedText = Make.Text("FailedText", ui);
            l.heartImages = RacerHearts(ui);
            l.introPanel = Make.Add<Animator>(Make.Go("IntroPanel", ui));
            // The fade group starts at alpha 1, fully opaque, as it does in all three scenes.
            l.fadeCG = Make.Ui<CanvasGroup>("Fade", ui, g => g.alpha = 1);
            l.levelCompleteSfx = Make.Clip("level complete", 2);
            l.cheeringSfx = Make.Clip("cheering", 3);
            l.failSfx = Make.Clip("fail", 2);
            l.introMusic = Make.Clip("racer intro", 4);
            l.loopMusic = Make.Clip("racer loop", 30);
            l.silence = Make.Clip("silence", 1);
            l.hiscoreParticles = Make.Prefab(Make.Add<ParticleSystem>(Make.Go("HiscoreParticles"))).transform;
        });
    }

    public static void Racer2P()
    {
        // Kart 1 starts at x = -2 in red and kart 2 at x = 2 in blue; both arrays keep player
        // order.
        RacerControl[] karts = { RacerKart("Kart1", 1, -2), RacerKart("Kart2", 2, 2) };
        // Passing a kart makes RacerCam add a RacerCamera that follows it with yOffset -3; the
        // one-player scenes pass none, so their camera stays at (0, 3, -10).
        Transform[] cameras = { RacerCam("Camera1", karts[0]).transform, RacerCam("Camera2", karts[1]).transform };
        // One boost at (0, 60) and one crate at (4, 100), both before the finish at y = 200.
        RacerPlace(RacerBoostPrefab(), 0, 60);
        RacerPlace(RacerObstaclePrefab("Crate", new Color(0.6f, 0.4f, 0.2f), false), 4, 100);

        Transform ui = Make.Go("Canvas").transform;
        Make.Add<Racer2PlayerLogic>(Make.Go("GameLogic"), l =>
        {
            l.finishLine = Make.Go("FinishLine", null, 0, 200).transform;
            l.playerControl = karts;
            l.cameras = cameras;
            l.scoreText = Make.Text("ScoreText", ui);
            l.playerWinsText = new[] { Make.Text("P1WinsText", ui, "Player 1 Wins!"), Make.Text("P2WinsText", ui, "Player 2 Wins!") };
            l.countdownText = Make.Text("CountdownText", ui);
            // A 20 by 400 bar; the racer icons are made its children.
            l.trackProgress = Make.Ui<Image>("TrackProgress", ui, i => i.rectTransform.sizeDelta = new Vector2(20, 400));
            l.racerIcon = new[] { Make.Ui<Image>("RacerIcon1", l.trackProgress.transform), Make.Ui<Image>("RacerIcon2", l.trackProgress.transform) };
            l.fadeCG = Make.Ui<CanvasGroup>("Fade", ui, g => g.alpha = 1);
            l.introMusic = Make.Clip("racer intro", 4);
            l.loopMusic = Make.Clip("racer loop", 30);
            l.countdownSfx1 = Make.Clip("beep", 0.3f);
            l.countdownSfx2 = Make.Clip("go", 0.6f);
        });
    }

    public static void Racer()
    {
        // Component.tag sets the tag of the camera's GameObject, making it the camera Camera.main
        // finds.
        RacerCam("Main Camera").tag = "MainCamera";
        RacerControl kart = RacerKart("Kart", 1, 0);
        Transform coin = RacerCoinPrefab(), crate = RacerObstaclePrefab("Crate", new Color(0.6f, 0.4f, 0.2f), false);
        // Coins at y = 30, 40 and 50 for i = 0, 1, 2, all at x = 0.
        for (int i = 0; i < 3; i++) RacerPlace(coin, 0, 30 + 10 * i);
        // Crates follow at (0, 80), (4, 100) and (4, 120), the last 30 units short of the finish
        // line at 150.
        RacerPlace(crate, 0, 80);
        RacerPlace(crate, 4, 100);
        RacerPlace(crate, 4, 120);

        Transform ui = Make.Go("Canvas").transform;
        Make.Add<RacerGameLogic>(Make.Go("GameLogic"), l =>
        {
            l.finishLine = Make.Go("FinishLine", null, 0, 150).transform;
            l.playerControl = kart;
            l.scoreText = Make.Text("ScoreText", ui, "Score: 0");
            l.hiScoreText = Make.Text("HiScoreText", ui);
            l.timerText = Make.Text("TimerText", ui);
            l.healthBarImage = Make.Ui<Image>("HealthBar", ui);
            l.completedText = Make.Text("CompletedText", ui, "Completed!");
            l.failedText = Make.Text("FailedText", ui, "Failed!");
            l.trackProgress = Make.Ui<Image>("TrackProgress", ui, i => i.rectTransform.sizeDelta = new Vector2(20, 400));
            l.racerIcon = Make.Ui<Image>("RacerIcon", l.trackProgress.transform);
            l.heartImages = RacerHearts(ui);
            l.fadeCG = Make.Ui<CanvasGroup>("Fade", ui, g => g.alpha = 1);
            l.levelCompleteSfx = Make.Clip("level complete", 2);
            l.failSfx = Make.Clip("fail", 2);
        });
    }

    /// <summary>The scene the track ends in: no script of src/ belongs to it, the globals stay.</summary>
    public static void RacerTitle() { }

    static RacerControl RacerKart(string name, int player, float x)
    {
        GameObject kart = Make.Go(name, null, x, 0);
        // RacerObstacle and RacerPowerup check for this tag before calling
        // GetComponent<RacerControl>, so an untagged kart passes through them.
        kart.tag = "Player";
        Make.SpriteRenderer(kart, player == 1 ? Color.red : Color.blue);
        // gravityScale 0 keeps the body from accelerating along the track's y axis; angularDrag 8
        // damps spinning.
        Make.Add<Rigidbody2D>(kart, b => { b.gravityScale = 0; b.angularDrag = 8; });
        Make.Add<BoxCollider2D>(kart, c => c.size = new Vector2(1, 1.6f));
        Make.Loop(kart, "engine", 2, 1);
        Make.Loop(kart, "tyres", 2, 0);
        Make.Add<Animator>(kart);
        GameObject driver = Make.Go("Driver", kart.transform);
        return Make.Add<RacerControl>(kart, c =>
        {
            c.playerNum = player;
            c.topSpeed = 10;
            c.windPtcls = Make.Add<ParticleSystem>(Make.Go("Wind", kart.transform, 0, 1));
            // Fire emitters 0.3 to either side at y = -1 relative to the kart, and the wind
            // emitter at y = +1.
            c.fireyPtcls = new[] { Make.Add<ParticleSystem>(Make.Go("FireL", kart.transform, -0.3f, -1)), Make.Add<ParticleSystem>(Make.Go("FireR", kart.transform, 0.3f, -1)) };
            c.driver = driver.transform;
            c.injuryAnim = Make.Add<Animator>(driver);
            c.crashSfx = Make.Clip("crash", 1);
            c.carsplosion = Make.Prefab(Make.Add<ParticleSystem>(Make.Go("Carsplosion"))).transform;
        });
    }

    static Camera RacerCam(string name, RacerControl target = null)
    {
        GameObject cam = Make.Go(name);
        cam.transform.position = new Vector3(0, 3, -10);
        // Only a camera with a target gets RacerCamera; the Camera component is added last and
        // returned in both cases.
        if (target) Make.Add<RacerCamera>(cam, c => { c.target = target.transform; c.yOffset = -3; });
        return Make.Add<Camera>(cam);
    }

    static Transform RacerTrack(string name)
    {
        GameObject track = Make.Go(name);
        Make.SpriteRenderer(track, new Color(0.5f, 0.5f, 0.5f));
        // Scaled to 10 by 30 units, so each piece covers 30 units along y.
        track.transform.localScale = new Vector3(10, 30, 1);
        return track.transform;
    }

    static Image[] RacerHearts(Transform ui)
    {
        Image[] hearts = new Image[4];
        for (int i = 0; i < 4; i++) hearts[i] = Make.Ui<Image>("Heart" + (i + 1), ui);
        return hearts;
    }

    static void RacerPlace(Transform prefab, float x, float y)
    {
        // The copy gets identity rotation at z = 0, and the prefab stays as the template for
        // further copies.
        Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
    }

    static Transform RacerProp(string name, Color colour)
    {
        GameObject prop = Make.Go(name);
        Make.SpriteRenderer(prop, colour);
        return Make.Prefab(prop).transform;
    }

    static Transform RacerCoinPrefab()
    {
        GameObject coin = Make.Go("Coin");
        Make.SpriteRenderer(coin, Color.yellow);
        // A trigger, so a kart overlaps the coin instead of bouncing off it.
        Make.Add<CircleCollider2D>(coin, c => { c.isTrigger = true; c.radius = 0.5f; });
        Make.Add<RacerCoin>(coin, c => { c.impactSfx = Make.Clip("coin", 0.5f); c.impactPtcls = Make.Particles("CoinSparkle"); });
        Make.Add<RacerGrowFromZero>(coin);
        return Make.Prefab(coin).transform;
    }

    static Transform RacerObstaclePrefab(string name, Color colour, bool moving)
    {
        GameObject ob = Make.Go(name);
        Make.SpriteRenderer(ob, colour);
        Make.Add<BoxCollider2D>(ob, c => { c.isTrigger = true; c.size = new Vector2(1.5f, 1.5f); });
        // damage 25 matches RacerObstacle's field default and the 25 that RacerMissile and
        // RacerRandomPowerup pass to Damage.
        Make.Add<RacerObstacle>(ob, o => { o.damage = 25; o.impactSfx = Make.Clip("smash", 0.5f); o.impactPtcls = Make.Particles("Debris"); });
        if (moving) Make.Add<Animator>(ob); // its side-to-side animation
        return Make.Prefab(ob).transform;
    }

    static Transform RacerBoostPrefab()
    {
        GameObject boost = Make.Go("Boost");
        Make.SpriteRenderer(boost, new Color(0, 1, 1));
        Make.Add<BoxCollider2D>(boost, c => { c.isTrigger = true; c.size = new Vector2(1.5f, 1.5f); });
        // speedUp 4 replaces RacerPowerup's default of 1 for every boost in these scenes.
        Make.Add<RacerPowerup>(boost, p => p.speedUp = 4);
        return Make.Prefab(boost).transform;
    }
}
