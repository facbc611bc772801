using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using BBBInterface;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine editor's part: registers the build's scene list, loads the first scene (or one scene with the
/// globals beside it), feeds the input script to the Kinect stand-in and the keys, and steps the player loop.
/// </summary>
public class Runner
{
    public const float TimeLimit = 300;
    static Dictionary<FieldInfo, object> initialStatics;

    List<string[]> events = new List<string[]>();
    int next;
    bool stopped;
    string logPath;

    public Client Client { get { return UnityEngine.Object.FindObjectOfType<Client>(); } }

    /// <summary>Starts as the built game does: a game type (the first scene with InitGame) or "scene:Name".</summary>
    public static Runner Launch(string start, IEnumerable<string> input, string persistentDataPath = null)
    {
        ResetStatics();
        Engine.Reset();
        if (persistentDataPath != null) Application.persistentDataPath = persistentDataPath;
        Runner r = new Runner();
        foreach (string raw in input ?? new string[0])
        {
            string line = raw.Split('#')[0].Trim();
            if (line.Length == 0) continue;
            string[] e = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (e[1] == "seed") UnityEngine.Random.InitState(int.Parse(e[2]));
            else r.events.Add(e);
        }
        r.events = r.events.OrderBy(e => Num(e[0])).ToList(); // stable: lines at one time keep their order

        GlobalLogger.logger = new GlobalLogger();
        r.logPath = new DirectoryInfo(Path.Combine(Application.dataPath, "Logs")).GetFiles("*-Events.csv").OrderBy(f => f.Name).Last().FullName; // named by the time

        Scenes.Register();
        if (start.StartsWith("scene:"))
        {
            string name = start.Substring(6);
            int index = SceneIndex(name);
            if (index < 0) throw new ArgumentException("no scene " + name + " in the build list");
            Engine.Build(() => Scenes.CreateGlobals());
            Engine.LoadSceneNow(index);
        }
        else
        {
            Scenes.gameType = (InitGame.GameType)Enum.Parse(typeof(InitGame.GameType), start);
            Engine.LoadSceneNow(0);
        }
        return r;
    }

    public static int SceneIndex(string name)
    {
        for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings; i++)
            if (Engine.SceneName(i) == name) return i;
        return -1;
    }

    // A run starts as a new process would: the scripts' static fields back at their first values
    static void ResetStatics()
    {
        Assembly scripts = typeof(InitGame).Assembly;
        if (initialStatics == null)
        {
            initialStatics = new Dictionary<FieldInfo, object>();
            foreach (Type t in scripts.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly && !f.Name.Contains("<")) initialStatics[f] = f.GetValue(null);
            }
        }
        GlobalLogger open = (GlobalLogger)typeof(GlobalLogger).GetField("_logger", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); // not the getter: it makes one
        if (open != null) open.Close();
        foreach (KeyValuePair<FieldInfo, object> p in initialStatics) p.Key.SetValue(null, p.Value);
        UnityEngine.EventSystems.EventSystem.current = null;
    }

    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Steps frames until the game quits, the input says quit, or the time limit.</summary>
    public void Run() { RunUntil(TimeLimit); }

    /// <summary>Steps frames until the real time given (seconds since the start), applying the input on the way.</summary>
    public void RunUntil(float seconds)
    {
        while (!Engine.quit && !stopped && Time.realtimeSinceStartup < seconds - 1e-4f)
        {
            while (next < events.Count && Num(events[next][0]) <= Time.realtimeSinceStartup + 1e-4f)
            {
                if (!Apply(events[next++])) return;
            }
            Engine.Step();
        }
    }

    bool Apply(string[] e)
    {
        Client client = Client;
        switch (e[1])
        {
            case "quit": Engine.Print("Input: quit"); stopped = true; return false;
            case "connect": client.InterfaceConnected = true; return true;
            case "key": Input.SetKey(Input.Parse(e[2]), true); return true;
            case "up": Input.SetKey(Input.Parse(e[2]), false); return true;
            case "noblocks": client.Blocks[1].Clear(); client.Blocks[2].Clear(); return true;
            case "block":
                Block b = new Block { RealWorldPositon = new Vector3(Num(e[4]), Num(e[5]), Num(e[6])), NumStacked = e.Length > 7 ? int.Parse(e[7]) : 1 };
                client.Blocks[int.Parse(e[2])].Add(new KeyValuePair<Color, Block>(BlockColour(e[3]), b));
                return true;
            case "show": Show(e[2]); return true;
        }
        FieldInfo f = typeof(Client).GetField(e[1]);
        if (f == null) throw new ArgumentException("no Client field " + e[1]);
        object v;
        if (f.FieldType == typeof(bool)) v = bool.Parse(e[2]);
        else if (f.FieldType == typeof(int)) v = int.Parse(e[2]);
        else if (f.FieldType == typeof(float)) v = Num(e[2]);
        else if (f.FieldType == typeof(Vector2)) v = new Vector2(Num(e[2]), Num(e[3]));
        else v = new Vector3(Num(e[2]), Num(e[3]), e.Length > 4 ? Num(e[4]) : 0);
        f.SetValue(client, v);
        return true;
    }

    /// <summary>The colours of KinectData's colour profiles.</summary>
    public static Color BlockColour(string name)
    {
        switch (name)
        {
            case "red": return new Color(1, 0, 0);
            case "green": return new Color(0, 1, 0);
            case "blue": return new Color(0, 0, 1);
            case "yellow": return new Color(1, 1, 0);
        }
        throw new ArgumentException("no block colour " + name);
    }

    void Show(string name)
    {
        if (name == "selection")
        {
            GameObject selected = UnityEngine.EventSystems.EventSystem.current ? UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject : null;
            Engine.Print("Show: selection " + (selected ? selected.name : "none"));
            return;
        }
        GameObject go = GameObject.Find(name);
        if (go == null) { Engine.Print("Show: " + name + " not found"); return; }
        Transform t = go.transform;
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        Image img = go.GetComponent<Image>();
        AudioSource audio = go.GetComponent<AudioSource>();
        Engine.Print(string.Format(CultureInfo.InvariantCulture, "Show: {0} position {1} rotation z {2:F1} scale {3}{4}{5}{6}", name, t.position, t.eulerAngles.z, t.localScale,
            sr ? " colour " + sr.color : "", img ? " image " + (img.enabled ? "shown" : "hidden") + " fill " + img.fillAmount.ToString("F2", CultureInfo.InvariantCulture) : "",
            audio ? " audio " + (audio.isPlaying ? "playing" : "stopped") + " volume " + audio.volume.ToString(CultureInfo.InvariantCulture) : ""));
    }

    /// <summary>The run's event log: GlobalLogger's CSV from this run's header on. It closes the log: read it at the end of a run.</summary>
    public string EventLog()
    {
        GlobalLogger.logger.Close();
        string text = File.ReadAllText(logPath);
        int i = text.LastIndexOf("Time,Event");
        return i < 0 ? text : text.Substring(i);
    }

    /// <summary>The text of every active UI Text: the screen.</summary>
    public List<string> Screen()
    {
        List<string> l = new List<string>();
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.enabled && !string.IsNullOrEmpty(t.text)) l.Add(t.name + ": " + t.text.Replace("\n", " / "));
        return l;
    }

    public void PrintResults()
    {
        Console.WriteLine();
        Console.WriteLine("== Event log (" + logPath + ")");
        Console.Write(EventLog());
        Console.WriteLine();
        Console.WriteLine("== Screen");
        foreach (string s in Screen()) Console.WriteLine(s);
    }
}
