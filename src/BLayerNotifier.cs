/*
 * Waits one frame, then waits until level progress reaches Percent (0.05 when not positive), then
 * sends Key to listeners on this object and, if it has a BLayer, on each direct child.
 */
using System.Collections;
using UnityEngine;

public class BLayerNotifier : MonoBehaviour
{
    public int Key;
    [Space]
    public float Percent;

    IEnumerator Start()
    {
        yield return null;

        if (Percent <= 0f)
        {
            Percent = 0.05f;
        }

        while (GameManager.Background.PercentsPassed < Percent)
        {
            yield return null;
        }

        gameObject.NotifyListeners(Key);

        if (GetComponent<BLayer>() != null)
        {
            foreach (Transform child in transform)
            {
                child.gameObject.NotifyListeners(Key);
            }
        }

    }
}
