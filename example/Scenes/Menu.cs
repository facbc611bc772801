/*
 * Builds two scenes from code. MainMenu creates an event system, a canvas and a MainMenu component
 * with its clips, fade group and two panels. Each button made by LevelButton gets a click listener
 * that switches panel by index, loads a scene by name or exits. Avatar assembles a body whose arm
 * transforms go to TorsoAnimate, places a hover player over a floor, then calls
 * TestScript.MakeThings and the hoverpad's exit method directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The main menu: two panels of level buttons, one not yet unlocked.</summary>
    public static void MainMenu()
    {
        Make.Add<EventSystem>(Make.Go("EventSystem"));
        Transform canvas = Make.Ui<CanvasGroup>("Canvas").transform;
        MainMenu menu = Make.Add<MainMenu>(Make.Go("MainMenu"), m =>
        {
            m.introMusic = Make.Clip("menu intro", 2);
            m.loopMusic = Make.Clip("menu loop", 20);
            m.UISfx = Make.Clip("ui", 0.2f);
            m.fadeCG = Make.Ui<CanvasGroup>("Fade", canvas);
        });
        RectTransform games = Make.Ui<CanvasGroup>("Games", canvas).GetComponent<RectTransform>();
        RectTransform more = Make.Ui<CanvasGroup>("More", canvas).GetComponent<RectTransform>();
        // Panel order fixes the indices used below: ChangePanel(1) from "More games" shows More,
        // and ChangePanel(0) from Back returns to Games.
        menu.panels = new[] { games, more };
        LevelButton(games, "More games", 0, true).onClick.AddListener(() => menu.ChangePanel(1));
        // The only button built non-interactable and with a coin value of 300; every other button
        // gets 0 and stays interactable.
        LevelButton(games, "Astro Bootle", 300, false).onClick.AddListener(() => menu.LoadLevel("Jumper"));
        LevelButton(games, "Colour Fill", 0, true).onClick.AddListener(() => menu.LoadLevel("BlockFillPrototype"));
        LevelButton(games, "Exit", 0, true).onClick.AddListener(menu.ExitGame);
        LevelButton(more, "Back", 0, true).onClick.AddListener(() => menu.ChangePanel(0));
        LevelButton(more, "Jetpack Bootle", 0, true).onClick.AddListener(() => menu.LoadLevel("JetpackSingleplayer"));

        Make.Add<VersionFade>(Make.Go("VersionFade"), v => v.versionText = Make.Text("VersionText", canvas, "version: 1.0"));
        Make.Add<EscapeKey>(Make.Go("EscapeKey"));
    }

    /// <summary>
    /// Returns the Button so each caller can attach its own listener; the coin value goes to a
    /// LevelButton on the same object, beside Text, UnlockText and starsImage children.
    /// </summary>
    static Button LevelButton(RectTransform panel, string text, int coins, bool interactable)
    {
        Button b = Make.Ui<Button>(text, panel, x => x.interactable = interactable);
        Make.Add<LevelButton>(b.gameObject, l => l.coins = coins);
        Make.Text("Text", b.transform, text);
        Make.Text("UnlockText", b.transform);
        Make.Ui<Image>("starsImage", b.transform);
        return b;
    }

    /// <summary>The avatar that follows the player's arms and lean, and the hover player.</summary>
    public static void Avatar()
    {
        GameObject avatar = Make.Go("Avatar");
        Transform body = Make.Go("Body", avatar.transform).transform;
        // The upper arms sit half a unit to either side of Body and half a unit up; each lower arm
        // is a child of its upper arm, 0.5 below it, so turning the upper arm carries the lower
        // one.
        Transform upperL = Make.Go("UpperLArm", body, -0.5f, 0.5f).transform;
        Transform upperR = Make.Go("UpperRArm", body, 0.5f, 0.5f).transform;
        Make.Add<TorsoAnimate>(avatar, t =>
        {
            t.body = body;
            t.head = Make.Go("Head", body, 0, 1).transform;
            t.upperLArm = upperL;
            t.lowerLArm = Make.Go("LowerLArm", upperL, 0, -0.5f).transform;
            t.upperRArm = upperR;
            t.lowerRArm = Make.Go("LowerRArm", upperR, 0, -0.5f).transform;
        });

        // The hover player starts at x = 4 with half gravity, above a 4-wide floor at (4, -3).
        GameObject hover = Make.Go("HoverPlayer", null, 4, 0);
        Make.Add<Rigidbody2D>(hover, r => r.gravityScale = 0.5f);
        Make.Add<CircleCollider2D>(hover);
        Make.Add<HoverPlayer>(hover);
        Make.Add<BoxCollider2D>(Make.Go("Floor", null, 4, -3), c => c.size = new Vector2(4, 1));

        // as the inspector's button and the hoverpad animation's event would call them
        Make.Add<TestScript>(Make.Go("TestScript")).MakeThings();
        HoverpadHandler pad = Make.Add<HoverpadHandler>(Make.Go("Hoverpad"));
        pad.HandleEnteredInventorHQ = () => Debug.Log("Entered Inventor HQ");
        pad.ExitEnteredInventorHQAnimation();
    }
}
