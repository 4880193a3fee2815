using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class KeypadTests
    {
        /// <summary>In scene 1 (reached through the dream, past its tutorial): read and closed, the
        /// timetable puts its random code on the code patch; at the service door's keypad a
        /// wrong code (digits 1, which no code holds) leaves the pad open and the door shut;
        /// the code read off the screen closes the pad and opens the door, whose sign comes
        /// down.</summary>
        [Fact]
        public void TheTimetablesCodeOpensTheServiceDoor()
        {
            var (exit, output) = HostRun.Run(HostRun.NewDataFolder(),
                new[] { "wait 1400", "click New Game", "wait 400", "click Next", "wait 60", "click Next", "wait 60", "click Next", "wait 400", "hold D 750", "wait 600", "hold D 100", "press E", "wait 30", "press E", "wait 10", "show" },
                new Regex("Code Patch\\s+\"(\\d{4})\""),
                code => new[] { "hold D 60", "press E", "wait 20", "press Alpha1", "press Alpha1", "press Alpha1", "press Alpha1", "wait 30", "show" }
                    .Concat(code.Groups[1].Value.Select(digit => "press Alpha" + digit)).Concat(new[] { "wait 200", "show", "quit" }).ToArray());

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.StartsWith("1 ", screens[1]);
            Assert.Contains("[panel] Keypad", screens[2]);
            Assert.Contains("[sprite] Keep Out Sign", screens[2]);
            Assert.DoesNotContain("[panel] Keypad", screens[3]);
            Assert.DoesNotContain("Keep Out Sign", screens[3]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
