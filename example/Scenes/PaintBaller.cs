/*
 * Builds the Paint Baller scene. One burst prefab is shared by the paint ball and the bomb, which
 * are both MatchingCoin templates handed to the game logic as prefabs; the bomb differs by its
 * damage, its single clip and its empty sprite and colour arrays. Two bootle objects go into
 * bootleSelection, and MatchingGameLogic receives the hand and every text, heart, animator and
 * clip it uses.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Paint Baller: the hand steers the bootle onto the paint balls (and bombs) coming in from the edges.</summary>
    public static void Matching()
    {
        GameObject cam = Make.Go("Main Camera");
        cam.tag = "MainCamera";
        Make.Add<Camera>(cam, c => c.orthographicSize = 5);

        // Kept in the same order as the ball's sprites: index 0 is red with "red ball", 1 is blue,
        // 2 is yellow.
        Color[] colours = { new Color(1, 0, 0), new Color(0, 0, 1), new Color(1, 1, 0) };
        GameObject burst = Make.Go("PaintBurst");
        Make.Add<ParticleSystem>(burst);
        Make.SpriteRenderer(Make.Go("Splat", burst.transform), Color.white);
        // Made a prefab once and given to both coin kinds as destroyPtcls.
        Transform destroyPtcls = Make.Prefab(burst).transform;

        GameObject ball = Make.Go("PaintBall");
        Make.SpriteRenderer(ball, Color.white);
        Make.Add<CircleCollider2D>(ball);
        Make.Add<ParticleSystem>(Make.Go("Trail", ball.transform));
        Make.Add<MatchingCoin>(ball, c =>
        {
            c.dingSfx = new[] { Make.Clip("ding 1", 0.5f), Make.Clip("ding 2", 0.5f) };
            c.destroyPtcls = destroyPtcls;
            c.sprites = new[] { Make.Sprite("red ball"), Make.Sprite("blue ball"), Make.Sprite("yellow ball") };
            c.colours = colours;
        });

        GameObject bomb = Make.Go("Bomb");
        Make.SpriteRenderer(bomb, Color.black);
        Make.Add<CircleCollider2D>(bomb);
        // damage = 1 is the only damage set in this scene; the paint ball keeps MatchingCoin's own
        // default.
        Make.Add<MatchingCoin>(bomb, c => { c.damage = 1; c.dingSfx = new[] { Make.Clip("boom", 0.5f) }; c.destroyPtcls = destroyPtcls; c.sprites = new Sprite[0]; c.colours = new Color[0]; });

        GameObject hand = Make.Go("Hand");
        Make.SpriteRenderer(hand, Color.white);

        Transform[] bootles = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject b = Make.Go("Bootle");
            Make.SpriteRenderer(b, Color.white);
            Make.Loop(b, "swipe", 2, 1);
            // Both bootles get the same limits, maxSpeed 20 and maxAcc 50.
            Make.Add<MatchingBootleProperties>(b, p => { p.maxSpeed = 20; p.maxAcc = 50; });
            Make.Add<MatchingChangeSprite>(b, s => s.sprites = new[] { Make.Sprite("bootle " + i + " a"), Make.Sprite("bootle " + i + " b") });
            bootles[i] = b.transform;
        }

        GameObject canvas = Make.Go("Canvas");
        Transform ui = canvas.transform;
        Make.Add<MatchingGameLogic>(Make.Go("GameLogic"), g =>
        {
            // target and bombPrefab take the ball and bomb as prefabs, while the hand and bootles
            // stay plain scene objects.
            g.target = Make.Prefab(ball).transform;
            g.bombPrefab = Make.Prefab(bomb).transform;
            g.hand = hand.transform;
            // bootleSelection holds the two bootles in creation order, index 0 first.
            g.bootleSelection = bootles;
            g.scoreText = Make.Text("ScoreText", ui);
            g.hiScoreText = Make.Text("HiScoreText", ui);
            g.healthText = Make.Text("HealthText", ui);
            g.timerText = Make.Text("TimerText", ui);
            g.finalScoreText = Make.Text("FinalScoreText", ui);
            g.endScoreText = Make.Text("EndScoreText", ui);
            g.bootleUnlockedText = Make.Text("BootleUnlockedText", ui);
            g.injuryAnim = Make.Ui<Animator>("Injury", ui);
            g.fadeCG = Make.Ui<CanvasGroup>("Fade", ui);
            g.heartImages = new[] { Make.Ui<Image>("Heart1", ui), Make.Ui<Image>("Heart2", ui), Make.Ui<Image>("Heart3", ui) };
            g.introAnim = Make.Ui<Animator>("Intro", ui);
            g.switchHandsAnim = Make.Ui<Animator>("SwitchHands", ui);
            g.introMusic = Make.Clip("matching intro", 4);
            g.loopMusic = Make.Clip("matching loop", 30);
            g.cheeringSfx = Make.Clip("cheering", 2);
            g.completeSfx = Make.Clip("complete");
            g.switchHandsSfx = Make.Clip("switch hands");
            // A loop on its own Stopwatch object under the canvas, kept as the logic's
            // stopwatchAudio.
            g.stopwatchAudio = Make.Loop(Make.Go("Stopwatch", ui), "ticking", 1, 0);
        });
    }
}
