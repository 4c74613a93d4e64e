// Test helper: the game as the player runs it, in this process, with its own data folder, fast.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Game : IDisposable
{
    readonly StringWriter log = new StringWriter();
    public readonly Player Player;
    public readonly string DataDir;

    /// <summary>The service addresses point at this machine in every test.</summary>
    static Game() { Environment.SetEnvironmentVariable("SERVICE_ADDRESS", "http://127.0.0.1:8765/"); }

    /// <summary>Opens the first scene, or the named one, at 20 times the speed.</summary>
    public Game(string scene = null, string dataDir = null)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "aquarium-test-" + Guid.NewGuid().ToString("N"));
        Player = new Player(log, DataDir) { Speed = 20 };
        if (scene == null) Player.Start(); else Player.Execute("scene " + scene);
    }

    /// <summary>Runs the commands; returns what they printed.</summary>
    public string Run(params string[] commands)
    {
        int from = Log.Length;
        foreach (string c in commands) Player.Execute(c);
        return Log.Substring(from);
    }

    public string Log { get { lock (EngineRuntime.LogLock) return log.ToString(); } }

    /// <summary>The screen as the show command prints it.</summary>
    public string Show(string path = "") { return Run("show " + path); }

    public GameObject Find(string path) { return Player.Find(path); }

    public T Get<T>(string path) where T : Component { return Find(path).GetComponent<T>(); }

    public void Dispose()
    {
        EngineRuntime.Reset();
        try { Directory.Delete(DataDir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
    }
}
