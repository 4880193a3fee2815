using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class AudioTests
    {
        /// <summary>The volume turned down to 5/10 in the main menu's settings scales
        /// what plays (the menu music, then the level's ambience); walking into the depot
        /// building's indoor zone switches the ambient loop to the indoor one, and walking back
        /// out through the outdoor zone switches it back.</summary>
        [Fact]
        public void ThemeZonesSwitchTheAmbienceAndTheVolumeSettingScalesIt()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 4);
            var (exit, output) = HostRun.Run(data,
                "wait 1400", "click Settings", "click Volume", "wait 1",
                "press LeftArrow", "press LeftArrow", "press LeftArrow", "press LeftArrow", "press LeftArrow", "show",
                "click Back", "click Continue", "wait 600", "show",
                "hold D 440", "wait 5", "show",
                "hold A 60", "wait 5", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Contains("\"5/10\"", screens[1]);
            Assert.Contains("[sound] Main Menu Theme (loop) volume 0.50", screens[1]);
            Assert.StartsWith("4 ", screens[2]);
            Assert.Contains("[sound] Outdoor Ambience (loop) volume 0.50", screens[2]);
            Assert.DoesNotContain("Indoor Ambience", screens[2]);
            Assert.Contains("[sound] Indoor Ambience (loop) volume 0.50", screens[3]);
            Assert.DoesNotContain("Outdoor Ambience", screens[3]);
            Assert.Contains("[sound] Outdoor Ambience (loop) volume 0.50", screens[4]);
            Assert.DoesNotContain("Indoor Ambience", screens[4]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
