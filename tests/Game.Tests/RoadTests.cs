using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Passangers;
using Xunit;

namespace Game.Tests
{
    public class RoadTests
    {
        /// <summary>From a Continue into the road: the train's speed moves the level's
        /// progress; the horn (a layer notifier at 50 %) is not heard before half way and is heard
        /// once after it; near the end the lever shows ("Arrived"), and pulling it takes the
        /// player to the station and writes the global save with the station's index. The
        /// roster rides the train: a starving passenger dies on the road (the other one remarks
        /// on it), is saved dead and is delivered dead beside the living one.</summary>
        [Fact]
        public void TheTrainBlowsTheHornHalfWayAndTheLeverTakesThePlayerToTheStation()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 2, new Dictionary<string, PassangerSaveState>
            {
                ["Doctor"] = new PassangerSaveState { Name = "Doctor", FirstRoadPassed = true, Health = 90, Hunger = 90 },
                ["Mechanic"] = new PassangerSaveState { Name = "Mechanic", FirstRoadPassed = true, Health = 8, Hunger = 0 }
            });

            // Half way is about 600 frames in (the road is 1200 long, the train runs 70 a
            // second); the horn lasts 2 s, so a look every 100 frames before it would hear it.
            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue",
                "wait 100", "show", "wait 100", "show", "wait 100", "show", "wait 100", "show", "wait 100", "show",
                "wait 180", "show", "wait 120", "show", "wait 330", "show",
                "hold D 170", "press E", "wait 600", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.StartsWith("2 ", screens[1]);
            Assert.Contains("[sprite] Doctor at", screens[1]);
            Assert.Contains("[sprite] Mechanic at", screens[1]);
            for (var i = 1; i <= 5; i++) Assert.DoesNotContain("Train Horn", screens[i]);
            Assert.Contains("[sound] Train Horn volume", screens[6]);
            Assert.Matches("they're\\s+gone", screens[6]);
            Assert.DoesNotContain("Train Horn", screens[7]);
            Assert.DoesNotContain("Arrived", screens[7]);
            Assert.DoesNotContain("Train Horn", screens[8]);
            Assert.Contains("\"Arrived\"", screens[8]);
            Assert.StartsWith("3 ", screens[9]);
            Assert.Matches("\"Anna\"\\s+\"Doctor\"\\s+\"Alive\"", screens[9]);
            Assert.Matches("\"Victor\"\\s+\"Mechanic\"\\s+\"Dead\"", screens[9]);
            using (var save = ES2Reader.Create(Path.Combine(data, "data.fss")))
            {
                Assert.Equal(3, save.Read<int>("SceneIndex"));
                Assert.True(save.ReadDictionary<string, PassangerSaveState>("passangers")["Mechanic"].IsDead);
            }
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>The far layer's trees run to 10 % of the road, then the houses that
        /// follow them come into view: not within 130 frames of the start, soon after.</summary>
        [Fact]
        public void TheHousesFollowTheTreesAtTheirRunsEnd()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 2);

            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 130", "show", "wait 60", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Contains("[sprite] Trees Copy at", screens[1]);
            Assert.DoesNotContain("Houses Copy", screens[1]);
            Assert.Contains("[sprite] Houses Copy at", screens[2]);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>A pause on the road stops time (the camera then moves nothing in no time);
        /// the progress goes on after it from where it was: the lever does not show at once, and
        /// shows near the end.</summary>
        [Fact]
        public void APauseOnTheRoadKeepsTheProgress()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 2);

            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 200",
                "press Escape", "wait 300", "show", "press Escape", "wait 100", "show", "wait 1200", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Contains("> [button] Resume", screens[1]);
            Assert.DoesNotContain("Arrived", screens[2]);
            Assert.Contains("\"Arrived\"", screens[3]);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>A train left running past the lever breaks down (a layer signal at
        /// 97 %): its sound plays, the screen goes black and the next scene loads.</summary>
        [Fact]
        public void ATrainLeftRunningBreaksDownAndRollsIntoTheStation()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 2);

            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 1200", "show", "wait 700", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.StartsWith("2 ", screens[1]);
            Assert.Contains("[sound] Train Breakdown", screens[1]);
            Assert.StartsWith("3 ", screens[2]);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>Near the end of the demo's last road the demo ends: the end card
        /// shows, then the menu; nothing lies behind the road.</summary>
        [Fact]
        public void TheDemosLastRoadEndsInTheEndCardAndTheMenu()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 15);

            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 1300", "show", "wait 700", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.StartsWith("15 ", screens[1]);
            Assert.Contains("[panel] Final", screens[1]);
            Assert.StartsWith("0 ", screens[2]);
            Assert.DoesNotContain("Load from 15", output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
