using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class EndingTests
    {
        /// <summary>From a Continue into the ending (14): walking home the hero falls and
        /// the hunter comes in: his first line; E closes it, E before the second is ready does
        /// nothing, E closes the second; the shot, the credits pages 01 and 02, the quote, then
        /// the menu.</summary>
        [Fact]
        public void TheEndingPlaysTheCreditsAndReturnsToTheMenu()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 14);

            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 300", "hold D 400", "wait 500", "show",
                "press E", "wait 30", "press E", "wait 150", "show", "press E", "wait 400", "show", "wait 360", "show",
                "wait 500", "show", "wait 900", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Matches("\\[panel\\] Message[^\\[]*\"Easy", screens[1]);
            Assert.Matches("\\[panel\\] Message[^\\[]*\"Nothing", screens[2]);
            Assert.Matches("\"Written  and  directed  by\"\\s+\"THE  TEAM\"", screens[3]);
            Assert.Matches("\"Thanks  to\"\\s+\"EVERYONE", screens[4]);
            Assert.Contains("\"Every  road  leads  home", screens[5]);
            Assert.StartsWith("0 ", screens[6]);
            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("not found", output);
        }
    }
}
