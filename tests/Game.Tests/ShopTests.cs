using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>With the keyboard only: Enter closes the results; in the shop Up
        /// leaves the last row for the shotgun ammo's row, Enter buys one (50 - 15); Down, Right
        /// to the pistol ammo's Sell, Enter sells one (+ 5); Right goes back to its Buy, Enter
        /// buys one (- 5).</summary>
        [Fact]
        public void TheShopBuysAndSellsWithTheKeyboard()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 3);

            var (exit, output) = HostRun.Run(data, "wait 1400", "click Continue", "wait 600", "press Return", "wait 100",
                "hold D 120", "press E", "wait 100", "press UpArrow", "press Return", "press DownArrow",
                "press RightArrow", "press Return", "press RightArrow", "press Return", "wait 5", "show", "quit");

            Assert.Equal(0, exit);
            // The money, then per row the amount in the inventory, the stock and the price.
            var shop = output.Substring(output.LastIndexOf("\"STATION\""));
            var numbers = string.Join(" ", Regex.Matches(shop, "\"(\\d+)\"").Select(m => m.Groups[1].Value));
            Assert.StartsWith("35 1 3 20 1 3 10 1 5 15 16 12 5", numbers);
            Assert.Contains("selected: Buy 4", output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
