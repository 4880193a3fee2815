using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class EnemyTests
    {
        /// <summary>In scene 4: past Zombie 1 (kicked and shot), the spawner's zone lets
        /// two zombies out (named by Enemy.Spawn); the fast zombie that grabs the hero is kicked
        /// off; shots at the explosive zombie blow it up, with its sound and blast; the shots that
        /// hit it leave the enemy's splash, not the wall's.</summary>
        [Fact]
        public void ZombiesSpawnAndTheExplosiveOneBlowsUp()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 4);
            var commands = new List<string> { "wait 1400", "click Continue", "wait 600", "mouse 1900 560", "hold D 350", "wait 120" };
            commands.AddRange(HostRun.DownZombie1());
            commands.AddRange(new[] { "hold D 610", "show" });
            commands.AddRange(HostRun.Presses("Mouse1", 16, 30));
            commands.AddRange(HostRun.Presses("R", 1, 90));
            commands.AddRange(HostRun.Presses("Mouse0", 6, 15));
            commands.AddRange(new[] { "wait 15", "show", "wait 120", "show", "quit" });
            var (exit, output) = HostRun.Run(data, commands.ToArray());

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Contains("[sprite] SlowZombie Spawned (0) at", screens[1]);
            Assert.Contains("[sprite] SlowZombie Spawned (1) at", screens[1]);
            Assert.Contains("[sound] Explosion ", screens[2] + screens[3]);
            Assert.Contains("[sprite] Explosion(Clone) at", screens[3]);
            Assert.Contains("[sprite] Blood Splash(Clone) at", screens[2]);
            Assert.DoesNotContain("Player is dead", output);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>The fast zombie that chases the hero back left, past the spawner,
        /// stops at the restrictor zone (x 46) on its left, as the spawned ones stop at it on
        /// their right.</summary>
        [Fact]
        public void AZombieChasingLeftStopsAtTheRestrictor()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 4);
            var commands = new List<string> { "wait 1400", "click Continue", "wait 600", "mouse 1900 560", "hold D 350", "wait 120" };
            commands.AddRange(HostRun.DownZombie1());
            commands.AddRange(new[] { "hold D 540", "hold A 360", "show", "quit" });
            var (exit, output) = HostRun.Run(data, commands.ToArray());

            Assert.Equal(0, exit);
            var zombie = Regex.Match(output, @"\[sprite\] Fast Zombie at (\d+\.\d), 0\.0 \((\w+)");
            Assert.True(float.Parse(zombie.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) > 46f, zombie.Value);
            Assert.Equal("Idle", zombie.Groups[2].Value);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
