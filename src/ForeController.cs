/*
 * Fades out and then destroys a foreground object the first time its listener is notified. Awake
 * makes sure the sprite renderer is visible and gets the listener. OnEnable subscribes the
 * handler, which starts ClearTask. ClearTask lowers alpha over 1.5 s, on the SpriteRenderer if
 * there is one and otherwise on a MeshRenderer's material, then destroys the object.
 * SwitchInEditor shows or hides either kind of renderer while editing.
 */
using System.Collections;
using UnityEngine;

public class ForeController : MonoBehaviour 
{
    private const float ClearTime = 1.5f;
    
    private SpriteRenderer _renderer;
    private InteractiveTriggerListener _triggerListener;

    /// <summary>
    /// Set on the first notification even when the object is inactive and no fade starts. Every
    /// later notification is then ignored.
    /// </summary>
    private bool _isClear;
    /// <summary>
    /// Keeps a second ClearTask from running alongside the first.
    /// </summary>
    private bool _clearing;
    
    void Awake()
    {
        _triggerListener = gameObject.InteractiveTriggerListener (true);
        _renderer = GetComponent<SpriteRenderer>();
        if (_renderer != null)
        {
            _renderer.enabled = true;
        }
    }

    void OnEnable()
    {
        _triggerListener.Notified += ForeController_Notified;
    }

    void OnDisable()
    {
        _triggerListener.Notified -= ForeController_Notified;
    }

    void ForeController_Notified (int key, bool loaded) 
    {
        if (_isClear)
        {
            return;
        }

        if (gameObject.activeSelf)
        {
            StartCoroutine (ClearTask());
        }

        _isClear = true;
    }
    
    IEnumerator ClearTask()
    {
        if (_clearing)
            yield break;
        
        _clearing = true;
        MeshRenderer meshRenderer = null;
        if (_renderer == null)
        {
            meshRenderer = GetComponent<MeshRenderer>();
        }

        var elapsed = 0f;
        while (elapsed < ClearTime)
        {
            elapsed += Time.deltaTime;
            // Alpha falls linearly. At elapsed 0.75 it is 0.5; on the last frame elapsed passes
            // 1.5, and Lerp clamps the result to 0.
            var alpha = Mathf.Lerp (1f, 0f, elapsed / ClearTime);
            if (_renderer != null)
            {
                _renderer.SetAlpha (alpha);
            }
            else if (meshRenderer != null)
            {
                meshRenderer.material.color = meshRenderer.material.color.WithAlphaSetTo (alpha);
            }

            yield return null;
        }

        // Waits one more frame after the last alpha step before destroying the object.
        yield return null;
        Destroy (gameObject);
    }

    public void SwitchInEditor (bool switchOn)
    {
        var spr = GetComponent<SpriteRenderer>();
        if (spr != null)
        {
            spr.enabled = switchOn;
        }
        else
        {
            // With no SpriteRenderer, visibility comes from filling or clearing the ColliderToMesh
            // shape.
            var col = GetComponent<ColliderToMesh>();
            if (switchOn)
            {
                col.FillShape();
            }
            else
            {
                col.ClearShape();
            }
        }
    }
}
