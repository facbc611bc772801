/*
 * Builds the Bubble Lab scene: three coloured bubble templates, a ceiling between two walls, a
 * dead zone, a generator, the cannon, and the logic with its texts, animators and clips. The
 * generator, the cannon and the logic are wired to the same dead zone. The generator and the
 * cannon also share one bubble array, so its index order means the same colour to both. The only
 * tags set here are bubble on the templates and bubbleSticker on the ceiling.
 */
using UnityEngine;
using UnityEngine.UI;

// Bubble Lab (BUBBLE_LAB)
public static partial class Scenes
{
    /// <summary>Bubble Lab: bubbles float up to a sticky ceiling between walls; the cannon fires the colour held up.</summary>
    public static void BlockShooter()
    {
        // The array order is red, yellow, blue; the generator and the cannon both receive this
        // same array.
        Transform[] bubbles = { BubblePrefab("RedBubble", new Color(1, 0, 0)), BubblePrefab("YellowBubble", new Color(1, 1, 0)), BubblePrefab("BlueBubble", new Color(0, 0, 1)) };

        GameObject ceiling = Make.Go("Ceiling", null, 0, 4.5f);
        ceiling.tag = "bubbleSticker";
        Make.Add<Rigidbody2D>(ceiling, r => r.isKinematic = true);
        // At y 4.5 with height 1, the ceiling spans y 4 to 5 and x -5 to 5. Its kinematic body is
        // not moved by physics.
        Make.Add<BoxCollider2D>(ceiling, c => c.size = new Vector2(10, 1));
        Make.Audio(ceiling, "ceiling down", 2);
        // Walls at x -4.5 and 4.5, each one unit thick, leave an inner width of 8, from -4 to 4.
        // That matches the dead zone's width.
        foreach (float x in new[] { -4.5f, 4.5f })
            Make.Add<BoxCollider2D>(Make.Go("Wall", null, x, 0), c => c.size = new Vector2(1, 12));

        GameObject zone = Make.Go("DeadZone", null, 0, -2.5f);
        // As a trigger, the dead zone reports overlaps without blocking anything. It sits at y
        // -2.5, between the ceiling and the cannon at y -4.
        Make.Add<BoxCollider2D>(zone, c => { c.size = new Vector2(8, 0.5f); c.isTrigger = true; });
        Make.SpriteRenderer(zone, new Color(1, 1, 1, 0.3f));
        BlockShooterDeadZone dz = Make.Add<BlockShooterDeadZone>(zone);

        BlockShooterGenerator gen = Make.Add<BlockShooterGenerator>(Make.Go("Generator"), g => g.bubblePrefab = bubbles);

        GameObject cannon = Make.Go("Cannon", null, 0, -4);
        Make.SpriteRenderer(cannon, new Color(0.5f, 0.5f, 0.5f));
        Transform shootPtcl = Make.Particles("ShootParticles");
        Make.Add<BlockShooterControls>(cannon, c =>
        {
            // The ceiling's BlockShooterCeiling is added inside the cannon's callback, so it
            // exists only after BlockShooterControls is on the cannon.
            c.bsdz = dz; c.ceiling = Make.Add<BlockShooterCeiling>(ceiling); c.bubblePrefab = bubbles; c.bubbleShootPtcl = shootPtcl;
            c.shootSfx = Make.Clip("shoot", 0.3f); c.moveSfx = Make.Clip("move", 0.5f);
        });

        GameObject canvas = Make.Go("Canvas");
        Make.Add<BlockShooterLogic>(Make.Go("BlockShooterLogic"), l =>
        {
            l.bsg = gen; l.bsdz = dz;
            l.scoreText = Make.Text("ScoreText", canvas.transform);
            l.hiScoreText = Make.Text("HiScoreText", canvas.transform);
            l.levelUpText = Make.Text("LevelUpText", canvas.transform);
            l.gameOverText = Make.Text("GameOverText", canvas.transform);
            // The fade group starts at alpha 1, fully opaque.
            l.fadeCG = Make.Ui<CanvasGroup>("Fade", canvas.transform, g => g.alpha = 1);
            l.introAnim = Make.Ui<Animator>("Intro", canvas.transform);
            l.outroAnim = Make.Ui<Animator>("Outro", canvas.transform);
            l.levelUpAnim = Make.Ui<Animator>("LevelUp", canvas.transform);
            l.blockTutAnim = Make.Ui<Animator>("BlockTutorial", canvas.transform);
            l.bubbleTutAnim = Make.Ui<Animator>("BubbleTutorial", canvas.transform);
            l.gameOverAnim = Make.Ui<Animator>("GameOverTutorial", canvas.transform);
            // The bootle animator is on a scene object beside the cannon at (3, -4), not under the
            // canvas.
            l.bootleAnim = Make.Add<Animator>(Make.Go("Bootle", null, 3, -4));
            l.failSfx = Make.Clip("fail"); l.winSfx = Make.Clip("win"); l.levelUpSfx = Make.Clip("level up");
            l.bootleSfx = new[] { Make.Clip("bootle 1", 0.5f), Make.Clip("bootle 2", 0.5f) };
            // Clips are silent and carry only a length: 4 seconds of intro music and 30 of loop.
            l.introMusic = Make.Clip("intro music", 4); l.loopMusic = Make.Clip("loop music", 30);
        });
    }

    /// <summary>
    /// Each colour gets its own template with its own pop particles, pop clips and score popup, all
    /// coloured like the bubble.
    /// </summary>
    static Transform BubblePrefab(string name, Color colour)
    {
        GameObject b = Make.Go(name);
        b.tag = "bubble";
        b.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        Make.SpriteRenderer(b, colour);
        // Zero gravity leaves all motion to the scripts, and frozen rotation keeps the sprite
        // upright.
        Make.Add<Rigidbody2D>(b, r => { r.gravityScale = 0; r.freezeRotation = true; });
        Make.Add<CircleCollider2D>(b);
        Make.Add<BlockShooterBubble>(b, s =>
        {
            s.color = colour;
            s.ptcls = Make.Particles("PopParticles");
            s.popSfx = new[] { Make.Clip("pop 1", 0.3f), Make.Clip("pop 2", 0.3f) };
            GameObject popup = Make.Go("ScorePopup");
            Make.SpriteRenderer(popup, colour);
            popup.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            Make.Add<BlockGrowShrinkAnim>(popup);
            // The popup gets the same DestroyAfter timer of 1 that Make.Particles gives its
            // particles.
            Make.Add<DestroyAfter>(popup, d => d.timer = 1);
            s.scorePopup = Make.Prefab(popup.transform);
        });
        return Make.Prefab(b.transform);
    }
}
