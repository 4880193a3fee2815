/*
 * Fades every SpriteRenderer under a BLayer to alpha To along Curve. The fade starts when level
 * progress reaches PercentFrom and lasts as long as the train needs at MaxSpeed to reach
 * PercentTo. With ClearOnEnabled, the layer's first update makes those renderers fully transparent
 * before the fade starts.
 */
using System.Collections;
using System;
using DG.Tweening;
using UnityEngine;

public class BLayerTransparency : MonoBehaviour
{ 
    public bool ClearOnEnabled;

    [Range(0f, 100f)]
    [Space]
    public float PercentFrom;
    [Range(0f, 100f)]
    public float PercentTo;
    [Space]
    [Range(0f, 1f)]
    public float To;
    public AnimationCurve Curve;


    private BLayer _layer;
    private TrainSystemSpeed _train;

    private void Awake()
    {
        _layer = GetComponent<BLayer>();
        _train = FindObjectOfType<TrainSystemSpeed>();
    }

    IEnumerator Start()
    {
        if (_layer == null)
        {
            Debug.LogError("No BLayer attached", this);
            yield break;
        }

        if (_train == null)
        {
            Debug.LogError("Train not founded on scene", this);
            yield break;
        }

        yield return null;

        if (PercentFrom <= 0f)
        {
            PercentFrom = 0.05f;
        }

        if (PercentTo <= PercentFrom)
        {
            PercentTo = PercentFrom + 0.05f;
        }

        // Example: LevelLength 1000 from 20 to 25 percent gives 50 units; at MaxSpeed 10 the fade
        // takes 5 seconds.
        var distantion = GameManager.Background.LevelLength * (PercentTo - PercentFrom) / 100f;
        var duration = distantion / _train.MaxSpeed;       

        while (GameManager.Background.PercentsPassed < PercentFrom)
        {
            yield return null;
        }

        Array.ForEach(GetComponentsInChildren<SpriteRenderer>(), r =>
        {
            // Stops any running tweens on each renderer before starting its fade.
            r.DOKill();
            r.DOFade(To, duration).SetEase(Curve).Play();            
        });
    }

    private void OnLayerEnabled()
    {
        if (!ClearOnEnabled)
        {
            return;
        }

        Array.ForEach(GetComponentsInChildren<SpriteRenderer>(), r => r.SetAlpha(0f));
    }

    /// <summary>
    /// Awake runs before OnEnable, so _layer is already set when subscribing; the handler stays
    /// subscribed only while this component is enabled.
    /// </summary>
    private void OnEnable()
    {
        if (ClearOnEnabled)
        {
            _layer.OnLayerEnabled += OnLayerEnabled;
        }
    }

    private void OnDisable()
    {
        if (ClearOnEnabled)
        {
            _layer.OnLayerEnabled -= OnLayerEnabled;
        }
    }
}
