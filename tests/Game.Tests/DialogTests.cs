using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class DialogTests
    {
        /// <summary>From a Continue into the station: E out of reach says nothing; at the
        /// guard E shows his first message, E the second, E closes. The zone past the train door
        /// starts the briefing with input locked (the hero stops at it): the boss's line, E the
        /// aide's; E ends it in the cutscene: the hero is hidden while the porter walks and acts
        /// and the boss leaves; then the hero stands at the mark and walks again.</summary>
        [Fact]
        public void TheGuardTalksAndTheBriefingEndsInTheCutscene()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 3);

            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 600", "click Close Results", "wait 60",
                "press E", "wait 40", "show", "hold D 60", "press E", "wait 40", "show", "press E", "wait 40", "show",
                "press E", "wait 40", "show", "hold D 480", "wait 60", "show", "press E", "wait 90", "show",
                "press E", "wait 40", "show", "wait 400", "show", "hold A 30", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.DoesNotContain("Evening", screens[1]);
            Assert.Matches("Evening\\.\\s+Trains", screens[2]);
            Assert.Matches("Mind\\s+the\\s+shop", screens[3]);
            Assert.DoesNotContain("Mind", screens[4]);
            Assert.Matches("You\\s+made\\s+it", screens[5]);
            Assert.Contains("[sprite] Player at 28.", screens[5]);
            Assert.Matches("We\\s+load", screens[6]);
            Assert.Contains("[sprite] Porter at", screens[7]);
            Assert.DoesNotContain("[sprite] Player at", screens[7]);
            Assert.Contains("[sprite] Porter at 39.0", screens[8]);
            Assert.Contains("[sprite] Boss at 37.0", screens[8]);
            Assert.Contains("[sprite] Player at 31.", screens[8]);
            Assert.Matches("\\[sprite\\] Player at (29|30)\\.", screens[9]);
            Assert.DoesNotContain("Error", output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
