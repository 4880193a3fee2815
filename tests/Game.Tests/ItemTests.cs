using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class ItemTests
    {
        /// <summary>From a Continue into the depot: the yard gate stays locked without
        /// its key; the key box gives key A (the keys counter shows it) and with it the gate
        /// opens (its sequence plays the gate's sound).</summary>
        [Fact]
        public void TheKeyFromTheKeyBoxOpensTheYardGate()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 4);
            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 600", "mouse 1900 560",
                "hold D 332", "press E", "wait 10", "show", "hold A 33", "press E", "wait 10", "show",
                "hold D 40", "press E", "wait 10", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Contains("Locked", screens[1]);
            Assert.Contains("Key A", screens[2]);
            Assert.Matches("Statusbar\\s+\"1\"\\s+\"1\"\\s+\"8\"\\s+\"1\"", screens[2]);
            Assert.DoesNotContain("Gate Open", screens[2]);
            Assert.Contains("[sound] Gate Open", screens[3]);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>Past the yard gate the bottle is picked up (E) and thrown (the left
        /// button): with the pistol hidden it flies off and breaks; with no weapon at all it may
        /// not leave the hand in this hostile scene, so it stays there, unthrown.</summary>
        [Fact]
        public void TheBottleIsThrownOnlyWhereItMayLeaveTheHand()
        {
            foreach (var pistol in new[] { 1, -1 })
            {
                var data = HostRun.NewDataFolder();
                Save.Write(data, 4, items: new Dictionary<ItemType, int> { [ItemType.Pistol] = pistol });
                var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 600", "mouse 1900 560",
                    "hold D 332", "hold A 33", "press E", "wait 10", "hold D 40", "press E", "wait 60",
                    "hold D 30", "press E", "wait 10", "press Mouse0", "wait 60", "show", "quit");

                var x = Regex.Match(output, "\\[sprite\\] Player at ([\\d.]+)").Groups[1].Value;
                Assert.Equal(0, exit);
                Assert.Equal(pistol < 0, output.Contains("[sprite] BottleOfBeer at " + x + ", "));
                Assert.Equal(pistol > 0, output.Contains("[sound] BottleOfBeer Break"));
                Assert.DoesNotContain("Exception", output);
            }
        }
    }
}
