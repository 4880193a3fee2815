using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class BreakablesTests
    {
        /// <summary>Issue 19: kicks break the kick-only crate, whose pieces fly off and lie on the
        /// floor (here against the level's wall); past the zombie (shot down on the way), two
        /// shots set the barrel burning until it blows, popping the lamp over it.</summary>
        [Fact]
        public void KicksBreakTheCrateAndAShotBarrelBlowsUp()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 4);
            string[] Repeat(int times, params string[] commands) => Enumerable.Repeat(commands, times).SelectMany(c => c).ToArray();
            var commands = new List<string> { "wait 1400", "click Continue", "wait 600", "hold D 56", "mouse 20 560" };
            commands.AddRange(Repeat(4, "press Mouse1", "wait 40"));
            commands.AddRange(new[] { "show", "mouse 1900 500", "hold D 380" });
            commands.AddRange(Repeat(6, "press Mouse0", "wait 20").Concat(new[] { "press Mouse1", "wait 30", "press R", "wait 60" }));
            commands.AddRange(Repeat(6, "press Mouse0", "wait 20"));
            commands.AddRange(new[] { "wait 30", "hold D 96", "press Mouse0", "wait 20", "press Mouse0", "wait 185", "show", "quit" });
            var (exit, output) = HostRun.Run(data, commands.ToArray());

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.DoesNotContain("[sprite] Crate at", screens[1]);
            Assert.Contains("[sprite] Crate Piece at 0.2, -0.8", screens[1]);
            Assert.DoesNotContain("[sprite] Barrel at", screens[2]);
            Assert.Contains("[sound] Explosion", screens[2]);
            Assert.Contains("[sound] Lamp Pop", screens[2]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
