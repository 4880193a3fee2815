using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class StoryTests
    {
        /// <summary>From a Continue into station 7 (A07), past the passengers' results:
        /// the zone starts the briefing (the boss's line, the cargo there, no code); E ends it
        /// and, behind a fade, the cargo, the delivered passengers and the boss are gone, the
        /// code and the new passengers show and the boss waits at the train.</summary>
        [Fact]
        public void TheBriefingAtStationSevenHandsOverTheNextJob()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 7);

            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 600", "click Close Results", "wait 60",
                "hold D 120", "wait 90", "show", "press E", "wait 200", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.StartsWith("7 ", screens[1]);
            Assert.Contains("\"Unload  the  cargo.", screens[1]);
            Assert.Contains("[sprite] Cargo at 14.0", screens[1]);
            Assert.DoesNotContain("[sprite] Code", screens[1]);
            Assert.DoesNotContain("[sprite] Cargo at", screens[2]);
            Assert.DoesNotContain("[sprite] Passengers 1", screens[2]);
            Assert.DoesNotContain("[sprite] Boss at", screens[2]);
            Assert.Contains("[sprite] Code at 10.0, 0.0", screens[2]);
            Assert.Contains("[sprite] New Passengers 1 at 19.0, 0.0", screens[2]);
            Assert.Contains("[sprite] Boss At Train at 22.0", screens[2]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
