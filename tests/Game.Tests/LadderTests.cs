using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class LadderTests
    {
        /// <summary>In scene 4 the hero climbs the central ladder (W) onto its loft,
        /// walks off it to the depot door and uses it (E): behind the fade he is inside the depot
        /// (x 25), and the camera holds on the building (the bird at 10.5 stays in view).
        /// The central ladder keeps OnTheEdge's default, which it clears before its edge
        /// logic runs.</summary>
        [Fact]
        public void ClimbsTheLadderAndGoesThroughTheDepotDoor()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 4);
            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 600", "mouse 1900 560",
                "hold D 70", "hold W 120", "show", "hold D 150", "press E", "wait 240", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Contains("[sprite] Player at 6.5, 4.0", screens[1]);
            Assert.Contains("[sprite] Player at 25.0, 0.0", screens[2]);
            Assert.Contains("[sprite] Bird at 10.5", screens[2]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
