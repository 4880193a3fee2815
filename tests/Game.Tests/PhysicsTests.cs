using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class PhysicsTests
    {
        /// <summary>The wall at the level's start holds the hero; the zombie that sees
        /// him comes, is shot dead and lies on the floor (shots push it, gravity brings it back):
        /// it stays where it fell while the hero backs away. (The wall is in the cough zone:
        /// the hero walks on once his cough is over.)</summary>
        [Fact]
        public void ShotZombieLiesOnTheFloorAndTheWallHoldsTheHero()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 4, items: new Dictionary<ItemType, int> { [ItemType.PistolAmmo] = 40 });
            var commands = new List<string> { "wait 1400", "click Continue", "wait 600", "mouse 1900 560", "hold A 120", "show", "wait 600", "hold D 400" };
            // Aim and damage are random: enough shots (an empty clip reloads on the next) to kill it.
            commands.AddRange(HostRun.Presses("Mouse0", 30, 20));
            commands.AddRange(new[] { "wait 60", "show", "hold A 60", "show", "quit" });
            var (exit, output) = HostRun.Run(data, commands.ToArray());

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Contains("[sprite] Player at 0.3, 0.0", screens[1]);
            var zombie = Regex.Match(screens[2], @"\[sprite\] Zombie 1 at \d+\.\d, 0\.0 \(Dead").Value;
            Assert.NotEmpty(zombie);
            Assert.Contains(zombie, screens[3]);
            Assert.DoesNotContain(Regex.Match(screens[2], @"\[sprite\] Player at .*").Value, screens[3]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
