/*
 * A single UI scale factor is computed once per session from screen dpi and height, stored
 * statically, and applied to this object's CanvasScaler in constant pixel size mode when it
 * exceeds 1. Objects nested under another Canvas are skipped with a warning. For example, dpi 264
 * and height 1536 give 1.5, dpi 326 and height 2048 give 3, and dpi 150 and height 2160 give 2.
 */
using TeldaliaBox;
using UnityEngine;
using UnityEngine.UI;
using UnityQuery;

[DisallowMultipleComponent]
public class SmartScale : MonoBehaviour
{
    public static float Scale { get; private set; }

    private void Awake()
    {
        // Zero marks the factor as not yet computed; every result is at least 1, so it is computed
        // only once.
        if (Mathf.Approximately(Scale, 0)) // определяем скейл 1 раз и потом уже только применяем
        {
            bool isRetinaIpad = Screen.dpi > 160 && Screen.height > 1000;
            bool shouldTripleScale = Screen.height > 2000;

            float result = isRetinaIpad ? 1.5f : 1f;
            result = result * (shouldTripleScale ? 2 : 1);

            Scale = result;
        }

        // A factor of 1 leaves the canvas untouched.
        if (Scale <= 1)
        {
            return;
        }

        if (IsChildOfAnotherCanvas())
        {
            Debug.LogWarning(name + "caused: SmartScale not applied. Is child of another canvas");
            return;
        }
            
        CanvasScaler scaler = gameObject.GetOrAddComponent<CanvasScaler>();
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
        scaler.scaleFactor = Scale;
    }

    private bool IsChildOfAnotherCanvas()
    {
        // Checks ancestors only, so a Canvas on this object itself does not count.
        var parent = transform.parent;
        while (parent != null)
        {
            if (parent.GetComponent<Canvas>() != null)
            {
                return true;
            }

            parent = parent.parent;
        }

        return false;
    }
}
