using System.Collections.Generic;
using System.IO;
using Passangers;

namespace Game.Tests
{
    /// <summary>A global save (data.fss) as the game writes it on leaving a level
    /// (SavegameManager.SaveGame with ItemsManager's tags), through the ES2 stand-in, for a
    /// Continue into the scene: a pistol and 16 rounds, 50 money, a medkit and a food (or the
    /// given amounts; a negative one leaves the item out), and the given roster.</summary>
    internal static class Save
    {
        public static void Write(string folder, int scene, Dictionary<string, PassangerSaveState> passengers = null, Dictionary<ItemType, int> items = null)
        {
            var carried = new Dictionary<ItemType, int> { [ItemType.Pistol] = 1, [ItemType.PistolAmmo] = 16, [ItemType.Money] = 50, [ItemType.MedKit] = 1, [ItemType.Food] = 1 };
            foreach (var item in items ?? carried) if (item.Value < 0) carried.Remove(item.Key); else carried[item.Key] = item.Value;
            using (var writer = ES2Writer.Create(Path.Combine(folder, "data.fss")))
            {
                writer.Write(carried, "items");
                writer.Write(passengers ?? new Dictionary<string, PassangerSaveState>(), "passangers");
                writer.Write(new Dictionary<string, int>(), "PersistentInts");
                writer.Write(scene, "SceneIndex");
                writer.Save();
            }
        }
    }
}
