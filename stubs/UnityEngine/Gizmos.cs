// Stand-in for UnityEngine.Gizmos and GUI (Unity engine, not available here): editor and
// immediate-mode drawing, which draws nothing here.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

    }

    public static class GUI
    {
        public static Color contentColor { get; set; } = Color.white;

        public static void Label(Rect position, string text)
        {
        }
    }
}
