using System.Collections.Generic;
using System.Text.RegularExpressions;
using Passangers;
using Xunit;

namespace Game.Tests
{
    public class StationTests
    {
        /// <summary>From a Continue into the station with the train's roster: the results
        /// panel shows the station, one row per passenger (the survivor alive, the dead one dead),
        /// one survivor and the money paid; the survivor's reward (money 30, medkits 2) is in the
        /// inventory, as the shop shows, and the dead one's (money 20, food 3) is not.</summary>
        [Fact]
        public void ThePassengersResultsListTheDeliveredAndPayTheSurvivor()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 3, new Dictionary<string, PassangerSaveState>
            {
                ["Doctor"] = new PassangerSaveState { Name = "Doctor", FirstRoadPassed = true, Health = 80, Hunger = 70 },
                ["Mechanic"] = new PassangerSaveState { Name = "Mechanic", IsDead = true, FirstRoadPassed = true }
            });

            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 600", "show",
                "click Close Results", "wait 100", "hold D 120", "press E", "wait 100", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.StartsWith("3 ", screens[1]);
            Assert.Matches("\"Anna\"\\s+\"Doctor\"\\s+\"Alive\"", screens[1]);
            Assert.Matches("\"Victor\"\\s+\"Mechanic\"\\s+\"Dead\"", screens[1]);
            Assert.Equal(2, Regex.Matches(screens[1], "\"(Alive|Dead)\"").Count);
            Assert.Matches("\"Station\"\\s+\"1\"\\s+\"30\"", screens[1]);
            // The shop: the money, then the medkits' and the food's rows with the amount in the
            // inventory (1 + 2 medkits, 1 food).
            Assert.Matches("\\[panel\\] Shop[\\s\\S]*\"80\"\\s+\\[panel\\] Inventory\\s+\"3\"[\\s\\S]*?\\[panel\\] Inventory\\s+\"1\"", screens[2]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
