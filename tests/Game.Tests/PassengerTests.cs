using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Passangers;
using Xunit;

namespace Game.Tests
{
    public class PassengerTests
    {
        /// <summary>From a Continue into the depot: E at the waiting survivor boards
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

        /// <summary>On the road the passengers chat (the A02 chatter terms): the first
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

        /// <summary>The road's second sequence casts the teacher and a random one; the
        /// named role is cast first, so with the teacher and the nurse aboard the random pick
        /// leaves the teacher to his line, which shows once the cabin is lit again (the vents
        /// other than the hottest held, the brake lock drained).</summary>
        [Fact]
        public void TheRandomRoleLeavesTheNamedPassengerToHisLine()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 2, new Dictionary<string, PassangerSaveState>
            {
                ["Teacher"] = new PassangerSaveState { Name = "Teacher", FirstRoadPassed = true, Health = 90, Hunger = 90 },
                ["Nurse"] = new PassangerSaveState { Name = "Nurse", FirstRoadPassed = true, Health = 90, Hunger = 90 }
            });
            var (exit, output) = HostRun.Run(data, new[] { "wait 1400", "click Continue", "wait 850", "show" }, HostRun.Vents,
                vents => HostRun.RepairPanels(vents, "wait 180", "show", "quit"));

            Assert.Equal(0, exit);
            Assert.DoesNotContain("Teacher, Random1", output);
            Assert.Matches("\\[panel\\] Teacher\\s+\\[panel\\] Dialog\\s+\\[panel\\] Message 0\\s+\"My\\s+pupils", output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
