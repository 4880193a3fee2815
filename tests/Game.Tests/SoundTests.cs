using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class SoundTests
    {
        /// <summary>A menu button clicks (ButtonSoundCaster); in the depot, walking back
        /// behind the start into the cough zone (PlayerCoughTrigger) blurs the screen and, once
        /// the hero has slowed down, makes him cough.</summary>
        [Fact]
        public void MenuButtonsClickAndTheCoughZoneMakesTheHeroCough()
        {
            var data = HostRun.NewDataFolder();
            Save.Write(data, 4);
            var (exit, output) = HostRun.Run(data, "wait 1400", "click Settings", "show", "click Back",
                "click Continue", "wait 600", "hold A 60", "wait 320", "show", "quit");

            var screens = Regex.Split(output, "== scene ");
            Assert.Equal(0, exit);
            Assert.Contains("[sound] Click volume 1.00", screens[1]);
            Assert.StartsWith("4 ", screens[2]);
            Assert.Contains("[panel] Screen Effects", screens[2]);
            Assert.Contains("[sprite] Player at 0.3, 0.0 (Cough)", screens[2]);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
