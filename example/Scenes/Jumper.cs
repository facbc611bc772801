/*
 * Builds the Jumper scene: the player with a trail and a platform sensor, a following camera, one
 * fixed level platform, the canvas UI and game logic, and generators for platforms, baddies and
 * airships. The platform, baddie and airship objects are made as templates and turned into prefabs
 * for the generators. The level platform is both placed once in the scene and given to GameLogic.
 * Objects used by more than one builder, such as the camera's JumperCamera and the light sprites,
 * are kept in locals so each user gets the same instance.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Astro Bootle (ASTRO_BOOTLE): the player bounces up platforms, Space holds the rocket.</summary>
    public static void Jumper()
    {
        GameObject player = Make.Go("Player", null, 0, -4);
        Make.SpriteRenderer(player, Color.white);
        Make.Add<Animator>(player);
        ParticleSystem trail = Make.Add<ParticleSystem>(Make.Go("Trail", player.transform));
        Make.Add<JumperControl>(player, c => c.trailPtcls = trail);
        // The sensor is a child half a unit below the player's centre.
        Make.Add<JumperSensor>(Make.Go("PlatformSensor", player.transform, 0, -0.5f));

        GameObject cam = Make.Go("Main Camera");
        cam.tag = "MainCamera";
        Make.Add<Camera>(cam);
        // The JumperCamera is kept in follow so GameLogic below receives this same component.
        JumperCamera follow = Make.Add<JumperCamera>(cam, c => c.target = player.transform);

        // The level platform is 10 wide; one copy is placed at y -5.3, below the player at y -4,
        // and the prefab itself also goes to GameLogic.
        GameObject level = JumperPlatformPrefab("LevelPlatform", 10, new Color(0.5f, 0.5f, 0.5f), false);
        Object.Instantiate(level, new Vector3(0, -5.3f, 0), Quaternion.identity);

        Transform canvas = Make.Go("Canvas").transform;
        Make.Text("ScoreText", canvas);
        GameObject handTutorial = Make.Go("HandTutorial", canvas);
        // HandTutorial starts hidden, while HandRestTutorial starts shown.
        handTutorial.SetActive(false);
        GameObject handRest = Make.Go("HandRestTutorial", canvas);
        GameObject lights = Make.Go("LightGroup", canvas);
        // The light starts on the first of the three sprites, and GameLogic gets the same array.
        Sprite[] lightsOn = { Make.Sprite("LightRed"), Make.Sprite("LightAmber"), Make.Sprite("LightGreen") };
        Image light = Make.Ui<Image>("Light", lights.transform, i => i.sprite = lightsOn[0]);
        GameObject tryAgain = Make.Go("TryAgain", canvas);
        Make.Add<JumperUIManager>(tryAgain, u =>
        {
            u.tryAgainPanel = Make.Ui<CanvasGroup>("TryAgainPanel", tryAgain.transform, g => g.alpha = 0);
            u.tryAgainTimer = Make.Ui<Image>("TryAgainTimer", tryAgain.transform);
        });

        Make.Add<JumperGameLogic>(Make.Go("GameLogic"), g =>
        {
            g.hiScoreText = Make.Text("HiScoreText", canvas);
            g.summaryText = Make.Text("SummaryText", canvas);
            g.followCamera = follow;
            g.fadeCG = Make.Ui<CanvasGroup>("Fade", canvas);
            g.baddiePtcls = Make.Particles("BaddiePtcls");
            g.baddieSfx = Make.Clip("baddie", 0.5f);
            // The intro clips, loop clips and music heights each hold two entries; the heights are
            // 0 and 50.
            g.introMusic = new[] { Make.Clip("intro 1", 2), Make.Clip("intro 2", 2) };
            g.loopMusic = new[] { Make.Clip("loop 1", 20), Make.Clip("loop 2", 20) };
            g.musicHeights = new[] { 0, 50 };
            g.handTutorial = handTutorial;
            g.handRestTutorial = handRest;
            g.handRestText = Make.Text("HandRestText", handRest.transform);
            g.handText = Make.Text("HandText", handTutorial.transform);
            g.handTutorialImage = Make.Ui<RawImage>("HandImage", handTutorial.transform);
            g.LightGroup = lights;
            g.Light = light;
            g.LightOnSprites = lightsOn;
            g.LevelPlatform = level;
            g.loseSfx = Make.Clip("lose");
            g.winSfx = Make.Clip("win");
            g.exitSfx = Make.Clip("exit");
            g.restartSfx = Make.Clip("restart");
            // Unlike the other sounds, rocketSfx is an AudioSource on its own object rather than a
            // clip.
            g.rocketSfx = Make.Audio(Make.Go("RocketSfx"), "rocket", 10);
        });

        Make.Add<JumperPlatformGenerator>(Make.Go("PlatformGenerator"), p =>
        {
            // Normal platforms are green and breakable ones red, both 2 wide.
            p.normalPlatform = JumperPlatformPrefab("Platform", 2, Color.green, false).transform;
            p.brokenPlatform = JumperPlatformPrefab("BrokenPlatform", 2, Color.red, true).transform;
            p.baddie = Baddie("Baddie");
            p.movingBaddie = Baddie("MovingBaddie");
        });

        GameObject airship = Make.Go("Airship");
        Make.SpriteRenderer(airship, new Color(0.5f, 0.5f, 0.5f));
        Make.Add<JumperAirship>(airship);
        Make.Add<JumperAirshipGenerator>(Make.Go("AirshipGenerator"), a =>
        {
            a.player = player.transform;
            a.airships = new[] { Make.Prefab(airship).transform };
            a.minY = 20;
        });

        Make.Add<JumperTrackHeight>(Make.Go("HeightTracker"), t => t.target = player.transform);
    }

    /// <summary>
    /// Scales the platform to width by 0.3; only breakable platforms get particles, named after the
    /// platform, and a break sound.
    /// </summary>
    static GameObject JumperPlatformPrefab(string name, float width, Color colour, bool breakable)
    {
        GameObject p = Make.Go(name);
        p.transform.localScale = new Vector3(width, 0.3f, 1);
        Make.SpriteRenderer(p, colour);
        Make.Add<BoxCollider2D>(p);
        Make.Add<JumperPlatform>(p, j =>
        {
            j.breakable = breakable;
            if (breakable) { j.ptcls = Make.Particles(name + "Ptcls"); j.breakSfx = Make.Clip("break", 0.5f); }
        });
        return Make.Prefab(p);
    }

    /// <summary>
    /// A baddie carries only the Baddie tag and a renderer, with no collider or script added here.
    /// </summary>
    static Transform Baddie(string name)
    {
        GameObject b = Make.Go(name);
        b.tag = "Baddie";
        Make.SpriteRenderer(b, new Color(1, 0, 1));
        return Make.Prefab(b).transform;
    }
}
