/*
 * Makes an object selectable and interactable. It highlights either with an added
 * SpriteColorOutline or, when OverrideOutline is set, by swapping to that sprite. Awake picks the
 * mode and makes sure an InteractiveTrigger exists. Selection turns the highlight on and off. When
 * the trigger reports it was disabled, the object keeps an interacted look. OnInteracted plays a
 * sound; with ReadyByDefault it notifies listeners with DefaultNotificationKey. With InteractOnce
 * it disables the trigger and can enable the scene logic sequence for the same key.
 */
using DG.Tweening;
using SpriteColorFX;
using UnityEngine;
using UnityQuery;

[DisallowMultipleComponent]
[AddComponentMenu ("Interactive/Interactive")]
public class Interactive : MonoBehaviour, IInteractive, IInteractiveSelection
{
    public Sprite OverrideOutline;
    public Sprite Interacted;

    [Tooltip ("Not requires IInteractive to be enabled, notify listeners automatically on interacted")]
    public bool ReadyByDefault;

    [ConditionalField ("ReadyByDefault")]
    public bool InteractOnce;

    [ConditionalField ("InteractOnce")]
    public bool EnableSceneSequence;

    [ConditionalField ("ReadyByDefault")]
    public int DefaultNotificationKey;

    [Space]
    public Sound PlayOnInteracted;

    /// <summary>
    /// The sprite restored on unselect. It is captured only in override mode and stays null in
    /// outline mode.
    /// </summary>
    private Sprite _regular;
    
    private SpriteRenderer _renderer;
    private SpriteColorOutline _outline;

    /// <summary>
    /// Set by TriggerDisabled. It makes OnUnselected a no-op, so the interacted look is not undone.
    /// </summary>
    private bool _interacted;
    
    public InteractiveTrigger Trigger { get; private set; }
    
    public void FadeOut (float timeToFade, bool withRendererDestroy)
    {
        Trigger.Disable();
        Destroy (_outline);
        // DOTween fades alpha to 0 over timeToFade; the renderer is destroyed on completion only
        // when asked.
        _renderer.DOFade (0f, timeToFade).OnComplete (() => 
            {
                if (withRendererDestroy)
                {
                    Destroy (_renderer);
                }
            });
    }

    void Awake()
    {
        _renderer = GetComponentInChildren<SpriteRenderer>();
        Trigger = gameObject.GetOrAddComponent<InteractiveTrigger>();
        if (OverrideOutline == null)
        {
            // The outline goes on the renderer's GameObject, which may be a child of this one.
            _outline = _renderer.gameObject.AddComponent<SpriteColorOutline>();
        }
        else
        {
            _regular = _renderer.sprite;
        }

        Trigger.Reorder();
    }

    void Start()
    {
        if (_outline != null)
        {
            _outline.GrowthMode = SpriteColorOutline.OutlineGrowthMode.Dynamic;
            // Starts at size 0 so the object is unhighlighted until selected.
            _outline.outlineSize = 0f;

            // In a scene with Lightning, the outline uses absolute light mode and a light grey
            // colour.
            if (GameManager.CurrentScene.Lightning != null)
            {
                _outline.LightMode = LightMode.Absolute;
                _outline.outlineColor = new Color (0.8f, 0.8f, 0.8f);
            }
        }
    }

    void OnEnable()
    {
        Trigger.TriggerDisabled += TriggerDisabled;
    }

    void OnDisable()
    {
        Trigger.TriggerDisabled -= TriggerDisabled;
        // Disabling always removes any highlight.
        if (_outline != null)
        {
            _outline.outlineSize = 0f;
        }
        else if (_renderer != null)
        {
            _renderer.sprite = _regular;
        }
    }

    public bool IsActiveSelection
    {
        get { return true; }
    }

    public void OnSelected()
    {
        if (!enabled)
        {
            return;
        }

        if (_outline != null)
        {
            _outline.outlineSize = 1f;
        }
        else if (_renderer != null)
        {
            _renderer.sprite = OverrideOutline;
        }
    }

    public void OnUnselected()
    {
        if (!enabled || _interacted)
        {
            return;
        }

        if (_outline != null)
        {
            _outline.outlineSize = 0f;
        }
        else if (_renderer != null)
        {
            _renderer.sprite = _regular;
        }
    }
    
    public bool ReadyToInteract
    {
        get 
        {
            // Ready when enabled and either ReadyByDefault is set or the trigger reports another
            // component ready for this one.
            if (!enabled)
            {
                return false;
            }

            if (ReadyByDefault)
            {
                return true;
            }

            if (Trigger.OtherReady (this))
            {
                return true;
            }

            return false;
        }
    }

    public void OnInteracted()
    {
        if (!enabled)
        {
            return;
        }

        if (PlayOnInteracted.IsNotEmpty())
        {
            GameManager.Audio.Play (PlayOnInteracted);
        }

        // Only ReadyByDefault objects notify listeners themselves on interaction.
        if (ReadyByDefault)
        {
            gameObject.NotifyListeners (DefaultNotificationKey);
        }

        if (InteractOnce)
        {
            Trigger.Disable();
            if (EnableSceneSequence)
            {
                GameManager.CurrentScene.EnableLogicSequence (DefaultNotificationKey, false);
            }
        }
    }

    private void TriggerDisabled()
    {
        if (!enabled)
        {
            return;
        }

        // The Interacted sprite takes precedence. Without it the highlight is removed in whichever
        // mode is active.
        _interacted = true;
        if (Interacted != null)
        {
            if (_renderer != null)
            {
                _renderer.sprite = Interacted;
            }
        }
        else if (_outline != null)
        {
            _outline.outlineSize = 0f;
        }
        else if (_renderer != null)
        {
            _renderer.sprite = _regular;
        }
    }

    void OnDrawGizmos()
    {
        if (_renderer == null)
        {
            _renderer = GetComponent<SpriteRenderer>();
        }

        if (_renderer == null)
        {
            return;
        }

        // Picks the gizmo icon by sorting layer: back for Middleground, forth for MiddlePlus,
        // overlap for any other layer.
        var icon = "overlap.png";
        if (_renderer.sortingLayerName == "Middleground")
        {
            icon = "back.png";
        }
        if (_renderer.sortingLayerName == "MiddlePlus")
        {
            icon = "forth.png";
        }

        Gizmos.DrawIcon (transform.position.OffsetY (-0.5f), icon);
    }
}
