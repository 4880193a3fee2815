// Stand-in for the helper kit's MyUI (a general-purpose helper library, not in the repository):
// showing and hiding canvas groups at once or with a fade, fading images, and adding an event
// trigger listener.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class MyUI
{
    /// <summary>Shows (alpha 1, interactable, blocks raycasts) or hides (alpha 0, neither) a canvas
    /// group at once.</summary>
    public static void SetCanvasState(CanvasGroup group, bool state)
    {
        group.alpha = state ? 1f : 0f;
        group.interactable = state;
        group.blocksRaycasts = state;
    }

    /// <summary>SetCanvasState under its other name, also callable on the group.</summary>
    public static void SetState(this CanvasGroup group, bool state)
    {
        SetCanvasState(group, state);
    }

    /// <summary>Fades a canvas group's alpha from its current value to 1 (show) or 0 (hide) over
    /// time seconds of unscaled time, so it also runs while the game is paused. A hide stops input
    /// at once; a show lets input through when the fade ends. With fade false the end state is
    /// set at once.</summary>
    public static IEnumerator FadeCanvas(CanvasGroup group, bool show, float time = 1f, bool fade = true)
    {
        if (!show)
        {
            group.interactable = false;
            group.blocksRaycasts = false;
        }
        float from = group.alpha;
        float to = show ? 1f : 0f;
        if (fade && time > 0f)
        {
            float elapsed = 0f;
            while (elapsed < time)
            {
                yield return null;
                if (group == null) yield break;
                elapsed += Time.unscaledDeltaTime;
                group.alpha = Mathf.Lerp(from, to, elapsed / time);
            }
        }
        SetCanvasState(group, show);
    }

    /// <summary>Fades an image in (alpha 0 to 1) or out (current alpha to 0) over the given seconds
    /// of unscaled time.</summary>
    public static IEnumerator FadeImage(Image image, bool fadeIn, float seconds)
    {
        float from = fadeIn ? 0f : image.color.a;
        float to = fadeIn ? 1f : 0f;
        float elapsed = 0f;
        while (elapsed < seconds)
        {
            image.color = image.color.WithAlphaSetTo(Mathf.Lerp(from, to, elapsed / seconds));
            yield return null;
            if (image == null) yield break;
            elapsed += Time.unscaledDeltaTime;
        }
        image.color = image.color.WithAlphaSetTo(to);
    }

    /// <summary>Adds a listener for one event type to an EventTrigger.</summary>
    public static void OnEvent(EventTrigger trigger, EventTriggerType type, Action<BaseEventData> action)
    {
        var entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener(data => action(data));
        trigger.triggers.Add(entry);
    }
}
