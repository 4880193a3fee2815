using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests
    {
        /// <summary>On the settings page Right on Language shows the labels in the second
        /// language and Left brings English back; three Lefts on Resolution reach 1024X768 and
        /// show Apply; once applied, the next launch views 1024X768.</summary>
        [Fact]
        public void LanguageAndResolutionStepAndTheResolutionIsKept()
        {
            var data = HostRun.NewDataFolder();
            var (exit, output) = HostRun.Run(data, "wait 1400", "click Settings", "click Language", "press RightArrow", "show",
                "press LeftArrow", "click Resolution", "press LeftArrow", "press LeftArrow", "press LeftArrow", "show",
                "click Apply", "quit");
            var (secondExit, second) = HostRun.Run(data, "wait 1400", "click Settings", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Matches("\\[button\\] Language\\s+\"Sprache\"", screens[1]);
            Assert.Matches("\\[button\\] Language\\s+\"Language\"", screens[2]);
            Assert.Matches("\"1024X768\"\\s+\\[button\\] Apply", screens[2]);
            Assert.Equal(0, secondExit);
            Assert.Contains("\"1024X768\"", second);
            Assert.DoesNotContain("Exception", output + second);
        }
    }
}
