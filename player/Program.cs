// The start: does Unity's part for the game. It builds the scenes in code, runs frames in real time
// and reads typed commands from standard input between frames (see README.md).
//   dotnet run --project player -- [--data DIR] [--scene NAME]
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Path.GetTempPath(), "freekick-player");
        string scene = Scenes.Splash;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--scene") scene = args[i + 1];
        }
        Host.Start(data, scene);

        // commands are read on their own thread so frames go on while nothing is typed
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); });
        reader.IsBackground = true;
        reader.Start();

        while (!Application.isQuitting)
        {
            string line;
            if (lines.TryTake(out line)) { if (!Host.Execute(line, false)) break; }
            else if (lines.IsCompleted) break;
            else EngineLoop.RunFor(0f);
        }
        return 0;
    }
}
