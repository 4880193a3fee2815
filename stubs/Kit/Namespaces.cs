// Stand-in for the helper kit's namespaces (a general-purpose helper library, not in the
// repository): the names the scripts qualify or import. Each class here forwards to the one
// implementation in the global namespace; unqualified names resolve to the global classes in
// every file, whatever it imports, so no import can make them ambiguous.
using System;
using System.Collections;
using UnityEngine;

namespace TeldaliaBox
{
    public static class MyCoroutine
    {
        public static Coroutine DelayedAction(MonoBehaviour owner, float seconds, Action action, bool ignoreTimeScale = true)
        {
            return global::MyCoroutine.DelayedAction(owner, seconds, action, ignoreTimeScale);
        }

        public static Coroutine DelayedUiSelection(MonoBehaviour owner, GameObject toSelect)
        {
            return global::MyCoroutine.DelayedUiSelection(owner, toSelect);
        }
    }

    public static class MyLogger
    {
        public static void LogIt(string message)
        {
            global::MyLogger.LogIt(message);
        }
    }

    public static class MyGizmo
    {
        public static void DrawString(string text, Vector3 worldPosition, Color color)
        {
            global::MyGizmo.DrawString(text, worldPosition, color);
        }
    }
}

namespace SolteTo
{
    public static class MyCoroutine
    {
        public static IEnumerator DelayedAction(float seconds, Action action, bool ignoreTimeScale = true)
        {
            return global::MyCoroutine.DelayedAction(seconds, action, ignoreTimeScale);
        }
    }

    public static class MyLogger
    {
        public static void LogIt(string message)
        {
            global::MyLogger.LogIt(message);
        }
    }
}

namespace DeadcowBox
{
    public static class MyGizmo
    {
        public static void DrawString(string text, Vector3 worldPosition, Color color)
        {
            global::MyGizmo.DrawString(text, worldPosition, color);
        }
    }
}

namespace UnityQuery
{
    public static class GameObjects
    {
        public static T GetOrAddComponent<T>(GameObject gameObject) where T : Component
        {
            return gameObject.GetOrAddComponent<T>();
        }
    }

    public static class Collections
    {
        public static bool IsNullOrEmpty(string text)
        {
            return text.IsNullOrEmpty();
        }
    }
}

namespace UnityQuery.Controllers.UI
{
    /// <summary>Keeps the namespace in existence: the scripts import it and use nothing from it.</summary>
    public static class UiControllersNamespace
    {
    }
}

namespace Teldalia
{
    /// <summary>Keeps the namespace in existence: the scripts import it and use nothing from it.</summary>
    public static class TeldaliaNamespace
    {
    }
}
