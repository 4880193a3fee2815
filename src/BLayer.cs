/*
 * Drives one parallax layer. Start initializes its child items that have a sprite, and each
 * UpdateLayer call turns the change in the layer's scaled distance into a scroll delta for every
 * item, then adjusts the layer's y. A transmitter layer calls SwitchGroups once progress reaches
 * its first item's StartFrom. DisableGroup deactivates a layer's items and stops its updates.
 * EnableGroup moves item start points up to the current progress.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

[SelectionBase]
public class BLayer : MonoBehaviour, ICHi
{
    /// <summary>
    /// Parallax factor applied to both speed and distance passed; 0.5 moves at half the
    /// background's pace.
    /// </summary>
    [Range(0f, 2f)]
    public float SpeedRaito = 1f;

    public float CurrentSpeed
    {
        get { return GameManager.Background.CurrentSpeed * SpeedRaito; }
    }
    public float DistancePassed
    {
        get { return GameManager.Background.DistancePassed * SpeedRaito; }
    }

    public int Group;
    public bool GroupTransmitter;
    [FormerlySerializedAs("GroupToDisable"), FormerlySerializedAs("_groupToDisable")]
    public int GroupToDisable;
    [FormerlySerializedAs("_groupToEnable"), FormerlySerializedAs("GroupToEnable")]
    public int GroupToEnable;

    [FormerlySerializedAs("HideInEditMode")]
    [SerializeField]
    private bool _hideInEditMode;

    [FormerlySerializedAs("StaticY")]
    [SerializeField]
    private bool _staticY;

    [FormerlySerializedAs("UseYTopLimit")]
    [SerializeField]
    private bool _useYTopLimit;
    [FormerlySerializedAs("YTopLimit")]
    [SerializeField]
    private float _yTopLimit;

    [FormerlySerializedAs("UseYBottomLimit")]
    [SerializeField]
    private bool _useYBottomLimit;
    [FormerlySerializedAs("YBottomLimit")]
    [SerializeField]
    private float _yBottomLimit;

    [FormerlySerializedAs("Layer")]
    [SerializeField, Range(0, 10)]
    private int _layer;
    [FormerlySerializedAs("IsForeground")]
    [SerializeField]
    private bool _isForeground;

    /// <summary>
    /// Invoked once, at the end of the first UpdateLayer call that gets past the early returns.
    /// </summary>
    public Action OnLayerEnabled;
    private BItem[] _backgroundItems;
    private bool _layerEnabled = true;
    /// <summary>
    /// Scaled distance at the previous update; subtracting the current distance from it gives the
    /// frame's delta.
    /// </summary>
    private float _prevDistance;
    private bool _firstPass;
    private bool _transmitted;

    private bool _groupDisabled;

    /// <summary>
    /// Set while the layer is held at a y limit; _latestParentYPosition stores the background y at
    /// which the limit was hit.
    /// </summary>
    private bool _topReached;
    private bool _bottomReached;
    private float _latestParentYPosition;
    private float _initialY;

    private void Start()
    {
        _backgroundItems = GetComponentsInChildren<BItem>().Where(b => !b.Disabled).ToArray();
        for (int i = 0; i < _backgroundItems.Length; i++)
        {
            _backgroundItems[i].Initialize(this);
        }
        // The items were placed at the distance passed by now, so the first update moves them
        // only by what is passed after it.
        _prevDistance = DistancePassed;
        InitYOffsetProperties();
    }

    public void UpdateLayer()
    {
        // Non-transmitter layers stop updating once their group is disabled; _backgroundItems
        // stays null until Start has run.
        if (_groupDisabled && !GroupTransmitter)
        {
            return;
        }

        if (_backgroundItems == null)
        {
            return;
        }

        // Fires only once and compares level progress with the first item's StartFrom, so the
        // layer needs at least one item.
        if (!_transmitted && GroupTransmitter && _backgroundItems[0].StartFrom <= GameManager.Background.PercentsPassed)
        {
            GameManager.Background.SwitchGroups(GroupToDisable, GroupToEnable);
            _transmitted = true;
            gameObject.NotifyListeners(GroupToEnable);
        }

        if (_firstPass)
        {
            _prevDistance = DistancePassed;
            _firstPass = false;
        }

        // The delta is negative as distance grows, so copies move left; going from 40 to 42.5
        // gives -2.5.
        var delta = _prevDistance - DistancePassed;
        _prevDistance = DistancePassed;

        for (int i = 0; i < _backgroundItems.Length; i++)
        {
            _backgroundItems[i].UpdateItem(delta);
        }

        CalculateYOffset();

        if (_layerEnabled)
        {
            if (null != OnLayerEnabled)
            {
                OnLayerEnabled();
            }
            _layerEnabled = false;
        }
    }

    /// <summary>
    /// Items whose StartFrom lies before the current progress get that progress instead, so their
    /// first copy is placed where the level is now.
    /// </summary>
    public void EnableGroup()
    {
        if (_groupDisabled && !GroupTransmitter)
        {
            return;
        }

        if (_backgroundItems == null)
        {
            return;
        }

        for (int i = 0; i < _backgroundItems.Length; i++)
        {
            BItem item = _backgroundItems[i];
            if (item == null)
            {
                continue;
            }
            var percent = GameManager.Background.PercentsPassed;
            if (item.StartFrom < percent)
            {
                item.StartFrom = percent; 
            }
        }
    }

    /// <summary>
    /// Deactivates each item's object and marks the group disabled, which halts UpdateLayer unless
    /// this layer is the transmitter.
    /// </summary>
    public void DisableGroup()
    {
        if (_groupDisabled && !GroupTransmitter)
        {
            return;
        }

        for (int i = 0; i < _backgroundItems.Length; i++)
        {
            _backgroundItems[i].gameObject.SetActive(false);
        }

        _groupDisabled = true;        
    }

    private void InitYOffsetProperties()
    {
        // Road scenes always keep the layer's y fixed.
        if (Singleton<Scene>.Instance.Type == SceneType.Road)
        {
            _staticY = true;
        }

        _latestParentYPosition = transform.position.y;
        _initialY = transform.position.y;
    }

    /// <summary>
    /// With static y the layer is snapped back to its starting y. Otherwise, when its y passes an
    /// enabled limit, the background y is recorded and SetY receives that limit each frame. The
    /// hold ends once the background moves back past the recorded y: down for the top limit, up for
    /// the bottom.
    /// </summary>
    private void CalculateYOffset()
    {
        var ownY = transform.position.y;

        if (_staticY)
        {
            if (!Mathf.Approximately(ownY, _initialY))
            {
                transform.position = new Vector3(transform.position.x, _initialY, transform.position.z);
            }

            return;;
        }

        var parentY = GameManager.Background.transform.position.y;

        if (_topReached && parentY < _latestParentYPosition)
        {
            _topReached = false;
        }
        else if (_bottomReached && parentY > _latestParentYPosition)
        {
            _bottomReached = false;
        }

        // Only one limit can be reached per frame, and the top limit is checked first.
        if (_useYTopLimit && !_topReached && ownY > _yTopLimit)
        {
            _latestParentYPosition = GameManager.Background.transform.position.y;
            _topReached = true;
        }
        else if (_useYBottomLimit && !_bottomReached && ownY < _yBottomLimit)
        {
            _latestParentYPosition = GameManager.Background.transform.position.y;
            _bottomReached = true;
        }

        if (_topReached || _bottomReached)
        {
            transform.SetY(_topReached ? _yTopLimit : _yBottomLimit);
        }
    }

    /// <summary>
    /// Draws the top limit in green and the bottom limit in red, each with a small arrowhead, plus
    /// a yellow bracket at the layer's current y.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        var xCenter = transform.position.x;

        const float drawableMax = 3f;
        const float decrotative = 0.2f;

        if (_useYTopLimit)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(new Vector3(xCenter - drawableMax, _yTopLimit), new Vector3(xCenter + drawableMax, _yTopLimit));

            Gizmos.DrawLine(new Vector3(xCenter - decrotative, _yTopLimit - 0.5f), new Vector3(xCenter, _yTopLimit));
            Gizmos.DrawLine(new Vector3(xCenter, _yTopLimit), new Vector3(xCenter + decrotative, _yTopLimit - 0.5f));
        }
        if (_useYBottomLimit)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(new Vector3(xCenter - drawableMax, _yBottomLimit), new Vector3(xCenter + drawableMax, _yBottomLimit));

            Gizmos.DrawLine(new Vector3(xCenter - decrotative, _yBottomLimit + 0.5f), new Vector3(xCenter, _yBottomLimit));
            Gizmos.DrawLine(new Vector3(xCenter, _yBottomLimit), new Vector3(xCenter + decrotative, _yBottomLimit + 0.5f));
        }

        if (_useYTopLimit || _useYBottomLimit)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(new Vector3(xCenter - drawableMax / 3f, transform.position.y), new Vector3(xCenter + drawableMax / 3f, transform.position.y));

            const float segment = drawableMax / 3f * 0.3f;
            Gizmos.DrawLine(new Vector3(xCenter - drawableMax / 3f, transform.position.y - segment), new Vector3(xCenter - drawableMax / 3f, transform.position.y + segment));
            Gizmos.DrawLine(new Vector3(xCenter + drawableMax / 3f, transform.position.y - segment), new Vector3(xCenter + drawableMax / 3f, transform.position.y + segment));
        }
    }

    /// <summary>
    /// Applies a grey CHiStyle while _hideInEditMode is set.
    /// </summary>
    public CHiCondition CHiThis()
    {
        return new CHiCondition()
            .Add(() => _hideInEditMode, new CHiStyle()
            .WithColoredIcon(CHiIcon.VR, new Color(0.4f, 0.4f, 0.4f)).WithBackground(new Color(0.7f, 0.7f, 0.7f))
            .WithForeground(new Color(0.4f, 0.4f, 0.4f)));
    }
}
