// Stand-in for UnityEngine.Input (Unity engine, not available here): keys and the mouse position, as the host feeds them between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _releaseAfterFrame = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host side: the key goes down now (and up after the frame if it is a tap).</summary>
        public static void PressKey(KeyCode key, bool tap)
        {
            if (_held.Add(key)) _down.Add(key);
            if (tap) _releaseAfterFrame.Add(key);
        }

        /// <summary>Host side: the key goes up now.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            _held.Remove(key);
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _held.ExceptWith(_releaseAfterFrame);
            _releaseAfterFrame.Clear();
        }

        internal static void ResetState()
        {
            _held.Clear();
            _down.Clear();
            _releaseAfterFrame.Clear();
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key)
        {
            return _held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _down.Contains(key);
        }

        public static bool anyKeyDown
        {
            get { return _down.Count > 0; }
        }
    }
}
