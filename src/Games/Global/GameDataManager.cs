using UnityEngine;
using System.IO;

/// <summary>
/// Serializable so JsonUtility can write and read the public fields below.
/// </summary>
[System.Serializable]
public class GameData{

    //tells us if we have seen the tutorial for this game
    public bool tutorial;

    //score for the games
    public int[] performance1P;
    public int[] performance2P;
    public bool[] unlocked1P;
    public bool[] unlocked2P;

    //hi scores for the games
    public int hiScore1P;
    public int hiScore2P;

    //total points earned across games
    public int currency;

    public GameData() {
        // Each per-game array has fifty slots.
        performance1P = new int[50];
        performance2P = new int[50];
        unlocked1P = new bool[50];
        unlocked2P = new bool[50];
        hiScore1P = 0;
        hiScore2P = 0;
        currency = 0;
    }
}

public class GameDataManager : MonoBehaviour {

    public static GameDataManager instance = null;
    public GameData gameData;

    /// <summary>
    /// Singleton: the first instance survives scene loads, and later copies destroy themselves.
    /// </summary>
    void Awake() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != this) {
            Destroy(gameObject);
        }
    }

    //Saves current game progress to file
    //gameName = name of the current game (e.g "kickball")
    public void SaveGame(string gameName) {
        // Needs KinectData.instance to exist; the file is keyed only by player 1's ID.
        string playerID = KinectData.instance.GetPlayerID(1);
        // One file per game and player, for example "kickball_" + ID + "savedGames.gd" in the
        // persistent data folder.
        string path = Application.persistentDataPath + "/" + gameName + "_" + playerID + "savedGames.gd";
        File.WriteAllText(path, JsonUtility.ToJson(gameData));
    }

    //Loads previous game progress from file
    public void LoadGame(string gameName) {
        Debug.Log(Application.persistentDataPath);
        string playerID = KinectData.instance.GetPlayerID(1);
        string path = Application.persistentDataPath + "/" + gameName + "_" + playerID + "savedGames.gd";

        // With no saved file, progress resets to fresh defaults instead of keeping the data
        // already in memory.
        if (File.Exists(path)) {
            gameData = JsonUtility.FromJson<GameData>(File.ReadAllText(path));

            Debug.Log("Success!");
        }
        else {
            gameData = new GameData();
        }
    }
}
