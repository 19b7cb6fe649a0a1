// Stand-in for the game's servers, run on its own: GameServer [port] [folder], or the settings
// GAME_SERVER_PORT and GAME_SERVER_DIR. Serves until the process is stopped.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            string folder = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_SERVER_DIR") ?? "server-files";
            int port = string.IsNullOrEmpty(portText) ? 8080 : int.Parse(portText);
            Console.WriteLine("Game server at " + Server.Start(folder, port) + " serving " + folder);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
