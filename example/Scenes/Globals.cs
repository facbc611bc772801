using System;
using System.Reflection;
using BBBInterface;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene builders: what the Unity scenes and their prefabs hold, just the objects and values the scripts read.
/// Each scene is a public static method named as the scene; the build's scene list is BuildList, in order.
/// </summary>
public static partial class Scenes
{
    /// <summary>The build's scene list: the first scene, then each game's scenes by the names InitGame uses.</summary>
    public static readonly string[] BuildList = {
        "Init", "MainMenu", "Avatar",
        "RacerInfinite", "Racer2P", "Racer", "RacerTitle", "Matching", "Jumper", "BlockFillPrototype", "JetpackSingleplayer",
        "BlockShooter", "FlapperPrototype", "BlockBuilder", "BlockBuilderMultiplayer", "BlockBuilderChallenge",
        "PowerWasher", "BlockyDefender", "BlockyMaze", "BlockyPainting", "BlockyPlayer",
    };

    public static InitGame.GameType gameType = InitGame.GameType.OTHER;

    /// <summary>Registers the build's scenes that have a builder, and the resources.</summary>
    public static void Register()
    {
        foreach (string name in BuildList)
        {
            MethodInfo m = typeof(Scenes).GetMethod(name, BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
            if (m != null) Engine.AddScene(name, () => m.Invoke(null, null));
        }
        Engine.Build(() =>
        {
            GameObject sfx = Make.Go("SfxPrefab");
            Make.Audio(sfx);
            Make.Add<DestroyAfter>(sfx, d => d.timer = 3);
            Engine.AddResource("SfxPrefab", Make.Prefab(sfx));
        });
    }

    /// <summary>The first scene: the globals and InitGame with the game type.</summary>
    public static void Init()
    {
        CreateGlobals();
        Make.Add<InitGame>(Make.Go("InitGame"), g => g.gameType = gameType);
    }

    /// <summary>A CreateGlobals whose globals prefab holds what every game finds.</summary>
    public static void CreateGlobals()
    {
        Make.Add<CreateGlobals>(Make.Go("CreateGlobals"), c => c.globalGameObjects = new[] { GlobalsPrefab().transform });
    }

    static GameObject GlobalsPrefab()
    {
        GameObject globals = Make.Go("Globals");

        GameObject kinect = Make.Go("KinectData", globals.transform);
        Client client = Make.Add<Client>(kinect);
        Make.Add<KinectData>(kinect);

        GameObject sound = Make.Go("SoundManager", globals.transform);
        Make.Audio(sound); // music intro
        AudioSource musicLoop = Make.Audio(sound);
        musicLoop.loop = true;
        Make.Audio(sound); // sfx
        Make.Add<SoundManager>(sound);

        Make.Add<GameDataManager>(Make.Go("GameDataManager", globals.transform), g => g.gameData = new GameData());

        GameObject frame = Make.Go("Video Frame", globals.transform);
        VideoFrameController video = Make.Add<VideoFrameController>(frame, v =>
        {
            v.SmallPosition = new Vector3(7, -4, 0); v.SmallScale = new Vector3(0.25f, 0.25f, 1);
            v.LargePosition = Vector3.zero; v.LargeScale = Vector3.one;
        });
        frame.transform.localPosition = video.SmallPosition;
        frame.transform.localScale = video.SmallScale;
        Make.Add<MeshRenderer>(Make.Go("PlayerView", frame.transform));

        GameObject pauser = Make.Go("Pauser", globals.transform);
        GameObject icon = Make.Ui<Image>("HandRaiseIcon", pauser.transform, i => i.color = new Color(1, 1, 1, 0)).gameObject;
        CanvasGroup box = Make.Ui<CanvasGroup>("PauseTextBox", pauser.transform, g => g.alpha = 0);
        Make.Add<Pauser>(pauser, p =>
        {
            p.HandRaiseIcon = icon;
            p.playerViewController = video;
            p.kinect = client;
            p.noOneThere = Make.Audio(Make.Go("NoOneThere", pauser.transform), "no one there", 2);
            p.raiseYourHand = Make.Audio(Make.Go("RaiseYourHand", pauser.transform), "raise your hand", 2);
            p.handRaisedSFX = Make.Audio(Make.Go("HandRaisedSfx", pauser.transform), "hand raised", 0.5f);
            p.pausedSFX = Make.Audio(Make.Go("PausedSfx", pauser.transform), "paused", 0.5f);
            p.bgMusic = musicLoop;
            p.pauseText = Make.Text("PauseText", box.transform);
            p.pauseTextBox = box;
            p.pauseUI = Make.Ui<CanvasGroup>("PauseUI", pauser.transform);
            p.pauseMessages = new[] { "Paused", "Raise your hand to continue" };
            p.delayHandRaiseReminder = 3;
            p.delayHandRaiseDebounce = 0.5f;
            p.delayPauseMessageSwitch = 2;
        });
        return Make.Prefab(globals);
    }
}
