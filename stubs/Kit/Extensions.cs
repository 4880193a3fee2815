// Stand-in for the helper kit's extension methods (a general-purpose helper library, not in the
// repository): vector and transform offsets and setters, colour and rich-text helpers, components,
// collections, numbers and physics hits. Global, so they are reachable from every namespace.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class VectorExtensions
{
    public static Vector2 OffsetX(this Vector2 v, float x)
    {
        return new Vector2(v.x + x, v.y);
    }

    public static Vector3 OffsetX(this Vector3 v, float x)
    {
        return new Vector3(v.x + x, v.y, v.z);
    }

    public static Vector2 OffsetY(this Vector2 v, float y)
    {
        return new Vector2(v.x, v.y + y);
    }

    public static Vector3 OffsetY(this Vector3 v, float y)
    {
        return new Vector3(v.x, v.y + y, v.z);
    }

    public static Vector3 OffsetXY(this Vector3 v, float x, float y)
    {
        return new Vector3(v.x + x, v.y + y, v.z);
    }

    public static Vector2 SetX(this Vector2 v, float x)
    {
        return new Vector2(x, v.y);
    }

    public static Vector3 SetX(this Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }

    public static Vector2 SetY(this Vector2 v, float y)
    {
        return new Vector2(v.x, y);
    }

    public static Vector3 SetY(this Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }

    public static Vector3 SetZ(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    public static Vector2 ToVector2(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }
}

/// <summary>Moves a transform in place (world position).</summary>
public static class TransformExtensions
{
    public static void OffsetY(this Transform transform, float y)
    {
        transform.position = transform.position.OffsetY(y);
    }

    public static void SetX(this Transform transform, float x)
    {
        transform.position = transform.position.SetX(x);
    }

    public static void SetY(this Transform transform, float y)
    {
        transform.position = transform.position.SetY(y);
    }

    public static void SetZ(this Transform transform, float z)
    {
        transform.position = transform.position.SetZ(z);
    }

    public static void SetXY(this Transform transform, float x, float y)
    {
        var p = transform.position;
        transform.position = new Vector3(x, y, p.z);
    }
}

public static class ColorExtensions
{
    public static Color WithAlphaSetTo(this Color color, float alpha)
    {
        return Colors.WithAlpha(color, alpha);
    }

    /// <summary>"RRGGBB", for a rich-text colour tag; the alpha is left out, so the text keeps its
    /// own.</summary>
    public static string ToHex(this Color color)
    {
        Color32 c = color;
        return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
    }

    public static void SetAlpha(this SpriteRenderer renderer, float alpha)
    {
        renderer.color = renderer.color.WithAlphaSetTo(alpha);
    }

    public static void SetAlpha(this Image image, float alpha)
    {
        image.color = image.color.WithAlphaSetTo(alpha);
    }
}

public static class StringExtensions
{
    /// <summary>Wraps the text in a rich-text colour tag; the hex may start with '#'.</summary>
    public static string Colored(this string text, string hex)
    {
        return "<color=#" + hex.TrimStart('#') + ">" + text + "</color>";
    }

    public static string Colored(this string text, Colors color)
    {
        return text.Colored(color.Hex);
    }
}

public static class GameObjectExtensions
{
    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
    {
        var component = gameObject.GetComponent<T>();
        if (component == null) component = gameObject.AddComponent<T>();
        return component;
    }
}

public static class CollectionsExtensions
{
    /// <summary>True for null or no elements (arrays, lists, sets).</summary>
    public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
    {
        return collection == null || collection.Count == 0;
    }

    public static bool IsNullOrEmpty(this string text)
    {
        return string.IsNullOrEmpty(text);
    }

    /// <summary>Wraps an index into the array's range, so stepping past either end continues from
    /// the other (-1 is the last element, Length the first). -1 for an empty array.</summary>
    public static int ValidateIndex<T>(this T[] array, int index)
    {
        if (array.Length == 0) return -1;
        return (index % array.Length + array.Length) % array.Length;
    }

    /// <summary>Index of the first element equal to the value, or -1.</summary>
    public static int IndexOf<T>(this T[] array, T value)
    {
        return Array.IndexOf(array, value);
    }

    /// <summary>Index of the first element matching the predicate, or -1.</summary>
    public static int IndexOf<T>(this T[] array, Func<T, bool> predicate)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (predicate(array[i])) return i;
        }
        return -1;
    }
}

public static class NumberExtensions
{
    /// <summary>A value strictly inside min..max is pushed out to the nearer bound (min on a tie);
    /// any other value is returned as it is.</summary>
    public static float NotInRange(this float value, float min, float max)
    {
        if (value <= min || value >= max) return value;
        return value.ClosestPointIsA(min, max) ? min : max;
    }

    /// <summary>True when the value is at least as close to a as to b.</summary>
    public static bool ClosestPointIsA(this float value, float a, float b)
    {
        return Mathf.Abs(value - a) <= Mathf.Abs(value - b);
    }
}

public static class PhysicsExtensions
{
    /// <summary>Keeps the first collider of each GameObject, in order, so an object with several
    /// colliders counts once. Never null.</summary>
    public static Collider2D[] OneHitPerInstance(this Collider2D[] colliders)
    {
        var result = new List<Collider2D>();
        if (colliders == null) return result.ToArray();
        var seen = new HashSet<int>();
        foreach (var collider in colliders)
        {
            if (collider == null) continue;
            if (seen.Add(collider.gameObject.GetInstanceID())) result.Add(collider);
        }
        return result.ToArray();
    }

    /// <summary>Keeps the first hit of each object hit (the hit's transform: the rigidbody's object
    /// when the collider has one), in order, so an object with several colliders counts once.
    /// Never null.</summary>
    public static RaycastHit2D[] OneHitPerInstance(this RaycastHit2D[] hits)
    {
        var result = new List<RaycastHit2D>();
        if (hits == null) return result.ToArray();
        var seen = new HashSet<int>();
        foreach (var hit in hits)
        {
            if (hit.collider == null) continue;
            var hitObject = hit.transform != null ? hit.transform.gameObject : hit.collider.gameObject;
            if (seen.Add(hitObject.GetInstanceID())) result.Add(hit);
        }
        return result.ToArray();
    }

    public static bool LayerInMask(this LayerMask mask, int layer)
    {
        return (mask.value & (1 << layer)) != 0;
    }
}
