// Stand-in for the servers the game talks to: starts the game server and the web service on 127.0.0.1.
using System;

internal static class Program
{
    public static int Main(string[] args)
    {
        GameServer game = new GameServer();
        WebService web = new WebService();
        game.Start();
        web.Start();
        Console.WriteLine("[servers] game server on 127.0.0.1:" + game.Port + ", web service on " + web.Address);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            game.Command(line);
        }
        game.Stop();
        web.Stop();
        return 0;
    }
}
