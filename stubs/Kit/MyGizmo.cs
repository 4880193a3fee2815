// Stand-in for the helper kit's MyGizmo (a general-purpose helper library, not in the
// repository): an editor-only text label, which draws nothing here.
using UnityEngine;

public static class MyGizmo
{
    /// <summary>A text label at a world position in the editor's scene view; draws nothing outside
    /// the editor.</summary>
    public static void DrawString(string text, Vector3 worldPosition, Color color)
    {
    }
}
