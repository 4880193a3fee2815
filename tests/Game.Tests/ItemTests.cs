using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class ItemTests
    {
        /// <summary>Issue 20 from a Continue into the depot: the yard gate stays locked without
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
    }
}
