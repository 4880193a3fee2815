using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class BreakablesTests
    {
        /// <summary>Kicks break the kick-only crate, whose pieces fly off and lie on the
        /// floor (here against the level's wall); past the zombie (kicked and shot down on the
        /// way, as the enemies' test does), shots set the barrel burning until it blows, popping
        /// the lamp over it.</summary>
        [Fact]
        public void KicksBreakTheCrateAndAShotBarrelBlowsUp()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 4);
            var commands = new List<string> { "wait 1400", "click Continue", "wait 600", "hold D 56", "mouse 20 560" };
            commands.AddRange(HostRun.Presses("Mouse1", 4, 40));
            commands.AddRange(new[] { "show", "mouse 1900 560", "hold D 310", "wait 120" });
            commands.AddRange(HostRun.DownZombie1());
            commands.AddRange(new[] { "hold D 180", "mouse 1900 500" });
            commands.AddRange(HostRun.Presses("R", 1, 90));
            commands.AddRange(HostRun.Presses("Mouse0", 3, 20));
            commands.AddRange(new[] { "wait 150", "show", "quit" });
            var (exit, output) = HostRun.Run(data, commands.ToArray());

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.DoesNotContain("[sprite] Crate at", screens[1]);
            Assert.Contains("[sprite] Crate Piece at 0.2, -0.8", screens[1]);
            Assert.DoesNotContain("[sprite] Barrel at", screens[2]);
            Assert.Contains("[sound] Explosion", screens[2]);
            Assert.Contains("[sprite] Lamp at 38.0, 1.5 (Play)", screens[2]);
            Assert.Contains("[sound] Lamp Pop", screens[2]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
