// The start's typed commands, shared by the console program and the tests (which pass stepped = true
// to run frames on the test clock instead of real time).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// The length of one stepped frame; in stepped mode, Run always advances at least this much.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    /// <summary>
    /// Start reads this when it sets Resources.folder, so a different folder must be assigned
    /// before Start is called.
    /// </summary>
    public static string resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

    // sets the engine's folders, registers the scenes and loads the first one
    public static void Start(string dataFolder, string firstScene, bool stepped = false)
    {
        // Creates the data folder before it becomes persistentDataPath; nothing happens if the
        // folder already exists.
        Directory.CreateDirectory(dataFolder);
        Application.persistentDataPath = dataFolder;
        Application.dataPath = AppContext.BaseDirectory;
        Resources.folder = resourcesFolder;
        Scenes.Register();
        Application.LoadLevel(firstScene);
        // A zero-length run. In stepped mode it still plays one frame, so the first scene gets
        // started.
        Run(0f, stepped);
    }

    static void Run(float seconds, bool stepped)
    {
        // Mathf.Max keeps a stepped run at least one frame long, so wait 0 still steps 1/30 s.
        if (stepped) EngineLoop.StepFor(Mathf.Max(seconds, FrameTime), FrameTime);
        else EngineLoop.RunFor(seconds);
    }

    // runs one typed command; false for quit
    public static bool Execute(string line, bool stepped)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without being echoed.
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        Console.WriteLine("> " + line.Trim());
        switch (w[0])
        {
            case "quit":
                return false;
            case "wait":
                // The invariant culture makes 0.5 parse the same on every locale. A wait with no
                // number after it throws.
                Run(float.Parse(w[1], CultureInfo.InvariantCulture), stepped);
                return true;
            case "screen":
                Console.Write(UIScreen.Render());
                return true;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                // Input commands break rather than return, so they reach the zero-length run
                // below, which lets a frame handle them.
                break;
            case "touch":
                Input.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
                break;
            case "tap":
            case "press":
            case "drag":
            case "release":
            case "type":
                if (!Pointer(w)) Console.WriteLine("no such control on the screen: " + (w.Length > 1 ? w[1] : ""));
                break;
            default:
                Console.WriteLine("unknown command: " + w[0]);
                return true;
        }
        Run(0f, stepped);
        return true;
    }

    static bool Pointer(string[] w)
    {
        if (w.Length < 2) return false;
        GameObject go = UIScreen.Find(w[1]);
        if (go == null) return false;
        // Two numbers after the control name give a local point, so drag Slider 10 0 gives (10,
        // 0). Otherwise the point is zero, and it is always zero for type.
        Vector2 local = w.Length >= 4 && w[0] != "type" ? new Vector2(float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture)) : Vector2.zero;
        switch (w[0])
        {
            case "tap": return EZGUIInput.Tap(go);
            case "press": return EZGUIInput.Press(go, local);
            case "drag": return EZGUIInput.Drag(go, local);
            case "release": return EZGUIInput.Release(go);
            // Only type reaches this case. It joins every word after the control name, so type
            // Name hello world enters hello world.
            default: return EZGUIInput.Type(go, string.Join(" ", w, 2, w.Length - 2));
        }
    }
}
