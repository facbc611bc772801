/*
 * These tests launch the main menu, avatar and init scenes through Helpers and advance time with
 * RunUntil. They check how arm input moves and clicks the menu highlight, and how locked buttons
 * show their unlock text. They also check the avatar rig's joint angles, game data saved and
 * loaded per profile ID, and the StringResources round trip through Strings.xml.
 */
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Main menu, player progress, text resources, avatar and hover
public class MenuTests
{
    /// <summary>
    /// Name of the object selected in the current EventSystem. It throws if nothing is selected.
    /// </summary>
    static string Selected() { return EventSystem.current.currentSelectedGameObject.name; }

    [Fact]
    public void MenuHighlightSkipsLockedButtonsAndAHandHeldASecondClicks()
    {
        // Hands hang 0.3 below their shoulders. The right hand goes up at 3.5 s and down at 5 s,
        // and Space is pressed at 7.2 s and released at 7.3 s.
        Runner r = Helpers.Launch("scene:MainMenu", "0 P1Found true", "0 P1RShoulder 0.7 0.5", "0 P1RHand 0.7 0.2",
            "0 P1LShoulder 0.3 0.5", "0 P1LHand 0.3 0.2", "3.5 P1RHand 0.7 0.8", "5 P1RHand 0.7 0.2", "7.2 key space", "7.3 up space");
        r.RunUntil(0.5f);
        // The highlight steps over time without any arm input: "More games" at 0.5 s, "Colour
        // Fill" at 1.5 s.
        Assert.Equal("More games", Selected());
        r.RunUntil(1.5f);
        Assert.Equal("Colour Fill", Selected()); // Astro Bootle is locked
        r.RunUntil(4.3f);
        Assert.Equal("More games", Selected()); // the raised arm holds the highlight
        // At -2000 the More panel is still off to the side; by 5 s, after about a second of raised
        // hand, it has moved to 0.
        Assert.Equal(-2000, GameObject.Find("More").transform.localPosition.x);
        r.RunUntil(5);
        Assert.Equal(0, GameObject.Find("More").transform.localPosition.x); // clicked: the panel changed
        Assert.Equal("Back", Selected());
        r.RunUntil(7.5f);
        Assert.Equal("Jetpack Bootle", Selected());
        Assert.True(GameObject.Find("Fade").GetComponent<CanvasGroup>().alpha < 0.5f); // Space: fading in
        r.RunUntil(8.5f);
        // Engine.Lines holds the engine's output lines; either quote style around the requested
        // scene name is accepted.
        Assert.Contains(Engine.Lines, l => l.Contains("'JetpackSingleplayer'") || l.Contains("\"JetpackSingleplayer\""));
    }

    [Fact]
    public void MenuHighlightGivesUpOnAPanelWithNoInteractableButton()
    {
        Runner r = Helpers.Launch("scene:MainMenu");
        // Every game button is disabled before the first frame, so the highlight has nowhere to
        // land.
        foreach (Button b in GameObject.Find("Games").GetComponentsInChildren<Button>()) b.interactable = false;
        // Running on a task with a 20 s wait turns an endless highlight search into a failure
        // instead of a hung run.
        Assert.True(Task.Run(() => r.RunUntil(2.5f)).Wait(20000)); // the game goes on
        // Game time reached 2.5 s, compared to one decimal place.
        Assert.Equal(2.5f, Time.realtimeSinceStartup, 1);
    }

    [Fact]
    public void LevelButtonShowsTheCoinsOnlyWhileNotInteractable()
    {
        Runner r = Helpers.Launch("scene:MainMenu");
        Button exit = GameObject.Find("Exit").GetComponent<Button>();
        // Renaming the child leaves Exit with no UnlockText, and the checks at 0.3 s show the menu
        // still handles it.
        exit.transform.Find("UnlockText").name = "Label"; // a button without unlock text
        r.RunUntil(0.1f);
        Button locked = GameObject.Find("Astro Bootle").GetComponent<Button>();
        // A locked button shows its unlock text and hides its label.
        Assert.Equal("300", locked.transform.Find("UnlockText").GetComponent<Text>().text);
        Assert.False(locked.transform.Find("Text").GetComponent<Text>().enabled);
        // Making the button interactable by hand hides the unlock text and re-enables the label by
        // the next check.
        locked.interactable = true;
        r.RunUntil(0.2f);
        Assert.False(locked.transform.Find("UnlockText").gameObject.activeSelf);
        Assert.True(locked.transform.Find("Text").GetComponent<Text>().enabled);
        exit.interactable = false;
        r.RunUntil(0.3f);
        // Even without unlock text, a non-interactable Exit button hides its label.
        Assert.False(exit.transform.Find("Text").GetComponent<Text>().enabled);
    }

