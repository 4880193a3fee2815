using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class ConsoleTests
    {
        /// <summary>At the train's console on the road (2): the dispatcher comes online,
        /// his message offers two answers and the first is sent; the code page's recipe turns two
        /// food into a medkit (3 carried) and then, without food, refuses.</summary>
        [Fact]
        public void TheChatPlaysItsDialogAndTheCodePageCraftsAMedkit()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 2, null, new Dictionary<ItemType, int> { [ItemType.MedKit] = 2, [ItemType.Food] = 2 });

            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 120", "hold D 48", "press E", "wait 5",
                "click Chat", "show", "click Dispatcher", "wait 180", "show", "click Option 1", "wait 150", "show",
                "click Code", "click Medkit", "click Craft", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Matches("\\[button\\] Dispatcher\\s+\"Dispatcher\"\\s+\"Online\"", screens[1]);
            Assert.Contains("\"1. Loud and clear.\"", screens[2]);
            Assert.Matches("\"Loud\\s+and\\s+clear\\.\\s+We\\s+are\\s+on\\s+our\\s+way\\.\"", screens[3]);
            Assert.Matches("\"Food\"\\s+\"2\"\\s+\"\\(0\\)\"\\s+\\[button\\] Craft \\(disabled\\)[\\s\\S]*?\"3\"", screens[4]);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>A recipe page left for another tab keeps no loop behind it: E then
        /// closes the console and the selection stays on the tab, not on the recipe.</summary>
        [Fact]
        public void ARecipePageLeftForAnotherTabLeavesNoLoop()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 2);

            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 120", "hold D 48", "press E", "wait 5",
                "click Code", "click Medkit", "wait 5", "click Chat", "wait 5", "press E", "wait 10", "show", "quit");

            Assert.Equal(0, exit);
            Assert.Contains("selected: Chat", output);
            Assert.DoesNotContain("[panel] Console Panel", output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
