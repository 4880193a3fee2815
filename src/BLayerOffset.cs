/*
 * Moves a BLayer's y by OffsetY once level progress reaches PercentFrom. The tween lasts as long
 * as the train needs at MaxSpeed to cover the span to PercentTo.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class BLayerOffset : MonoBehaviour
{
    [Range(0f, 100f)]
    public float PercentFrom;
    [Range(0f, 100f)]
    public float PercentTo;
    [Space]
    public float OffsetY;
    public bool LinearMove = false;

    IEnumerator Start()
    {
        if (GetComponent<BLayer>() == null)
        {
            Debug.LogError("No BLayer attached", this);
            yield break;
        }

        var train = FindObjectOfType<TrainSystemSpeed>();
        if (train == null)
        {
            Debug.LogError("Train not founded on scene", this);
            yield break;
        }

        yield return null;

        if (PercentFrom <= 0f)
        {
            PercentFrom = 0.05f;
        }

        // Keeps the span positive so the duration is above zero.
        if (PercentTo <= PercentFrom)
        {
            PercentTo = PercentFrom + 0.05f;
        }

        // Example: LevelLength 1000 with 10 to 30 percent gives 200 units; at MaxSpeed 20 the move
        // takes 10 seconds.
        var distantion = GameManager.Background.LevelLength * (PercentTo - PercentFrom) / 100f;

        var duration = distantion / train.MaxSpeed;

        while (GameManager.Background.PercentsPassed < PercentFrom)
        {
            yield return null;
        }

        // Stops any running tweens on this transform before starting the move.
        transform.DOKill();

        transform.DOMoveY(transform.position.OffsetY(OffsetY).y, duration)
            .SetEase(LinearMove ? Ease.Linear : DOTween.defaultEaseType);
    }
}
