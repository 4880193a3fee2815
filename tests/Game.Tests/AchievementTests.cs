using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Passangers;
using Xunit;

namespace Game.Tests
{
    public class AchievementTests
    {
        /// <summary>In the depot: a shot that hits the bird kills it and unlocks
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

        /// <summary>At act 2's last station (B19): the results deliver all six passengers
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

        /// <summary>In E49 (13): the explosive zombie shot through the closed gate takes
        /// its three fast zombies with it (Ach3KillBoomZombie); with the gate opened by its two
        /// key panels the hero walks up behind the barrel's four zombies and one shot blows it
        /// with them, four kills of one barrel blast (Ach4KillBoomBarrel).</summary>
        [Fact]
        public void BlowingTheBarrelAmongFourZombiesUnlocksItsAchievement()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 13, null, new Dictionary<ItemType, int> { [ItemType.PistolAmmo] = 99 });
            var commands = new List<string> { "wait 1400", "click Continue", "wait 600", "hold D 150", "press E", "wait 30", "hold D 180", "mouse 1900 540" };
            commands.AddRange(HostRun.Presses("Mouse0", 4, 20));
            commands.AddRange(new[] { "wait 180", "hold A 60", "press E", "wait 60", "hold D 240", "wait 30", "press Mouse0", "wait 60", "show", "quit" });
            var (exit, output) = HostRun.Run(data, commands.ToArray());

            Assert.Equal(0, exit);
            Assert.Contains("[Steamworks] achievement set: Ach3KillBoomZombie", output);
            Assert.Contains("[Steamworks] achievement set: Ach4KillBoomBarrel", output);
            Assert.Equal(4, Regex.Matches(output, @"Fast Zombie 2[89]\.\d at [\d.]+, 0\.0 \(Dead\)").Count);
            Assert.DoesNotContain("Hero Death", output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
