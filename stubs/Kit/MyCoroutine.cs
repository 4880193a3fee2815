// Stand-in for the helper kit's MyCoroutine (a general-purpose helper library, not in the
// repository): delayed actions, a delayed UI selection and named groups of parallel coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static class MyCoroutine
{
    private static readonly Dictionary<string, List<Coroutine>> _groups = new Dictionary<string, List<Coroutine>>();

    static MyCoroutine()
    {
        PlayerLoop.Resetting += () => _groups.Clear();
    }

    /// <summary>Waits, then runs the action; start it with StartCoroutine. The wait is in unscaled
    /// time unless ignoreTimeScale is false, so a delay still ends while the game is paused
    /// (timeScale 0, as in the tutorial); pass false for a delay in game time.</summary>
    public static IEnumerator DelayedAction(float seconds, Action action, bool ignoreTimeScale = true)
    {
        if (ignoreTimeScale) yield return new WaitForUnscaledSeconds(seconds);
        else yield return new WaitForSeconds(seconds);
        action();
    }

    /// <summary>The same delayed action, started on the owner (it stops with the owner).</summary>
    public static Coroutine DelayedAction(this MonoBehaviour owner, float seconds, Action action, bool ignoreTimeScale = true)
    {
        return owner.StartCoroutine(DelayedAction(seconds, action, ignoreTimeScale));
    }

    /// <summary>Clears the UI selection now and selects the object on the next frame, so the object
    /// gets a fresh select (and its highlight) even if it was selected before.</summary>
    public static Coroutine DelayedUiSelection(this MonoBehaviour owner, GameObject toSelect)
    {
        return owner.StartCoroutine(SelectNextFrame(toSelect));
    }

    private static IEnumerator SelectNextFrame(GameObject toSelect)
    {
        if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(null);
        yield return null;
        if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(toSelect);
    }

    /// <summary>Starts the routine on the host and counts it in the named group.</summary>
    public static void AsParallelGroup(IEnumerator routine, MonoBehaviour host, string group)
    {
        List<Coroutine> running;
        if (!_groups.TryGetValue(group, out running))
        {
            running = new List<Coroutine>();
            _groups.Add(group, running);
        }
        running.Add(host.StartCoroutine(routine));
    }

    /// <summary>Waits until every routine started in the named group has ended (finished, stopped
    /// or ended with its host); the group is then emptied.</summary>
    public static IEnumerator WaitGroupProcessed(string group)
    {
        List<Coroutine> running;
        while (_groups.TryGetValue(group, out running))
        {
            running.RemoveAll(c => c.Finished);
            if (running.Count == 0)
            {
                _groups.Remove(group);
                yield break;
            }
            yield return null;
        }
    }
}
