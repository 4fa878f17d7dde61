using System;
using System.IO;
using UnityEngine;

// Runs the start on the test clock in a fresh data folder (or a given one) and hands back what it
// prints for each batch of typed commands.
public sealed class PlayerSession : IDisposable
{
    public readonly string dataFolder;
    readonly StringWriter _out = new StringWriter();
    readonly TextWriter _console = Console.Out;
    int _read;

    public PlayerSession(string scene = Scenes.Splash, string dataFolder = null)
    {
        this.dataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid());
        EngineLoop.Reset();
        Setting.Clear();
        Console.SetOut(_out);
        Host.Start(this.dataFolder, scene, true);
    }

    // runs the commands and returns what was printed since the last call
    public string Run(params string[] commands)
    {
        foreach (string c in commands) Host.Execute(c, true);
        string all = _out.ToString();
        string text = all.Substring(_read);
        _read = all.Length;
        return text;
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        EngineLoop.Reset();
        Setting.Clear();
    }
}
