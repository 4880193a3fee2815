// Stand-in for UnityEngine.Screen and Cursor (Unity engine, not available here): a fixed-size
// display whose resolution and cursor state are kept as set.
using System.Linq;

namespace UnityEngine
{
    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static float dpi
        {
            get { return 96f; }
        }

        public static Resolution[] resolutions
        {
            get
            {
                var sizes = new[] { new[] { 800, 600 }, new[] { 1024, 768 }, new[] { 1280, 720 }, new[] { 1366, 768 }, new[] { 1600, 900 }, new[] { 1920, 1080 } };
                return sizes.Select(s => new Resolution { width = s[0], height = s[1], refreshRate = 60 }).ToArray();
            }
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; }
        }

        /// <summary>
        /// Applied at once here, whereas Unity switches resolution only when the current frame
        /// ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }

        internal static void ResetState()
        {
            width = 1920;
            height = 1080;
            fullScreen = true;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }
}
