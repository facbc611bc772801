/*
 * Builds the three Magic Blocks scenes from shared helpers. StackControls makes a player's built
 * stack, TargetStack makes the target beside it, and BlockBuilderParts makes the panels, the fade,
 * the looping stopwatch and a smoke template. The single-player and challenge scenes place player
 * 1 around x 0. The multiplayer scene places player 1 on the left and player 2 on the right, in
 * arrays where index 0 is player 1.
 */
using UnityEngine;
using UnityEngine.UI;

// Magic Blocks: per player the built stack (BlockBuilderControls) and the target (BlockBuilderTargetStack)
public static partial class Scenes
{
    public static void BlockBuilder()
    {
        Transform canvas = Make.Go("Canvas").transform;
        GameObject logic = Make.Go("BlockBuilderLogic");
        // The stack and target exist before the logic component is added. Player 1 around x 0 puts
        // the stack at x -1 and the target at x 1.
        BlockBuilderControls bbc = StackControls(1, 0);
        BlockBuilderTargetStack bbts = TargetStack(1, 0);
        Make.Add<BlockBuilderLogic>(logic, l =>
        {
            // Only this scene sets a timer, 12, here; the multiplayer logic gets none.
            l.timer = 12;
            l.bbc = bbc;
            l.bbts = bbts;
            l.timerText = Make.Text("TimerText", canvas);
            l.scoreText = Make.Text("ScoreText", canvas);
            l.finalScoreText = Make.Text("FinalScoreText", canvas);
            l.hiScoretext = Make.Text("HiScoreText", canvas);
            // The out arguments write the panels, the fade and the smoke straight into the logic's
            // fields.
            BlockBuilderParts(logic, canvas, out l.introPanelAnim, out l.outroPanelAnim, out l.fadeCg, out l.smokeSplosionPrefab);
            l.correctSfx = Make.Clip("correct"); l.completeSfx = Make.Clip("complete", 2);
            l.introMusic = Make.Clip("intro", 4); l.loopMusic = Make.Clip("loop", 20);
        });
    }

    public static void BlockBuilderMultiplayer()
    {
        Transform canvas = Make.Go("Canvas").transform;
        GameObject logic = Make.Go("BlockBuilderMultiplayer");
        Make.Add<BlockBuilderMultiplayer>(logic, l =>
        {
            // Player 1 around -4 gets its stack at -5 and its target at -3; player 2 around 4 gets
            // 3 and 5.
            l.bbc = new[] { StackControls(1, -4), StackControls(2, 4) };
            l.bbts = new[] { TargetStack(1, -4), TargetStack(2, 4) };
            l.timerText = Make.Text("TimerText", canvas);
            l.scoreText = new[] { Make.Text("P1ScoreText", canvas), Make.Text("P2ScoreText", canvas) };
            l.finalScoreText = Make.Text("FinalScoreText", canvas);
            BlockBuilderParts(logic, canvas, out l.introPanelAnim, out l.outroPanelAnim, out l.fadeCg, out l.smokeSplosionPrefab);
            l.correctSfx = Make.Clip("correct"); l.completeSfx = Make.Clip("complete", 2);
            l.introMusic = Make.Clip("intro", 4); l.loopMusic = Make.Clip("loop", 20);
        });
    }

    public static void BlockBuilderChallenge()
    {
        Transform canvas = Make.Go("Canvas").transform;
        BlockBuilderControls bbc = StackControls(1, 0);
        BlockBuilderTargetStack bbts = TargetStack(1, 0);
        // The challenge sets the target's player number itself, which TargetStack never sets.
        bbts.playerNum = 1;
        Make.Add<BlockBuilderChallenge>(Make.Go("BlockBuilderChallenge"), c =>
        {
            c.bbc = bbc;
            c.bbts = bbts;
            // The invention image starts empty, with fill 0.
            c.inventionImage = Make.Ui<Image>("InventionImage", canvas, i => i.fillAmount = 0);
        });
    }

    // the built stack: four sprites from the bottom up, named "P<n>Stack<i>"
    static BlockBuilderControls StackControls(int player, float x)
    {
        // The root sits one unit left of the given x. Its four sprites stand above it at local y 0
        // to 3, bottom first.
        GameObject go = Make.Go("P" + player + " Controls", null, x - 1, 0);
        Transform[] sprites = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            sprites[i] = Make.Go("P" + player + "Stack" + i, go.transform, 0, i).transform;
            // Every stack sprite starts transparent, in Color.clear.
            Make.SpriteRenderer(sprites[i].gameObject, Color.clear);
        }
        return Make.Add<BlockBuilderControls>(go, c =>
        {
            c.playerNum = player;
            c.stackSprites = sprites;
            // Unlike the other texts, the output text has no parent.
            c.output = Make.Text("P" + player + " Output");
        });
    }

    // the target: four sprites, named "P<n>Target<i>"
    static BlockBuilderTargetStack TargetStack(int player, float x)
    {
        // The root sits one unit right of x, mirroring StackControls.
        GameObject go = Make.Go("P" + player + " Target", null, x + 1, 0);
        SpriteRenderer[] sprites = new SpriteRenderer[4];
        for (int i = 0; i < 4; i++) sprites[i] = Make.SpriteRenderer(Make.Go("P" + player + "Target" + i, go.transform, 0, i), Color.clear);
        return Make.Add<BlockBuilderTargetStack>(go, t => t.stackSprites = sprites);
    }

    static void BlockBuilderParts(GameObject logic, Transform canvas, out Animator intro, out Animator outro, out CanvasGroup fade, out Transform smoke)
    {
        intro = Make.Ui<Animator>("IntroPanel", canvas);
        outro = Make.Ui<Animator>("OutroPanel", canvas);
        fade = Make.Ui<CanvasGroup>("Fade", canvas, g => g.alpha = 1);
        // The stopwatch loops from the scene's start on the logic object itself, but at volume 0,
        // so it starts silent.
        Make.Loop(logic, "stopwatch", 1, 0);
        // Each call makes its own smoke template.
        smoke = Make.Particles("SmokeSplosion");
    }
}
