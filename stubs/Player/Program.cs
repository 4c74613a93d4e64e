// The player's start: reads commands from standard input while the frames run. With --servers it
// starts the stand-in servers (stubs/Servers) beside it and hands them the send and drop lines.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;

static class Program
{
    static int Main(string[] args)
    {
        string data = "run/data";
        bool servers = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--servers") servers = true;
        }
        Console.OutputEncoding = new System.Text.UTF8Encoding(false);
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string l;
            while ((l = Console.ReadLine()) != null) lines.Add(l);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        if (servers && Environment.GetEnvironmentVariable("SERVICE_ADDRESS") == null) Environment.SetEnvironmentVariable("SERVICE_ADDRESS", "http://127.0.0.1:8765/");
        Process server = null;
        if (servers) server = StartServers();
        Player player = new Player(Console.Out, data);
        if (server != null) player.ServerCommand = l => { server.StandardInput.WriteLine(l); server.StandardInput.Flush(); };
        try
        {
            player.Start();
            while (!player.Quit)
            {
                string line;
                if (lines.TryTake(out line)) player.Execute(line);
                else if (lines.IsCompleted) break;
                else player.Frame();
            }
        }
        finally
        {
            if (server != null && !server.HasExited) { try { server.Kill(); } catch (InvalidOperationException) { } }
        }
        return 0;
    }

    static Process StartServers()
    {
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Servers.exe");
        var psi = new ProcessStartInfo("mono", "\"" + exe + "\"")
        {
            UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
            StandardOutputEncoding = System.Text.Encoding.UTF8
        };
        Process p = Process.Start(psi);
        p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (UnityEngine.EngineRuntime.LogLock) { Console.WriteLine(e.Data); Console.Out.Flush(); } };
        p.BeginOutputReadLine();
        Thread.Sleep(1000);
        return p;
    }
}
