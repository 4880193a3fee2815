using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        /// <summary>Pulling the arrival lever on the road (2) loads the station (3) and
        /// writes the global save; the next launch shows Continue, which resumes at the
        /// station.</summary>
        [Fact]
        public void ArrivingAtTheNextSceneMovesContinueThere()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 2);
            var (exit, output) = HostRun.Run(data,
                "wait 1400", "click Continue", "wait 600", "wait 1200", "hold D 170", "press E", "wait 600", "show", "quit");
            Assert.Equal(0, exit);
            Assert.StartsWith("3 ", Regex.Split(output, "== scene ")[1]);
            Assert.DoesNotContain("Exception", output);

            (exit, output) = HostRun.Run(data, "wait 1400", "show", "click Continue", "wait 600", "show", "quit");
            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Contains("[button] Continue", screens[1]);
            Assert.StartsWith("3 ", screens[2]);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>Restarting the level from the pause menu reloads it from its start
        /// without saving, so after quitting to the menu Continue still loads the same
        /// level.</summary>
        [Fact]
        public void RestartingTheLevelKeepsContinueOnIt()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 4);
            var (exit, output) = HostRun.Run(data,
                "wait 1400", "click Continue", "wait 600", "hold D 60",
                "press Escape", "wait 60", "click Restart Level", "wait 600", "show",
                "press Escape", "wait 60", "click Main Menu", "wait 300", "show", "click Continue", "wait 600", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.StartsWith("4 ", screens[1]);
            Assert.Contains("[sprite] Player at 3.0, 0.0", screens[1]);
            Assert.Contains("[button] Continue", screens[2]);
            Assert.StartsWith("4 ", screens[3]);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>A shot over the bird (one that hits it kills it) sends it flying; the
        /// checkpoint reached just after saves it, still in view, as notified; restarting from
        /// that checkpoint (pause menu) restores the checkpoint and the notification removes the
        /// bird.</summary>
        [Fact]
        public void CheckpointRemovesABirdThatHasFlown()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 4);
            var (exit, output) = HostRun.Run(data,
                "wait 1400", "click Continue", "wait 600", "mouse 1900 800", "hold D 140", "show",
                "press Mouse0", "hold D 30", "show",
                "press Escape", "wait 60", "click Restart Checkpoint", "wait 600", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Contains("[sprite] Bird at 10.5, 0.0", screens[1]);
            Assert.Contains("[sprite] Bird at", screens[2]);
            Assert.DoesNotContain("[sprite] Bird at 10.5, 0.0", screens[2]);
            Assert.StartsWith("4 ", screens[3]);
            Assert.Contains("[sprite] Player at 11.2, 0.0", screens[3]);
            Assert.DoesNotContain("Bird", screens[3]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
