using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class EnemyTests
    {
        /// <summary>Issue 18 in scene 4: past Zombie 1 (kicked and shot), the spawner's zone lets
        /// two zombies out (named by Enemy.Spawn); the fast zombie that grabs the hero is kicked
        /// off; shots at the explosive zombie blow it up, with its sound and blast.</summary>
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
            Assert.DoesNotContain("Player is dead", output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
