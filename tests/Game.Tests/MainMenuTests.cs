using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class MainMenuTests
    {
        /// <summary>First launch: the logos play behind the fader, then the menu fades in
        /// without Continue (no save); New game goes through the intro to the home scene.</summary>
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

        /// <summary>A save at scene 1 shows no Continue, and the menu's Quit ends the
        /// program (nothing after it runs); a save at a later scene shows Continue, and New game
        /// then asks for confirmation: Cancel hides the question and leaves the menu, OK starts
        /// the new game (the home scene).</summary>
        [Fact]
        public void NewGameOverASaveAsksForConfirmation()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 1);
            var (exit, output) = HostRun.Run(data, "wait 1400", "show", "click Quit", "show");
            Assert.Equal(0, exit);
            Assert.Contains("> [button] New Game", output);
            Assert.DoesNotContain("Continue", output);
            Assert.Single(Regex.Matches(output, "== scene "));

            data = HostRun.NewDataFolder();
            Save.Write(data, 4);
            (exit, output) = HostRun.Run(data,
                "wait 1400", "click New Game", "wait 30", "show", "click Cancel", "wait 30", "show",
                "click New Game", "wait 30", "click OK", "wait 600", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Contains("[button] Continue", screens[1]);
            Assert.Contains("[panel] New Game Warning", screens[1]);
            Assert.Contains("> [button] Cancel", screens[1]);
            Assert.StartsWith("0 ", screens[2]);
            Assert.Contains("[button] New Game", screens[2]);
            Assert.DoesNotContain("New Game Warning", screens[2]);
            Assert.StartsWith("52 ", screens[3]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
