// Stand-in for the helper kit's Cached<T> (a general-purpose helper library, not in the
// repository): a value that counts as cached for a short window after it was set.
using UnityEngine;

/// <summary>A value with a short cache window. A struct, so fields of this type work without being
/// constructed. IsCached is true from the moment Value is set until the end of that frame: callers
/// cache results that depend on where things are (Creature's wall casts), and positions only change
/// between frames, so a result reused within its frame is never stale.</summary>
public struct Cached<T>
{
    private T _value;
    private bool _hasValue;
    private int _frame;

    public T Value
    {
        get { return _value; }
        set
        {
            _value = value;
            _hasValue = true;
            _frame = Time.frameCount;
        }
    }

    public bool IsCached
    {
        get { return _hasValue && _frame == Time.frameCount; }
    }
}
