using UnityEngine;

namespace Host
{
    /// <summary>
    /// The project's assets shared by the scenes (settings objects, prefabs), created once per
    /// run as the asset files would be loaded.
    /// </summary>
    public static class Assets
    {
        public static GameManagerSettings Settings { get; private set; }

        public static void Create()
        {
            Settings = ScriptableObject.CreateInstance<GameManagerSettings>();
            Settings.InitPassangers = new string[0];
        }
    }
}
