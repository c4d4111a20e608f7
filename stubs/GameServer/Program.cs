// Game server stand-in (not the real game server): the console entry point.
// Usage: dotnet run --project stubs/GameServer -- [port] [datafile]
//   port     default 7000, the port the shipped servers.txt names
//   datafile default player.json beside the program (copied from stubs/GameServer/player.json)
// Runs until Ctrl+C (or SIGTERM).
using System;
using System.IO;
using System.Threading;

namespace GameServerStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port = 7000;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: GameServer [port] [datafile]");
                return 2;
            }
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "player.json");
            dataFile = Path.GetFullPath(dataFile);
            if (!File.Exists(dataFile))
            {
                Console.Error.WriteLine("player data file not found: " + dataFile);
                return 2;
            }

            var server = new GameServer(port, dataFile);
            server.Start();
            Console.WriteLine("Game server stand-in listening on 127.0.0.1:" + server.Port + " (player data: " + dataFile + "); Ctrl+C stops it");

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
