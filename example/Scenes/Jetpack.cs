/*
 * Builds the Jetpack scene: a player without gravity, a tracking camera carrying the background
 * generator, the UI and game logic, and obstacle, powerup and corridor templates that go to the
 * corridor generator as prefabs. Order matters wherever one builder reads an earlier result: the
 * player's controls must exist before GameLogic fetches them, and the score texts must exist
 * before animators are put on them.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Jetpack Bootle: the player flies a corridor of ceiling and floor pieces past obstacles.</summary>
    public static void JetpackSingleplayer()
    {
        GameObject player = Make.Go("Player", null, 0, -3);
        player.tag = "Player";
        Make.SpriteRenderer(player, Color.white);
        // With gravity off, the player moves only under forces applied to it; drag 5 damps that
        // motion and freezeRotation stops it spinning.
        Make.Add<Rigidbody2D>(player, b => { b.gravityScale = 0; b.drag = 5; b.freezeRotation = true; });
        Make.Add<BoxCollider2D>(player, c => c.size = new Vector2(0.8f, 0.8f));
        Make.Loop(player, "rocket", 2, 0);
        // Jetpack sits 0.4 left of the player and Fire half a unit below the jetpack, so both move
        // with the player as children.
        GameObject jetpack = Make.Go("Jetpack", player.transform, -0.4f, 0);
        GameObject fire = Make.Go("Fire", jetpack.transform, 0, -0.5f);
        GameObject death = Make.Go("DeathParticles");
        Make.Add<ParticleSystem>(death);
        Make.Add<JetpackPlayerControls>(player, p =>
        {
            // The fire's particle system is created inside this lambda, and the jetpack's renderer
            // is created as it is assigned.
            p.firePtcls = new[] { Make.Add<ParticleSystem>(fire) };
            p.deadMaterial = new PhysicsMaterial2D { bounciness = 0.5f };
            p.deathParticles = Make.Prefab(death).transform;
            p.jetpackSprite = Make.SpriteRenderer(jetpack, new Color(0.5f, 0.5f, 0.5f));
        });

        GameObject cam = Make.Go("Main Camera", null, 0, 0);
        cam.tag = "MainCamera";
        Make.Add<Camera>(cam);
        Make.Add<JetpackTrackingCamera>(cam, t => t.target = player.transform);
        // As a child of the camera, placed 10 units to its right, the background generator moves
        // with the camera.
        GameObject bgGen = Make.Go("BackgroundGenerator", cam.transform, 10, 0);
        Make.Add<JetpackBackgroundGenerator>(bgGen, g => g.bgPieces = new[] { Background("Hills", 0.5f), Background("Clouds", 0.8f) });

        GameObject hiLine = Make.Go("HiScoreLine");
        // The hi-score line is a thin 0.1 by 8 marker, and GameLogic gets its transform.
        Make.SpriteRenderer(hiLine, Color.yellow).transform.localScale = new Vector3(0.1f, 8, 1);

        GameObject canvas = Make.Go("Canvas");
        CanvasGroup tryAgain = Make.Ui<CanvasGroup>("TryAgainPanel", canvas.transform, g => g.alpha = 0);
        Make.Text("TryAgainText", tryAgain.transform, "Raise your hand to try again");
        Make.Add<JetpackUIManager>(Make.Go("UIManager", canvas.transform), u =>
        {
            u.distanceText = Make.Text("DistanceText", canvas.transform, "Score: 0");
            u.hiScoreText = Make.Text("HiScoreText", canvas.transform);
            u.finalScoreText = Make.Text("FinalScoreText", canvas.transform);
            u.tryAgainPanel = tryAgain;
            // The try-again timer starts full, at fill 1.
            u.tryAgainTimer = Make.Ui<Image>("TryAgainTimer", tryAgain.transform, i => i.fillAmount = 1);
            u.fadeAnim = Make.Ui<Animator>("Fade", canvas.transform);
            // These animators go straight onto the text objects assigned just above, so those two
            // texts must be set first.
            u.scoreAnim = u.distanceText.gameObject.AddComponent<Animator>();
            u.summaryAnim = u.finalScoreText.gameObject.AddComponent<Animator>();
        });

        Make.Add<JetpackGameLogic>(Make.Go("GameLogic"), g =>
        {
            // GetComponent finds the controls because they were added to the player earlier;
            // moving this builder above that one would leave player null.
            g.player = player.GetComponent<JetpackPlayerControls>();
            g.hiScoreLine = hiLine.transform;
            g.introMusic = Make.Clip("jetpack intro", 4);
            g.loopMusic = Make.Clip("jetpack loop", 30);
            g.exitSfx = Make.Clip("exit");
            g.restartSfx = Make.Clip("restart");
            g.summarySfx = Make.Clip("summary");
            g.hiScoreSfx = Make.Clip("hi score");
        });

        GameObject obstacle = Make.Go("Obstacle");
        Make.SpriteRenderer(obstacle, Color.red).transform.localScale = new Vector3(1, 3, 1);
        Make.Add<BoxCollider2D>(obstacle, c => c.isTrigger = true);
        Make.Add<JetpackObstacle>(obstacle);
        // ScoreZone sits one unit right of the obstacle, as the obstacle's x scale is 1, while the
        // obstacle's y scale of 3 triples its height.
        GameObject zone = Make.Go("ScoreZone", obstacle.transform, 1, 0);
        Make.Add<BoxCollider2D>(zone, c => { c.isTrigger = true; c.size = new Vector2(0.2f, 6); }); // 18 high when scaled: the corridor at any obstacle height
        Make.Add<JetpackScoreZone>(zone, z => z.scoreSfx = Make.Clip("score", 0.3f));

        GameObject powerup = Make.Go("Powerup");
        Make.SpriteRenderer(powerup, new Color(0, 1, 1));
        Make.Add<BoxCollider2D>(powerup, c => c.isTrigger = true);
        GameObject fx = Make.Go("CollectedFX");
        Make.Add<ParticleSystem>(fx);
        Make.Add<JetpackPowerup>(powerup, p => { p.collectedFX = Make.Prefab(fx).transform; p.collectedSfx = Make.Clip("powerup"); });

        Make.Add<JetpackCorridorGenerator>(Make.Go("CorridorGenerator"), g =>
        {
            g.player = player.transform;
            g.ceilingPiece = Piece("Ceiling");
            g.floorPiece = Piece("Floor");
            g.obstacle = Make.Prefab(obstacle).transform;
            g.powerup = Make.Prefab(powerup).transform;
            g.chunkSize = 3;
        });
    }

    /// <summary>
    /// Corridor pieces are grey, 3 wide and 1 high, with a collider, and are returned as prefab
    /// transforms.
    /// </summary>
    static Transform Piece(string name)
    {
        GameObject piece = Make.Go(name);
        Make.SpriteRenderer(piece, new Color(0.5f, 0.5f, 0.5f)).transform.localScale = new Vector3(3, 1, 1);
        Make.Add<BoxCollider2D>(piece);
        return Make.Prefab(piece).transform;
    }

    /// <summary>
    /// Each background is 3 by 8 and carries its own parallax amount: 0.5 for Hills and 0.8 for
    /// Clouds, as passed above.
    /// </summary>
    static Transform Background(string name, float parallax)
    {
        GameObject bg = Make.Go(name);
        Make.SpriteRenderer(bg, new Color(0.3f, 0.5f, 0.8f)).transform.localScale = new Vector3(3, 8, 1);
        Make.Add<JetpackParallax>(bg, p => p.parallaxAmount = parallax);
        return Make.Prefab(bg).transform;
    }
}
