/*
 * Builds the Power Washer scene in screen units: Botley, the window with its paint, the sponge,
 * the hand, two capturable bootles, two painters, a fader, and the scene manager that holds them
 * all. The window's PaintHandler is shared by the sponge and both rollers. The happy and smoke
 * templates are shared by all four bootles. Each dialog line is a silent clip on a child of the
 * manager, named by its own text. Dialog, Brush and Bootle build the repeated parts.
 */
using UnityEngine;

public static partial class Scenes
{
    /// <summary>Power Washer: Botley, the painted window, the sponge, the hand, two bootles and two painters, in screen units.</summary>
    public static void PowerWasher()
    {
        // Botley sits at (-750, -300). Positions here are in pixels, since the window uses one
        // unit per pixel.
        GameObject botley = Make.Go("Botley", null, -750, -300);
        GameObject body = Make.Go("Body", botley.transform);
        SpriteRenderer head = Make.SpriteRenderer(Make.Go("Head", body.transform), Color.blue);
        // Frame 0 is the head's own placeholder sprite, the one already shown.
        Sprite[] frames = { head.sprite, Make.Sprite("BotleyTalk1"), Make.Sprite("BotleyTalk2") };
        GameObject exclamationR = Make.Go("ExclamationR", botley.transform, 60, 120);
        GameObject exclamationL = Make.Go("ExclamationL", botley.transform, -60, 120);
        GameObject botleyBlink = Make.Go("BotleyBlink", body.transform);
        // The two exclamations and the blink frame start inactive.
        foreach (GameObject g in new[] { exclamationR, exclamationL, botleyBlink }) g.SetActive(false);
        Animator botleyAnimator = Make.Add<Animator>(botley);
        BotleyController botleyController = Make.Add<BotleyController>(botley, b =>
        {
            b.speakingFrames = frames;
            b.surprisedFace = Make.Sprite("BotleySurprised");
            b.surprisedExclamationR = exclamationR;
            b.surprisedExclamationL = exclamationL;
            b.blinkFrame = botleyBlink;
        });

        // The window: a 1200 x 700 sprite (one unit a pixel), its paint an alpha map of a twentieth of its size
        GameObject window = Make.Go("Window");
        // A pixels-per-unit of 1 makes the 1200 x 700 texture 1200 x 700 units, the same size as
        // its collider.
        Make.Add<SpriteRenderer>(window, r => r.sprite = Sprite.Create(new Texture2D(1200, 700), new Rect(0, 0, 1200, 700), new Vector2(0.5f, 0.5f), 1));
        Make.Add<BoxCollider2D>(window, c => c.size = new Vector2(1200, 700));
        Make.Add<Rigidbody2D>(window, b => b.isKinematic = true);
        Make.Add<WindowVideo>(window);
        PaintHandler paint = Make.Add<PaintHandler>(window, p =>
        {
            // The brushes are 20 pixels square for the sponge and 6 for the rollers.
            p.relativeAlphaSize = 0.05f;
            p.initialAlpha = 200;
            p.spongeBrush = Brush(20);
            p.rollerBrush = Brush(6);
        });

        GameObject sponge = Make.Go("Sponge", null, 0, -454);
        // Sponge and hand both start at y -454 with alpha 0 colours, so neither is visible.
        Make.SpriteRenderer(sponge, new Color(1, 1, 0, 0));
        // The sponge's trigger is 150 square, smaller than the hand's 200.
        Make.Add<BoxCollider2D>(sponge, c => { c.size = new Vector2(150, 150); c.isTrigger = true; });
        Make.Add<PaintEffectHandler>(sponge, e => { e.paintHandler = paint; e.effectType = PaintEffectHandler.PaintEffectType.Sponge; });

        GameObject hand = Make.Go("Hand", null, 0, -454);
        Make.SpriteRenderer(hand, new Color(1, 0.8f, 0.6f, 0));
        Make.Add<BoxCollider2D>(hand, c => { c.size = new Vector2(200, 200); c.isTrigger = true; });
        Make.Add<BootleCatcherHandler>(hand);

        GameObject happy = Make.Go("HappyParticles");
        Make.Add<ParticleSystem>(happy);
        GameObject smoke = Make.Go("SmokeParticles");
        Make.Add<ParticleSystem>(smoke);
        // The values Make.Prefab returns replace the originals, so the bootles receive what it
        // gave back.
        happy = Make.Prefab(happy);
        smoke = Make.Prefab(smoke);

        // The two capturable bootles sit high on either side, at x -900 and 900, y 450.
        BootleController bootle1 = Bootle("Bootle1", -900, 450, happy, smoke, true);
        BootleController bootle2 = Bootle("Bootle2", 900, 450, happy, smoke, true);
        PainterBootleController[] painters = new PainterBootleController[2];
        for (int i = 0; i < 2; i++)
        {
            // The painters stand low at y -484, the first at x -837 and the second at 586. They
            // are not capturable.
            BootleController painter = Bootle("Painter" + (i + 1), i == 0 ? -837 : 586, -484, happy, smoke, false);
            // The roller sits 80 units above its painter. Its trigger uses the roller effect
            // through the shared paint handler.
            GameObject roller = Make.Go("Roller", painter.transform, 0, 80);
            Make.Add<BoxCollider2D>(roller, c => { c.size = new Vector2(60, 20); c.isTrigger = true; });
            Make.Add<PaintEffectHandler>(roller, e => { e.paintHandler = paint; e.effectType = PaintEffectHandler.PaintEffectType.Roller; });
            // PainterBootleController goes on the same object as the BootleController.
            painters[i] = Make.Add<PainterBootleController>(painter.gameObject);
        }

        GameObject fader = Make.Go("SceneFader");
        // The fader is a mesh with a black material and a fade time of 1.
        Make.Add<MeshRenderer>(fader, r => r.material.color = Color.black);
        Fader sceneFader = Make.Add<Fader>(fader, f => f.fadeTime = 1);

        GameObject manager = Make.Go("PowerWasherSceneManager");
        Make.Add<PowerWasherSceneManager>(manager, m =>
        {
            m.botleyController = botleyController;
            m.botleyAnimator = botleyAnimator;
            m.sponge = sponge;
            m.hand = hand;
            m.paintHandler = paint;
            m.bootle1Controller = bootle1;
            m.bootle2Controller = bootle2;
            m.painterBootleControllers = painters;
            m.maxCleaningTime = 30;
            m.minCleanPercentage = 0.1f;
            m.surpriseSFX = Make.Audio(Make.Go("SurpriseSfx", manager.transform), "surprise", 0.5f);
            m.sceneFader = sceneFader;
            m.welcome = new[] { Dialog(manager, "Welcome to the park"), Dialog(manager, "Oh no, the window is painted") };
            m.cleaningInstruction = Dialog(manager, "Wave a hand to clean it with the sponge");
            m.theresABootle = Dialog(manager, "There's a bootle, catch it");
            m.windowCleaned = Dialog(manager, "The window is clean");
            m.paintedAgain = Dialog(manager, "They painted it again");
            m.useTheOtherHand = Dialog(manager, "Use the other hand");
            m.thankYou = Dialog(manager, "Thank you");
            m.almostThere = Dialog(manager, "Almost there");
            m.lookingGood = Dialog(manager, "Looking good");
            m.greatJob = Dialog(manager, "Great job");
            m.delayBeforeStart = 1;
            m.delayBotleySurprised = 1;
            m.delayBeforeWash = 0.5f;
            m.delayPreBootleCatch = 0.5f;
            m.delayPaintedAgainReaction = 1;
            m.delayCleanAnotherWindow = 0.5f;
            m.delayPaintersArrive = 1;
            m.delayBetweenPainters = 1;
        });
    }

