/*
 * Acts as a launcher. Each frame until a scene loads, it looks for the BBBInterface.Client. Once
 * that client reports a connection, it applies per-game settings, sends them, sets
 * KinectData.instance.okGo and loads a one- or two-player scene chosen by the client's player
 * count. The loaded flag makes this happen once, so later frames do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitGame : MonoBehaviour {
    /// <summary>
    /// Found by search in Update rather than assigned, so it is null for at least the first frame.
    /// </summary>
    private BBBInterface.Client kinect;

    public enum GameType {
        BOOTLE_BALL, CLIFF_CLIMBER, WIZARDS_ADVENTURE, WAR_PAINT, BOOTLE_BAND, BOOTLE_KART, PAINT_BALLER, ASTRO_BOOTLE, MUSIC_MASTER, COLOUR_FILL, JETPACK_BOOTLE, BUBBLE_LAB,BIRD_ADVENTURE, MAGIC_BLOCKS, POWER_WASHER, OTHER
    };

    public GameType gameType;

    /// <summary>
    /// Empty means fall back to a build index instead of a scene name; UpdateGameSettings may
    /// overwrite both fields for some game types.
    /// </summary>
    public string scene1P = "";
    public string scene2P = "";

    /// <summary>
    /// Set just before a scene load so the connect-and-load sequence never repeats.
    /// </summary>
    private bool loaded;
	// Use this for initialization
	void Start () {
        
    }

    // Update is called once per frame
    void Update() {
        if (!loaded) { 
            // Unity's null check on the component. The search repeats each frame until a client
            // exists, and the connection is tested only on a later frame.
            if (!kinect) { 
                kinect = FindObjectOfType(typeof(BBBInterface.Client)) as BBBInterface.Client;
            }
            else if (kinect.IsInterfaceConnected()) {
                // Settings are filled in first because SendSettings and the scene choice below
                // both read what UpdateGameSettings writes.
                UpdateGameSettings();
                kinect.SendSettings();
                KinectData.instance.okGo = true;
                // Any player count other than 1, including 0, takes the two-player branch.
                if (kinect.NumPlayers == 1)
                {
                    loaded = true;
                    if (scene1P.Equals(""))
                    {
                        SceneManager.LoadScene(1);
                    }
                    else
                    {
                        SceneManager.LoadScene(scene1P);
                    }
                }
                else
                {
                    loaded = true;
                    if (scene2P.Equals(""))
                    {
                        // Build index 2 is used only when the build has at least three scenes;
                        // with one or two scenes the one-player index 1 is reused.
                        if (SceneManager.sceneCountInBuildSettings > 2)
                        {
                            SceneManager.LoadScene(2);
                        }
                        else {
                            SceneManager.LoadScene(1);

                        }
                    }
                    else
                    {
                        SceneManager.LoadScene(scene2P);
                    }
                }
            }
        }
    }

    private void UpdateGameSettings()
    {
        // Cases with only a break leave scene1P, scene2P and the client flags as set in the
        // inspector. An empty scene2P set here sends two-player sessions to the build-index
        // fallback in Update.
        switch (gameType) { 
            case GameType.BOOTLE_BALL:
                break;
            case GameType.CLIFF_CLIMBER:
                break;
            case GameType.WIZARDS_ADVENTURE:
                break;
            case GameType.WAR_PAINT:
                break;
            case GameType.BOOTLE_BAND:
                break;
            case GameType.BOOTLE_KART:
                scene1P = "RacerInfinite";
                scene2P = "Racer2P";
                break;
            case GameType.PAINT_BALLER:
                scene1P = "Matching";
                scene2P = "";
                break;
            case GameType.ASTRO_BOOTLE:
                scene1P = "Jumper";
                scene2P = "";
                break;
            case GameType.MUSIC_MASTER:
                break;
            case GameType.COLOUR_FILL:
                scene1P = "BlockFillPrototype";
                scene2P = "BlockFillPrototype";
                break;
            case GameType.JETPACK_BOOTLE:
                scene1P = "JetpackSingleplayer";
                scene2P = "";
                break;
            case GameType.BUBBLE_LAB:
                scene1P = "BlockShooter";
                scene2P = "";
                break;
            case GameType.BIRD_ADVENTURE:
                scene1P = "FlapperPrototype";
                scene2P = "";
                break;
            case GameType.MAGIC_BLOCKS:
                scene1P = "BlockBuilder";
                scene2P = "BlockBuilderMultiplayer";
                break;
            case GameType.POWER_WASHER:
                scene1P = "PowerWasher";
                scene2P = "";
                // These client tracking flags are changed here so that SendSettings, called right
                // after, sends them.
                kinect.EnableReachP1 = true;
                kinect.EnableSpineP1 = true;
                kinect.EnableHandP2 = false;
                kinect.EnableShoulderP2 = false;
                kinect.EnableLeanP1 = false;
                kinect.EnableLeanP2 = false;
                kinect.EnableShoulderAbductionP2 = false;
                kinect.EnableShoulderFlexionP2 = false;
			    kinect.EnableElbowFlexionExtensionP1 = true;
                break;
            case GameType.OTHER:
                break;
        }
}
}
