using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class ShootingTests
    {
        /// <summary>After Continue the save is loaded once, so of the 16 rounds saved 8
        /// sit in the pistol's clip and 8 are carried; eight shots (sound, trail, shell) empty the
        /// clip, the next trigger reloads the last 8, and when those are shot "Empty"
        /// shows.</summary>
        [Fact]
        public void ShootingReloadsTheCarriedRoundsAndRunsDry()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 4);
            var commands = new List<string> { "wait 1400", "click Continue", "wait 600", "mouse 1900 560", "show" };
            commands.AddRange(HostRun.Presses("Mouse0", 8, 20));
            commands.AddRange(new[] { "show", "press Mouse0", "wait 90", "show" });
            commands.AddRange(HostRun.Presses("Mouse0", 9, 20));
            commands.AddRange(new[] { "show", "quit" });
            var (exit, output) = HostRun.Run(data, commands.ToArray());

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Matches("Statusbar\\s+\"1\"\\s+\"1\"\\s+\"8\"", screens[1]);
            Assert.Contains("[sound] Pistol Shot", screens[2]);
            Assert.Contains("[sprite] Line(Clone)", screens[2]);
            Assert.Contains("[sprite] Pistol Shell(Clone)", screens[2]);
            Assert.Matches("Statusbar\\s+\"1\"\\s+\"1\"\\s+\"0\"", screens[3]);
            Assert.DoesNotContain("Empty", screens[3]);
            Assert.Contains("Empty", screens[4]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
