using System;
using System.IO;

namespace Host
{
    /// <summary>
    /// The start: does the engine player's part. Registers the build list, loads scene 0, then
    /// reads commands (one a line, from the file named as the argument or from standard input)
    /// and runs frames. `--data DIR` (or GAME_DATA_DIR) names the folder of saves and preferences.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            TextReader commands = Console.In;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) UnityEngine.Application.dataFolder = args[++i];
                else commands = File.OpenText(args[i]);
            }
            var player = new Player(Console.Out);
            player.Start();
            string line;
            while (!player.Quit && (line = commands.ReadLine()) != null)
            {
                player.Execute(line);
            }
            if (!player.Quit) player.Execute("quit");
            return 0;
        }
    }
}
