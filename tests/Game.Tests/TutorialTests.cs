using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests
    {
        /// <summary>From a new game: the home opens with the tutorial's first page and
        /// time stopped (the hero does not walk); a second Next too soon after the first is
        /// ignored; Next on the last page closes the tutorial and time runs again.</summary>
        [Fact]
        public void TheTutorialStopsTimeUntilItsLastPageIsTurned()
        {
            var data = HostRun.NewDataFolder();
            var (exit, output) = HostRun.Run(data, "wait 1400", "click New Game", "wait 400", "hold D 60", "show",
                "click Next", "wait 5", "click Next", "wait 90", "show",
                "click Next", "wait 60", "click Next", "wait 400", "hold D 60", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.StartsWith("52 ", screens[1]);
            Assert.Contains("[panel] Page 1", screens[1]);
            Assert.Contains("[button] Previous (disabled)", screens[1]);
            Assert.Contains("[sprite] Player at 3.0, 0.0", screens[1]);
            Assert.Contains("[panel] Page 2", screens[2]);
            Assert.DoesNotContain("Page 3", screens[2]);
            Assert.DoesNotContain("Tutorial", screens[3]);
            Assert.DoesNotContain("Global Fader", screens[3]);
            Assert.DoesNotContain("[sprite] Player at 3.0, 0.0", screens[3]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
