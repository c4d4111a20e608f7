// The host: plays the engine's player for one App object. It sets the platform (the editor),
// dataPath (so that SysDef.DEFAULT_RES_URL finds res/android/) and a writable persistentDataPath,
// creates App and runs the frame loop. Typed commands stand in for input and screen:
//   click PATH | type PATH TEXT | drag PATH DX | wait SECONDS | screen | quit
// PATH is a path of object names under the UI root, e.g. HallFrame/TopPanel/BtnAddGold.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        string repo = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(repo, "res", "android")))
        {
            repo = Path.GetDirectoryName(repo.TrimEnd('/'));
        }
        Application.platform = RuntimePlatform.WindowsEditor;
        Application.dataPath = Path.Combine(repo, "example", "Assets");
        Application.persistentDataPath = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(repo, "example", "Persistent");
        new GameObject("App").AddComponent<App>();

        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) { commands.Add(line); }
            commands.Add("quit");
        }) { IsBackground = true }.Start();

        while (!Application.isQuitting)
        {
            Frame();
            string line;
            if (commands.TryTake(out line) && !Host.Run(line.Trim()))
            {
                break;
            }
        }
    }

    internal static void Frame()
    {
        EngineLoop.Tick(1f / SysDef.TARGET_FPS);
        Thread.Sleep(1000 / SysDef.TARGET_FPS);
    }
}
