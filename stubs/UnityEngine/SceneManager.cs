// Stand-in for UnityEngine.SceneManagement (Unity engine, not available here): the build list
// that the host registers (index, name and a builder that creates the scene's objects), and
// loading, which destroys what is not kept with DontDestroyOnLoad and runs the builder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly SortedDictionary<int, (string Name, Action Build)> _buildList = new SortedDictionary<int, (string, Action)>();
        private static Scene _active;
        private static int _pending = -1;
        private static AsyncOperation _pendingOperation;

        /// <summary>Host side: puts a scene in the build list.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            _buildList[buildIndex] = (name, build);
        }

        public static Scene GetActiveScene()
        {
            return _active;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (!_buildList.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the build list");
                return;
            }
            _pending = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(IndexOf(sceneName));
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            _pendingOperation = new AsyncOperation();
            if (_pending != sceneBuildIndex) _pendingOperation.isDone = true;
            return _pendingOperation;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(IndexOf(sceneName));
        }

        private static int IndexOf(string sceneName)
        {
            foreach (var entry in _buildList)
            {
                if (entry.Value.Name == sceneName) return entry.Key;
            }
            return -1;
        }

        /// <summary>Loads the scene at once (the host's first load; the player loop's load at the
        /// end of the frame in which LoadScene was called).</summary>
        public static void LoadNow(int buildIndex)
        {
            _pending = -1;
            foreach (var go in GameObject.SceneObjects().Where(g => g.transform.RawParent == null).ToArray())
            {
                if (!go._dontDestroyOnLoad) go.DestroyNow();
            }
            var entry = _buildList[buildIndex];
            _active = new Scene { name = entry.Name, buildIndex = buildIndex };
            PlayerLoop.Build(entry.Build);
            PlayerLoop.SendToAll("OnLevelWasLoaded", buildIndex);
            if (_pendingOperation != null)
            {
                _pendingOperation.isDone = true;
                _pendingOperation = null;
            }
        }

        internal static void RunPendingLoad()
        {
            if (_pending >= 0) LoadNow(_pending);
        }

        internal static void ResetState()
        {
            _buildList.Clear();
            _active = default(Scene);
            _pending = -1;
            _pendingOperation = null;
        }
    }
}
