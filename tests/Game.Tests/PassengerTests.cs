using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Passangers;
using Xunit;

namespace Game.Tests
{
    public class PassengerTests
    {
        /// <summary>Issue 22 from a Continue into the depot: E at the waiting survivor boards
        /// them; a second later the level's checkpoint holds them on the roster, and restarting
        /// from it (pause menu) leaves nobody standing there.</summary>
        [Fact]
        public void BoardingTheSurvivorWritesTheCheckpoint()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 4);
            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 600", "mouse 1900 560",
                "hold D 480", "show", "press E", "wait 90", "press Escape", "wait 60", "click Restart Checkpoint", "wait 600", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Contains("[sprite] Teacher at 27.0, 0.0", screens[1]);
            using (var save = ES2Reader.Create(Path.Combine(data, "A04CPData.fss")))
            {
                Assert.True(save.ReadDictionary<string, PassangerSaveState>("passangers").ContainsKey("Teacher"));
            }
            Assert.StartsWith("4 ", screens[2]);
            Assert.DoesNotContain("Teacher", screens[2]);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>Issue 22: on the road the passengers chat (the A02 chatter terms): the first
        /// line shows in the doctor's speech box (while the cabin is lit: the untended train's lights
        /// go off some 9 s in, and chatter with them).</summary>
        [Fact]
        public void PassengersChatOnTheRoad()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 2, new Dictionary<string, PassangerSaveState>
            {
                ["Doctor"] = new PassangerSaveState { Name = "Doctor", FirstRoadPassed = true, Health = 90, Hunger = 90 },
                ["Mechanic"] = new PassangerSaveState { Name = "Mechanic", FirstRoadPassed = true, Health = 90, Hunger = 90 }
            });
            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 500", "show", "quit");

            Assert.Equal(0, exit);
            Assert.Matches("\\[panel\\] Doctor\\s+\\[panel\\] Dialog\\s+\\[panel\\] Message 0\\s+\"Did\\s+you\\s+sleep", output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
