using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Game.Tests
{
    /// <summary>Runs the start (host/) as a player would, in its own process with its own save
    /// folder, feeding it commands; gives back what it printed.</summary>
    public static class HostRun
    {
        /// <summary>A key pressed the given times, each press followed by a wait of the given
        /// frames.</summary>
        public static IEnumerable<string> Presses(string key, int times, int wait)
        {
            return Enumerable.Repeat(new[] { "press " + key, "wait " + wait }, times).SelectMany(press => press);
        }

        /// <summary>Scene 4's Zombie 1 put down as it comes at the hero (facing it): kicks and
        /// shots, a reload, more shots.</summary>
        public static IEnumerable<string> DownZombie1()
        {
            return Enumerable.Range(0, 4).SelectMany(_ => Presses("Mouse1", 1, 30).Concat(Presses("Mouse0", 2, 30)))
                .Concat(Presses("R", 1, 90)).Concat(Presses("Mouse0", 4, 20));
        }

        /// <summary>The road's four vents as the screen shows them, with their fills.</summary>
        public static readonly Regex Vents = new Regex("Vent 1 (\\d+)%[\\s\\S]*Vent 2 (\\d+)%[\\s\\S]*Vent 3 (\\d+)%[\\s\\S]*Vent 4 (\\d+)%");

        /// <summary>The cabin's power given back: the vents other than the hottest (read off the
        /// screen by <see cref="Vents"/>) held and the brake lock drained (the pointer held on its
        /// handle); then the given commands.</summary>
        public static string[] RepairPanels(Match vents, params string[] then)
        {
            var fills = Enumerable.Range(1, 4).Select(v => int.Parse(vents.Groups[v].Value)).ToList();
            return Enumerable.Range(1, 4).Where(v => v != fills.IndexOf(fills.Max()) + 1).Select(v => "hold Vent Button " + v + " 30")
                .Concat(new[] { "mouse 0 0", "hold Handle 60" }).Concat(then).ToArray();
        }

        public static string NewDataFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static (int ExitCode, string Output) Run(string dataFolder, params string[] commands)
        {
            return Run(dataFolder, commands, null, null);
        }

        /// <summary>A run whose later commands depend on the screen: after the first commands it
        /// reads what is printed until <paramref name="until"/> matches it, then sends the
        /// commands that <paramref name="then"/> makes of the match.</summary>
        public static (int ExitCode, string Output) Run(string dataFolder, string[] commands, Regex until, Func<Match, string[]> then)
        {
            var info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
            info.ArgumentList.Add("--data");
            info.ArgumentList.Add(dataFolder);
            using (var process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                var seen = new StringBuilder();
                foreach (var command in commands) process.StandardInput.WriteLine(command);
                if (until != null)
                {
                    Match match;
                    while (!(match = until.Match(seen.ToString())).Success)
                    {
                        var line = process.StandardOutput.ReadLineAsync();
                        if (!line.Wait(120000))
                        {
                            process.Kill(true);
                            throw new TimeoutException("the screen did not show " + until);
                        }
                        if (line.Result == null) break;
                        seen.AppendLine(line.Result);
                    }
                    foreach (var command in then(match)) process.StandardInput.WriteLine(command);
                }
                var output = process.StandardOutput.ReadToEndAsync();
                process.StandardInput.Close();
                if (!process.WaitForExit(120000))
                {
                    process.Kill(true);
                    throw new TimeoutException("the game did not end");
                }
                return (process.ExitCode, seen + output.Result + error.Result);
            }
        }
    }
}
