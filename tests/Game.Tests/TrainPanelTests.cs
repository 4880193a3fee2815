using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class TrainPanelTests
    {
        /// <summary>Issue 24 on the road (2): left alone, the brake lock and the vents wear and
        /// their draw turns the cabin's lights off; holding the vents other than the hottest (read
        /// off the screen) and draining the brake lock (the pointer held on its handle at the
        /// bottom) turn them back on.</summary>
        [Fact]
        public void NeglectedPanelsTurnTheLightsOffAndTheirRepairTurnsThemOn()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 2);

            var (exit, output) = HostRun.Run(data,
                new[] { "wait 1400", "click Continue", "wait 600", "show" },
                new Regex("Vent 1 (\\d+)%[\\s\\S]*Vent 2 (\\d+)%[\\s\\S]*Vent 3 (\\d+)%[\\s\\S]*Vent 4 (\\d+)%"),
                vents =>
                {
                    var fills = Enumerable.Range(1, 4).Select(v => int.Parse(vents.Groups[v].Value)).ToList();
                    return Enumerable.Range(1, 4).Where(v => v != fills.IndexOf(fills.Max()) + 1).Select(v => "hold Vent Button " + v + " 30")
                        .Concat(new[] { "mouse 0 0", "hold Handle 60", "wait 60", "show", "quit" }).ToArray();
                });

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Contains("[sprite] Lights Shadow", screens[1]);
            Assert.DoesNotContain("Lights Shadow", screens[2]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
