/*
 * Builds the Flapper level in code: a closed box of solid colliders, the bird with its wings,
 * camera and controls, three stars, and the side missions that go with them. The stars are made
 * first and the same three objects are handed to GameLogic, StarHint, the race course and the
 * crate counter, so every part that counts or awards stars refers to one shared set. Gems, course
 * and stars are tied together by these references and by matching numbers such as race 1 and gems
 * 0 to 2. Each helper creates an object and returns the component or transform that the caller
 * wires in.
 */
using UnityEngine;
using UnityEngine.UI;

// Bird Adventure: a small level. The bird starts on the ground at x 0; a star above it; the gem race and the exit
// to the right; the nest with the crate counter, crates, a shroom, a cauldron and a spawner to the left.
public static partial class Scenes
{
    public static void FlapperPrototype()
    {
        // The four solids close the level on every side: the ground spans x -31 to 31 and y -2 to
        // 0, each wall is centred on x ±31 and spans y -1 to 21, and the ceiling sits at y 21.
        FlapperSolid("Ground", 0, -1, 62, 2);
        FlapperSolid("LeftWall", -31, 10, 2, 22);
        FlapperSolid("RightWall", 31, 10, 2, 22);
        FlapperSolid("Ceiling", 0, 21, 62, 2);

        // The bird and the StartPosition marker made for its controls share the same point, x 0
        // and y 0.5.
        GameObject bird = Make.Go("FlyingBootle", null, 0, 0.5f);
        bird.tag = "Player";
        SpriteRenderer birdSr = Make.SpriteRenderer(bird, new Color(0, 1, 1));
        GameObject lw = Make.Go("LeftWing", bird.transform, -0.5f, 0.1f), rw = Make.Go("RightWing", bird.transform, 0.5f, 0.1f);
        // The body and wing renderers are kept in locals because the cauldron further down is
        // given them.
        SpriteRenderer[] wingSr = { Make.SpriteRenderer(lw, Color.blue), Make.SpriteRenderer(rw, Color.blue) };
        // freezeRotation keeps the bird upright when it bumps into things.
        Make.Add<Rigidbody2D>(bird, b => { b.mass = 2; b.drag = 1; b.freezeRotation = true; });
        Make.Add<CircleCollider2D>(bird);
        Make.Loop(bird, "wings", 1, 0);
        // StartPosition is a separate object with no parent, so it stays at the start point while
        // the bird moves.
        Make.Add<FlapperControls>(bird, c => { c.leftWing = lw.transform; c.rightWing = rw.transform; c.startingPositions = new[] { Make.Go("StartPosition", null, 0, 0.5f).transform }; });
        Make.Add<FlapperCollisionSound>(bird, s => s.sfx = new[] { Make.Clip("bump", 0.3f) });

        // As a child of the bird the camera moves with it, and the MainCamera tag is what
        // Camera.main looks up.
        GameObject cam = Make.Go("Main Camera", bird.transform);
        cam.tag = "MainCamera";
        Make.Add<Camera>(cam, c => c.orthographicSize = 10);
        Make.Add<FlapperCamera>(cam);

        // Star numbers 0, 1 and 2 follow the order of the stars array; only Star0 starts active,
        // and the race and crate stars are given to the race course and crate counter below.
        FlapperStar star = FlapperStarAt("Star0", 0, 0, 6, true);
        FlapperStar raceStar = FlapperStarAt("RaceStar", 1, 17, 6, false);
        FlapperStar crateStar = FlapperStarAt("CrateStar", 2, -25, 5, false);
        FlapperStar[] stars = { star, raceStar, crateStar };

        GameObject ui = Make.Go("Canvas");
        Make.Add<FlapperGameLogic>(Make.Go("GameLogic"), g =>
        {
            g.fadeAnim = Make.Add<Animator>(Make.Ui<Image>("Fade", ui.transform).gameObject);
            g.flashAnim = Make.Add<Animator>(Make.Ui<Image>("Flash", ui.transform).gameObject);
            g.starCountText = Make.Text("StarCount", ui.transform);
            g.starCollectSfx = Make.Clip("star");
            g.introMusic = Make.Clip("intro", 5);
            g.loopMusic = Make.Clip("loop", 30);
            g.exitSfx = Make.Clip("exit");
            g.stars = stars;
            // This count equals the length of the stars array; keep the two equal when adding a
            // star.
            g.totalStarCount = 3;
        });

        GameObject hint = Make.Go("HintStar");
        Make.SpriteRenderer(hint, Color.yellow);
        Make.Add<ParticleSystem>(hint);
        FlapperShootingStar shooting = Make.Add<FlapperShootingStar>(hint, s => { s.RotSpeed = 180; s.Speed = 0.5f; s.fireSfx = Make.Clip("whoosh"); });
        // Each location marker is its own object placed at its star's position when the scene is
        // built, so markers keep those positions even if a star moves later.
        Make.Add<FlapperStarHint>(Make.Go("StarHint"), h =>
        {
            h.GameStars = stars;
            h.StarLocations = new GameObject[stars.Length];
            for (int i = 0; i < stars.Length; i++) h.StarLocations[i] = Make.Go("StarLocation" + i, null, stars[i].transform.position.x, stars[i].transform.position.y);
            h.HintStar = shooting;
            h.FlapperBird = bird;
            h.HintTime = 20;
        });

        FlapperRacingGem[] gems = new FlapperRacingGem[3];
        for (int i = 0; i < gems.Length; i++)
        {
            // The gems form a row at y 7, four units apart at x 5, 9 and 13, before the race star
            // at x 17.
            GameObject gem = Make.Go("Gem" + i, null, 5 + 4 * i, 7);
            Make.SpriteRenderer(gem, Color.white);
            Make.Add<CircleCollider2D>(gem, c => c.isTrigger = true);
            Image timer = Make.Ui<Image>("GemTimer" + i, gem.transform);
            // n is a fresh copy on each pass, so each gem's lambda sees its own index even if it
            // runs after the loop has moved on.
            int n = i;
            // Only gem 0 starts active and has no timer; gems 1 and 2 start inactive with timer 4,
            // and all three share race number 1 with the course.
            gems[i] = Make.Add<FlapperRacingGem>(gem, g => { g.timerImage = timer; g.timerOn = n > 0; g.active = n == 0; g.timer = 4; g.collectSfx = Make.Clip("gem"); g.raceNumber = 1; g.gemNumber = n; });
        }
        Make.Add<FlapperRaceCourse>(Make.Go("RaceCourse"), r => { r.gems = gems; r.star = raceStar; r.raceNumber = 1; });

        // The nest's 4 by 2 trigger covers x -27 to -23 and y 0 to 2, while the counter at the
        // same point has a 6 by 4 trigger over x -28 to -22 and y -1 to 3, so the counter's area
        // encloses the nest's.
        GameObject nest = Make.Go("Nest", null, -25, 1);
        Make.SpriteRenderer(nest, new Color(0.5f, 0.3f, 0));
        Make.Add<BoxCollider2D>(nest, c => { c.isTrigger = true; c.size = new Vector2(4, 2); });
        Make.Add<FlapperNest>(nest, n => n.enterNestSfx = Make.Clip("nest"));

        GameObject counter = Make.Go("CrateCounter", null, -25, 1);
        Make.Add<BoxCollider2D>(counter, c => { c.isTrigger = true; c.size = new Vector2(6, 4); });
        Make.Audio(counter, "crate", 0.5f);
        Make.Add<FlapperBoxCounter>(counter, b =>
        {
            // totalCount and the starting text both say two, matching the two crates made below.
            b.totalCount = 2;
            b.countText = Make.Text("CrateCount", ui.transform, "0 out of 2");
            b.missionCompleteText = Make.Text("CratesDone", ui.transform);
            b.missionCompleteMessage = "All the crates are home!";
            b.missionCompleteSfx = Make.Clip("mission");
            b.star = crateStar;
        });
        for (int i = 0; i < 2; i++)
        {
            // The crates start at x -15 and -17, on the ground between the shroom and the nest,
            // and each follows the nest's transform as its goal.
            GameObject crate = Make.Go("Crate" + i, null, -15 - 2 * i, 0.5f);
            crate.tag = "flapperCrate";
            Make.SpriteRenderer(crate, new Color(0.6f, 0.4f, 0.2f));
            Make.Add<BoxCollider2D>(crate);
            Make.Add<Rigidbody2D>(crate, b => b.drag = 2);
            Make.Add<FlapperFollower>(crate, f => f.goal = nest.transform);
        }

        GameObject shroom = Make.Go("Shroom", null, -8, 0.5f);
        Make.SpriteRenderer(shroom, Color.red);
        Make.Add<BoxCollider2D>(shroom, c => c.isTrigger = true);
        Make.Add<Animator>(shroom);
        Make.Audio(shroom, "boing", 0.5f);
        Make.Add<FlapperShroom>(shroom, s => { s.speed = 12; s.shroomNumber = 1; });

        GameObject cauldron = Make.Go("Cauldron", null, -5, 8);
        Make.SpriteRenderer(cauldron, Color.black);
        Make.Add<BoxCollider2D>(cauldron, c => c.isTrigger = true);
        // The cauldron gets the bird's own body and wing renderers together with the green
        // sprites.
        Make.Add<FlapperCauldron>(cauldron, c => { c.birdSr = birdSr; c.wingSr = wingSr; c.cauldronNumber = 1; c.birdSprite = Make.Sprite("GreenBird"); c.wingSprite = Make.Sprite("GreenWing"); });

        GameObject owl = Make.Go("Owl", null, 3, 6);
        Make.SpriteRenderer(owl, new Color(0.5f, 0.5f, 0.5f));
        Make.Add<BoxCollider2D>(owl, c => { c.isTrigger = true; c.size = new Vector2(2, 4); });
        // The speech box starts fully transparent with its text already set; FlapperDialogue is
        // given only the CanvasGroup.
        CanvasGroup speech = Make.Ui<CanvasGroup>("OwlSpeech", ui.transform, g => g.alpha = 0);
        Make.Text("OwlText", speech.transform, "Hoo! Stars are hidden all over the forest.");
        Make.Add<FlapperDialogue>(owl, d => { d.cg = speech; d.speaker = "Owl"; });

        // The frog and the magic ball are built to be passed through Make.Prefab into the spawner,
        // frog first and ball second.
        GameObject frog = Make.Go("Frog");
        Make.SpriteRenderer(frog, Color.green);
        Make.Add<BoxCollider2D>(frog);
        Make.Add<Rigidbody2D>(frog, b => b.drag = 1);
        Make.Add<FlapperJumping>(frog, j => j.thrust = 500);
        GameObject ball = Make.Go("MagicBall");
        Make.SpriteRenderer(ball, new Color(1, 0, 1));
        Make.Add<CircleCollider2D>(ball);
        // gravityScale 0 lets the ball float, while the frog's body stays under gravity.
        Make.Add<Rigidbody2D>(ball, b => b.gravityScale = 0);
        Make.Add<FlapperMagicBall>(ball, m => m.deathTimer = 3);
        GameObject spawner = Make.Go("Spawner", null, -12, 6);
        Make.Add<BoxCollider2D>(spawner, c => { c.isTrigger = true; c.size = new Vector2(2, 2); });
        Make.Add<FlapperSpawn>(spawner, s => { s.spawnPrefabs = new[] { Make.Prefab(frog).transform, Make.Prefab(ball).transform }; s.spawnSfx = Make.Clip("pop"); s.spawnNumber = 1; });

        GameObject tree = Make.Go("Tree", null, -3, 3);
        Make.SpriteRenderer(tree, new Color(0, 0.5f, 0));
        Make.Add<FlapperSway>(tree, s => s.magnitude = 10);
        Make.Audio(tree, "birdsong", 2);
        Make.Add<FlapperRandomSounds>(tree);
        GameObject bush = Make.Go("Bush", null, 19, 0.5f);
        Make.SpriteRenderer(bush, new Color(0, 0.4f, 0));
        Make.Add<BoxCollider2D>(bush, c => c.isTrigger = true);
        Make.Add<FlapperTriggerSound>(bush, s => s.sfx = new[] { Make.Clip("rustle", 0.5f) });

        // The exit's 4 by 1 trigger spans x 19.5 to 23.5, just past the bush at x 19.
        GameObject exit = Make.Go("Exit", null, 21.5f, 0.5f);
        Make.SpriteRenderer(exit, new Color(1, 0.5f, 0));
        Make.Add<BoxCollider2D>(exit, c => { c.isTrigger = true; c.size = new Vector2(4, 1); });
        Make.Add<FlapperExit>(exit);
    }

    /// <summary>
    /// A solid has only a collider and no renderer, centred on x, y with size w by h.
    /// </summary>
    static void FlapperSolid(string name, float x, float y, float w, float h)
    {
        Make.Add<BoxCollider2D>(Make.Go(name, null, x, y), c => c.size = new Vector2(w, h));
    }

    /// <summary>
    /// Makes a yellow trigger star with its number and start state, and returns the FlapperStar for
    /// wiring.
    /// </summary>
    static FlapperStar FlapperStarAt(string name, int number, float x, float y, bool startActive)
    {
        GameObject go = Make.Go(name, null, x, y);
        Make.SpriteRenderer(go, Color.yellow);
        Make.Add<CircleCollider2D>(go, c => c.isTrigger = true);
        return Make.Add<FlapperStar>(go, s => { s.starNumber = number; s.startActive = startActive; });
    }
}
