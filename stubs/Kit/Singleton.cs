// Stand-in for the helper kit's Singleton<T> (a general-purpose helper library, not in the
// repository): the live object of T in the loaded scenes, found once and cached until destroyed.
using UnityEngine;

/// <summary>Gives the live scene object of type T. The first read searches the loaded scenes; the
/// result is cached and searched again once the cached object has been destroyed (Unity null).
/// Null when no active object of T exists.</summary>
public static class Singleton<T> where T : Object
{
    private static T _instance;

    static Singleton()
    {
        PlayerLoop.Resetting += () => _instance = null;
    }

    public static T Instance
    {
        get
        {
            if (_instance == null) _instance = Object.FindObjectOfType<T>();
            return _instance;
        }
    }
}