    [Fact]
    public void AvatarArmsFollowAbductionAndElbowAndTheBodyTheLean()
    {
        // Joint angles are given directly; the right hand rises from y 1.2 to 1.8 at 3 s.
        Runner r = Helpers.Launch("scene:Avatar", "0 P1Found true", "0 P1AbsRShoulder 0 1.4 2", "0 P1AbsRHand 0 1.2 2",
            "0 P1LShoulderAbduction 90", "0 P1RShoulderAbduction 45", "0 P1RElbowFlexionExtension 90", "0 P1RLean 10",
            "3 P1AbsRHand 0 1.8 2");
        r.RunUntil(2);
        TorsoAnimate t = Object.FindObjectOfType<TorsoAnimate>();
        // Left abduction 90 shows as z 270, that is -90, while right abduction 45 shows as 45, so
        // the two arms turn opposite ways. A lean of 10 shows as 350 in the same way.
        Assert.Equal(270, t.upperLArm.localEulerAngles.z, 0);
        Assert.Equal(45, t.upperRArm.localEulerAngles.z, 0);
        Assert.Equal(90, t.lowerRArm.localEulerAngles.z, 0);
        Assert.Equal(350, t.body.localEulerAngles.z, 0);
        float y = GameObject.Find("HoverPlayer").transform.position.y;
        r.RunUntil(4);
        Assert.True(GameObject.Find("HoverPlayer").transform.position.y > y + 1); // pushed up by the right hand
        Assert.Equal(10, Object.FindObjectsOfType<CircleCollider2D>().Length - 1); // TestScript's ten capsules
    }

    [Fact]
    public void SavedGameDataLoadsBackForTheSamePlayerOnly()
    {
        // Profile 7 is the player the save below is filed under.
        Runner r = Helpers.Launch("scene:Init", "0 P1ProfileID 7");
        r.RunUntil(0.1f);
        GameDataManager.instance.gameData.hiScore1P = 1234;
        GameDataManager.instance.gameData.unlocked1P[3] = true;
        GameDataManager.instance.SaveGame("menu");
        // Replacing the data with a fresh GameData proves the values below come back from the save
        // and not from memory.
        GameDataManager.instance.gameData = new GameData();
        GameDataManager.instance.LoadGame("menu");
        Assert.Equal(1234, GameDataManager.instance.gameData.hiScore1P);
        Assert.True(GameDataManager.instance.gameData.unlocked1P[3]);

        // LoadGame for profile 8 finds no save and leaves hiScore1P at 0, even though 1234 was
        // loaded just before.
        r.Client.P1ProfileID = 8; // a new player: no save file
        GameDataManager.instance.LoadGame("menu");
        Assert.Equal(0, GameDataManager.instance.gameData.hiScore1P);
    }

    [Fact]
    public void StringResourcesSaveSettingsWritesWhatLoadResourcesReads()
    {
        // The real Strings.xml is overwritten, so its old text is kept and restored in finally, or
        // the file is deleted if none existed.
        string path = Application.dataPath + "/Strings.xml";
        string kept = File.Exists(path) ? File.ReadAllText(path) : null;
        try
        {
            StringResources s = StringResources.LoadResources();
            s.Resources = new[] { "waiting", "rest" };
            s.BestHeight = 42;
            s.SaveSettings();
            // A second LoadResources reads from the file just written, not from the object changed
            // above.
            StringResources back = StringResources.LoadResources();
            Assert.Equal(new[] { "waiting", "rest" }, back.Resources);
            Assert.Equal(42, back.BestHeight);
        }
        finally
        {
            if (kept != null) File.WriteAllText(path, kept); else File.Delete(path);
        }
    }
}
