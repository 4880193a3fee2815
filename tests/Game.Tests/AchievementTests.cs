using System.Linq;
using System.Text.RegularExpressions;
using Passangers;
using Xunit;

namespace Game.Tests
{
    public class AchievementTests
    {
        /// <summary>Issue 31 in the depot: a shot that hits the bird kills it and unlocks
        /// AchShootBirds with the sign-in service.</summary>
        [Fact]
        public void ShootingTheBirdUnlocksItsAchievement()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 4);
            var (exit, output) = HostRun.Run(data,
                "wait 1400", "click Continue", "wait 600", "mouse 1900 540", "hold D 140", "press Mouse0", "wait 30", "show", "quit");

            Assert.Equal(0, exit);
            Assert.Contains("[Steamworks] achievement set: AchShootBirds", output);
            Assert.Contains("[sprite] Bird at 10.5, 0.0 (Dead)", output);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>Issue 31 at act 2's last station (B19): the results deliver all six passengers
        /// alive, which unlocks AchAct2AllPassengers.</summary>
        [Fact]
        public void DeliveringSixSurvivorsAtActTwosEndUnlocksItsAchievement()
        {
            var data = HostRun.NewDataFolder();
            var names = new[] { "Doctor", "Mechanic", "Teacher", "Nurse", "Driver", "Student" };
            Save.Write(data, 9, names.ToDictionary(n => n, n => new PassangerSaveState { Name = n, FirstRoadPassed = true, Health = 90, Hunger = 90 }));
            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 600", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.StartsWith("9 ", screens[1]);
            Assert.Equal(6, Regex.Matches(screens[1], "\"Alive\"").Count);
            Assert.Contains("[Steamworks] achievement set: AchAct2AllPassengers", output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