    static AudioSource Dialog(GameObject manager, string line)
    {
        // Each line becomes a child object and a two-second silent clip, both named by the line's
        // text.
        return Make.Audio(Make.Go(line, manager.transform), line, 2);
    }

    /// <summary>A plain filled square brush (alpha 255).</summary>
    static Texture2D Brush(int size)
    {
        // Alpha8 stores one byte per pixel and has no mipmaps, so the raw data is size × size
        // bytes, for example 400 for the sponge's 20. Setting them all to 255 gives a fully opaque
        // square.
        Texture2D t = new Texture2D(size, size, TextureFormat.Alpha8, false);
        byte[] data = t.GetRawTextureData();
        for (int i = 0; i < data.Length; i++) data[i] = 255;
        // The edited bytes reach the texture only through LoadRawTextureData, and Apply uploads
        // them.
        t.LoadRawTextureData(data);
        t.Apply();
        return t;
    }

    static BootleController Bootle(string name, float x, float y, GameObject happy, GameObject smoke, bool capturable)
    {
        GameObject bootle = Make.Go(name, null, x, y);
        Make.Add<Rigidbody2D>(bootle, b => b.isKinematic = true);
        Make.Audio(bootle);
        Make.Add<Animator>(bootle);
        GameObject shape = Make.Go("BootleBody", bootle.transform);
        // The Bootle tag and the trigger are on the BootleBody child, not on the root that holds
        // the rigidbody and the BootleController.
        shape.tag = "Bootle";
        Make.SpriteRenderer(shape, Color.green);
        Make.Add<BoxCollider2D>(shape, c => { c.size = new Vector2(150, 150); c.isTrigger = true; });
        GameObject blink = Make.Go("Blink", bootle.transform);
        blink.SetActive(false);
        // Only the two high bootles pass true and get EnableBootleCapture; the painters pass
        // false.
        if (capturable) Make.Add<EnableBootleCapture>(bootle);
        return Make.Add<BootleController>(bootle, b =>
        {
            b.happyParticles = happy;
            b.smokeParticles = smoke;
            b.blinkFrame = blink;
            // Two giggle clips of 0.6 and 0.8 seconds, and one ouch clip.
            b.giggleSFX = new[] { Make.Clip("giggle1", 0.6f), Make.Clip("giggle2", 0.8f) };
            b.ouchSFX = new[] { Make.Clip("ouch", 0.5f) };
        });
    }
}
