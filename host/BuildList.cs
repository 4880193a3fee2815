using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The project settings the player reads: layers and their collision matrix, and the build
    /// list (index, scene name, builder). A scene name's first word is its id and that word's
    /// digits its number (SceneControlManager.CurrentSceneId / CurrentSceneNumber).
    /// </summary>
    public static class BuildList
    {
        public static void Register()
        {
            string[] layers = { "Obstacle", "ObstacleIgnore", "Player", "DeadEnemy", "BulletCollision", "NoCharsAndBulletsCollision", "NoCharsCollision", "CharsCollision" };
            for (var i = 0; i < layers.Length; i++) LayerMask.DefineLayer(8 + i, layers[i]);
            // The layer collision matrix, as the names say: ObstacleIgnore passes obstacles; the
            // decorative layers and dead enemies pass characters.
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("ObstacleIgnore"), LayerMask.NameToLayer("Obstacle"));
            foreach (var layer in new[] { "NoCharsCollision", "NoCharsAndBulletsCollision", "DeadEnemy" })
            {
                foreach (var character in new[] { "Player", "ObstacleIgnore", "CharsCollision" })
                {
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(layer), LayerMask.NameToLayer(character));
                }
            }
            Assets.Create();
            SceneManager.RegisterScene(0, "Main Menu", MainMenuScene.Build);
            SceneManager.RegisterScene(1, "A01 Home Station", Scenes.First);
            SceneManager.RegisterScene(2, "A02 Road", Scenes.Road);
            SceneManager.RegisterScene(3, "A03 Station", Scenes.Station);
            SceneManager.RegisterScene(4, "A04 Depot", Scenes.Hostile);
            SceneManager.RegisterScene(5, "A05 Level", StoryScenes.A05);
            SceneManager.RegisterScene(6, "A06 Road", Scenes.Road);
            SceneManager.RegisterScene(7, "A07 Station", StoryScenes.A07);
            SceneManager.RegisterScene(8, "A17 Metro", StoryScenes.A17);
            SceneManager.RegisterScene(9, "B19 Level", StoryScenes.B19);
            SceneManager.RegisterScene(10, "B27 Level", StoryScenes.B27);
            SceneManager.RegisterScene(11, "D31 Level", StoryScenes.D31);
            SceneManager.RegisterScene(12, "E43 Level", StoryScenes.E43);
            SceneManager.RegisterScene(13, "E49 Level", StoryScenes.E49);
            SceneManager.RegisterScene(14, "E51 Home", StoryScenes.Ending);
            SceneManager.RegisterScene(15, "A08 Road", () => Scenes.Road(true));
            SceneManager.RegisterScene(16, "C25 Road", () => Scenes.Road(true));
            SceneManager.RegisterScene(17, "D35 Road", () => Scenes.Road(true));
            SceneManager.RegisterScene(52, "H52 Home", Scenes.Home);
        }
    }
}
