using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class TrainPanelTests
    {
        /// <summary>On the road (2): left alone, the brake lock and the vents wear and
        /// their draw turns the cabin's lights off; holding the vents other than the hottest (read
        /// off the screen) and draining the brake lock (the pointer held on its handle at the
        /// bottom) turn them back on.</summary>
        [Fact]
        public void NeglectedPanelsTurnTheLightsOffAndTheirRepairTurnsThemOn()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 2);

            var (exit, output) = HostRun.Run(data,
                new[] { "wait 1400", "click Continue", "wait 600", "show" }, HostRun.Vents,
                vents => HostRun.RepairPanels(vents, "wait 60", "show", "quit"));

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Contains("[sprite] Lights Shadow", screens[1]);
            Assert.DoesNotContain("Lights Shadow", screens[2]);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>On road 25 (Type3's crystal): Cool pressed while Enter turns the
        /// crystal on (no side in front) cools the side it showed; the crystal goes on heating,
        /// so its draw rises.</summary>
        [Fact]
        public void CoolingTheTurningCrystalLetsItHeatOn()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 16);

            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 300", "hold Crystal Handle 1",
                "press Return", "wait 14", "show", "click Cool Crystal", "wait 120", "show", "wait 600", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            var draws = screens.Skip(1).Select(s => int.Parse(Regex.Match(s, "\"\\+(\\d+)v\"\\s+\"\\d+v\"\\s+(> )?\\[slider\\] Crystal").Groups[1].Value)).ToList();
            Assert.Equal(0, exit);
            Assert.Contains("[slider] Crystal Handle 15%", screens[1]);
            Assert.True(draws[2] > draws[1]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
