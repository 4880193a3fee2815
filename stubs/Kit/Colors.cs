// Stand-in for the helper kit's Colors (a general-purpose helper library, not in the repository):
// named rich-text colours and a colour helper.
using UnityEngine;

/// <summary>A named colour for rich text, carrying its hex code (RRGGBB, as in Unity's rich-text
/// colour names).</summary>
public sealed class Colors
{
    public static readonly Colors Maroon = new Colors("800000");
    public static readonly Colors Green = new Colors("008000");

    private Colors(string hex)
    {
        Hex = hex;
    }

    public string Hex { get; }

    /// <summary>The colour with its alpha replaced.</summary>
    public static Color WithAlpha(Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }
}
