/*
 * Builds the Colour Fill scene. A single BlockFillLogic holds every reference: the cell and
 * particle templates, the texts, animators, arrows and clips.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Colour Fill: BlockFillLogic with its cell prefab, texts, animators, arrows and sounds.</summary>
    public static void BlockFillPrototype()
    {
        GameObject cell = Make.Go("Cell");
        Make.SpriteRenderer(cell, Color.white);
        // With a kinematic body, physics never moves the cells.
        Make.Add<Rigidbody2D>(cell, b => b.isKinematic = true);
        Make.Add<BlockFillCell>(cell);

        GameObject ptcls = Make.Go("CompleteParticles");
        // Unlike the templates Make.Particles makes, these particles get no DestroyAfter.
        Make.Add<ParticleSystem>(ptcls);

        Transform canvas = Make.Go("Canvas").transform;
        GameObject logic = Make.Go("BlockFillLogic");
        Make.Add<BlockFillLogic>(logic, l =>
        {
            l.cellSprite = Make.Prefab(cell).transform;
            l.completePtcls = Make.Prefab(ptcls).transform;
            l.progressText = Make.Text("ProgressText", canvas);
            // Score texts are indexed by player: P1 at 0, P2 at 1.
            l.scoreText = new[] { Make.Text("P1ScoreText", canvas), Make.Text("P2ScoreText", canvas) };
            l.introAnim = Make.Ui<Animator>("Intro", canvas);
            // Each text is a child of the animator it belongs to, so it moves with that panel. The
            // intro text starts as the game's name.
            l.introText = Make.Text("IntroText", l.introAnim.transform, "Colour Fill");
            l.playerNumAnim = Make.Ui<Animator>("PlayerNum", canvas);
            l.playerNumText = Make.Text("PlayerNumText", l.playerNumAnim.transform);
            l.outroAnim = Make.Ui<Animator>("Outro", canvas);
            l.outroText = Make.Text("OutroText", l.outroAnim.transform);
            l.movesText = Make.Text("MovesText", l.outroAnim.transform);
            l.hintAnim = Make.Ui<Animator>("Hint", canvas);
            l.hintText = Make.Text("HintText", l.hintAnim.transform);
            // The fade group starts fully opaque, at alpha 1.
            l.fadeCG = Make.Ui<CanvasGroup>("Fade", canvas, g => g.alpha = 1);
            l.p1Arrow = Make.SpriteRenderer(Make.Go("P1Arrow"), Color.white).transform;
            l.p2Arrow = Make.SpriteRenderer(Make.Go("P2Arrow"), Color.white).transform;
            // Three fill clips of 0.2 seconds each, one error clip and a two-second complete clip.
            l.fillSfx = new[] { Make.Clip("fill 1", 0.2f), Make.Clip("fill 2", 0.2f), Make.Clip("fill 3", 0.2f) };
            l.errorSfx = Make.Clip("error", 0.5f);
            l.completeSfx = Make.Clip("complete", 2);
            l.introMusic = Make.Clip("colour fill intro", 4);
            l.loopMusic = Make.Clip("colour fill loop", 30);
        });
    }
}
