using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class MainMenuTests
    {
        /// <summary>First launch: the logos play behind the fader, then the menu fades in
        /// without Continue (no save); New game goes through the intro to the home scene; Quit
        /// ends the program.</summary>
        [Fact]
        public void NewGameFromFirstLaunchReachesTheHomeScene()
        {
            var (exit, output) = HostRun.Run(HostRun.NewDataFolder(),
                "wait 600", "show", "wait 800", "show", "click New Game", "wait 400", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.DoesNotContain("[button] New Game", screens[1]);
            Assert.Contains("> [button] New Game", screens[2]);
            Assert.DoesNotContain("Continue", screens[2]);
            Assert.StartsWith("52 ", screens[3]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
