using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the example host does: the game server stand-in in this process, the
/// remote resource folder served on 127.0.0.1:8000, and App on a fresh engine, stepped frame by
/// frame.
/// </summary>
static class Harness
{
    public static readonly string Repo = FindRepo();
    static GameServer _server;
    static int _mark;

    /// <summary>
    /// The calls that the server stand-in received since the last boot, as "name(args)".
    /// </summary>
    public static System.Collections.Generic.List<string> Calls
    {
        get { return Server.Received.GetRange(_mark, Server.Received.Count - _mark); }
    }

    public static GameServer Server
    {
        get
        {
            if (_server == null)
            {
                _server = new GameServer(7000, Path.Combine(Repo, "stubs", "GameServer", "player.json"));
                _server.Start();
                ServeRemoteFolder();
            }
            return _server;
        }
    }

    static string FindRepo()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.csproj")))
        {
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        }
        return dir;
    }

    static void ServeRemoteFolder()
    {
        try
        {
            new TcpClient("127.0.0.1", 8000).Close();
        }
        catch (SocketException)
        {
            Process http = Process.Start(new ProcessStartInfo("python3", "-m http.server 8000 --bind 127.0.0.1")
            {
                WorkingDirectory = Path.Combine(Repo, "res", "remote"),
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            });
            AppDomain.CurrentDomain.ProcessExit += (s, e) => http.Kill();
            System.Threading.Thread.Sleep(1000);
        }
    }

    /// <summary>
    /// A new engine with App on it; persistent is the writable folder (a new one when null).
    /// </summary>
    public static void Boot(string persistent = null)
    {
        _mark = Server.Received.Count;
        EngineLoop.Reset();
        Application.platform = RuntimePlatform.WindowsEditor;
        Application.dataPath = Path.Combine(Repo, "example", "Assets");
        Application.persistentDataPath = persistent ?? NewFolder();
        new GameObject("App").AddComponent<App>();
    }

    public static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// Boots and steps until the hall is shown with the server's player.
    /// </summary>
    public static void StartToHall(string persistent = null)
    {
        Boot(persistent);
        Run(() => Shown(FrameID.HALL_FRAME), 20);
        Frames(2);
    }

    public static bool Shown(FrameID id)
    {
        BaseFrame frame = App.UI.GetActivedFrame(id);
        return frame != null && frame.FrameObj && frame.FrameObj.activeInHierarchy;
    }

    public static void Run(Func<bool> done, float seconds = 5)
    {
        Assert.True(EngineLoop.RunUntil(done, seconds), "timed out");
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineLoop.Tick(1f / SysDef.TARGET_FPS);
        }
    }

    /// <summary>
    /// Steps game time, e.g. to let a scale animation finish.
    /// </summary>
    public static void Seconds(float seconds)
    {
        Frames((int)(seconds * SysDef.TARGET_FPS) + 1);
    }

    public static void Click(string path)
    {
        Host.Run("click " + path);
    }

    public static string Text(string path)
    {
        return Host.Find(path).GetComponent<UILabel>().text;
    }
}
