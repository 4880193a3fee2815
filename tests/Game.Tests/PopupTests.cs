using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class PopupTests
    {
        /// <summary>From a Continue into the station: the level banner shows the
        /// station's name and status in the first scene of the run and the depot's after the
        /// train door; walking into the hint zone before the locker shows its hint, and walking
        /// back through it once the hint has faded does not show it again.</summary>
        [Fact]
        public void TheBannerShowsInEachSceneAndTheHintOnce()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 3);
            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 150", "show",
                "wait 450", "click Close Results", "wait 60", "hold D 440", "press E", "wait 200", "show",
                "hold D 150", "show", "wait 240", "hold A 60", "hold D 90", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Matches("Level Info Panel\\(Clone\\)\\s+\"Station\"\\s+\"Safe for now\"", screens[1]);
            Assert.StartsWith("4 ", screens[2]);
            Assert.Matches("Level Info Panel\\(Clone\\)\\s+\"Depot\"\\s+\"Overrun\"", screens[2]);
            Assert.Contains("Search the locker", screens[3]);
            Assert.DoesNotContain("Search the locker", screens[4]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
