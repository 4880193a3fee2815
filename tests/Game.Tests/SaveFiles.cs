using System.Collections.Generic;
using Passangers;

namespace Game.Tests
{
    /// <summary>Writes a global save (data.fss) as the game writes it (SavegameManager.SaveGame
    /// with ItemsManager's tags), through the ES2 stand-in, into a test's data folder: the new
    /// game's items (a pistol and 16 rounds), no passengers, at the given scene.</summary>
    public static class SaveFiles
    {
        private static readonly object Lock = new object();

        public static void WriteGlobal(string dataFolder, int sceneIndex)
        {
            lock (Lock)
            {
                UnityEngine.Application.dataFolder = dataFolder;
                using (var writer = ES2Writer.Create("data.fss"))
                {
                    writer.Write(new Dictionary<ItemType, int> { { ItemType.Pistol, 1 }, { ItemType.PistolAmmo, 16 } }, "items");
                    writer.Write(new Dictionary<string, PassangerSaveState>(), "passangers");
                    writer.Write(new Dictionary<string, int>(), "PersistentInts");
                    writer.Write(sceneIndex, "SceneIndex");
                    writer.Save();
                }
            }
        }
    }
}
