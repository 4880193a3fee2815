/*
 * Makes a scene object a pickable item that moves between three states: lying on the ground with
 * physics, held in the player's hand, or hidden. Awake sets up its sprite, a trigger collider, a
 * rigidbody and an interactive trigger. ChangeState then switches those pieces on or off together
 * for each state. Static helpers map an ItemType to a base category by numeric range, and to a
 * localized name.
 */
using System;
using UnityEngine;

public class Item : MonoBehaviour, IInteractive
{
    // --- Variables ---
    public ItemType ItemType;
    protected ItemState State = ItemState.OnGround;

    [HideInInspector]
    public SpriteRenderer SpriteRenderer;

    // --- Private/Protected ---
    protected Rigidbody2D Rigidbody;
    private InteractiveTrigger _trigger;
    private Interactive _interactive;
    private int _defaultSortingOrder;   // Used to change sorting order when composed in inventory
    private int _defaultSortingLayer;

    private BaseItemType _baseType;
    private bool _baseTypeSet;

    private SpriteRenderer[] _renderers; // For partial visibility change

    protected void OnAwake()
    {
        // Takes the first SpriteRenderer found on this object or its children. Its sorting layer
        // and order are cached here so that ChangeState can restore them after the hand overrides
        // them.
        SpriteRenderer = GetComponentInChildren<SpriteRenderer>();
        SpriteRenderer.gameObject.layer = LayerMask.NameToLayer("NoCharsCollision");

        _defaultSortingLayer = SpriteRenderer.sortingLayerID;
        _defaultSortingOrder = SpriteRenderer.sortingOrder;

        gameObject.AddComponent<BoxCollider2D>().isTrigger = true;

        // Weapons get no Interactive component, so ToggleSelection does nothing for them.
        if (this is Weapon == false)
        {
            _interactive = gameObject.GetOrAddComponent<Interactive>();
        }

        AddRigidbody();

        _trigger = gameObject.EnableInteractiveTrigger(InteractiveTriggerType.Repetitive);
    }

    void Awake()
    {
        OnAwake();
    }

    // === INTERACTIVE ===
    public bool ReadyToInteract { get { return (State == ItemState.OnGround); } }

    // === USING ===
    public void OnInteracted()
    {
        GameManager.Player.Hand.SetItem(this, true);
    }

    private void ToggleSelection(bool selective)
    {
        if (_interactive == null) { return; }

        _interactive.enabled = selective;
        _interactive.Trigger.Paused = !selective;
    }

    public virtual void ChangeState(ItemState state)
    {
        State = state;
        ToggleSelection(state == ItemState.OnGround);

        // Sorting is reset first so only the InHand branch overrides it; any other state always
        // returns to the cached defaults.
        SpriteRenderer.sortingOrder = _defaultSortingOrder;
        SpriteRenderer.sortingLayerID = _defaultSortingLayer;

        if (state == ItemState.InHand)
        {
            // In hand, the item's interactive trigger is paused and its physics is removed. The
            // Rigidbody2D is destroyed, and this object's first Collider2D is disabled along with
            // every non-trigger collider in its children. Trigger colliders on children keep
            // whatever state they had.
            _trigger.Paused = true;
            this.gameObject.SetActive(true);
            GetComponent<Collider2D>().enabled = false;
            Destroy(GetComponentInChildren<Rigidbody2D>());
            Array.ForEach(GetComponentsInChildren<Collider2D>(), c => { if (c.isTrigger == false) { c.enabled = false; } });
            // The item is drawn at order 11 on the default layer until the next state change
            // restores the cached defaults.
            SpriteRenderer.sortingOrder = 11;
            SpriteRenderer.sortingLayerName = GameManager.Layer.Default;
            transform.rotation = Quaternion.identity;
            transform.SetParent(GameManager.Player.Hand.transform);
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            ItemHidden = false;
        }
        else if (state == ItemState.OnGround)
        {
            _trigger.Paused = false;
            this.gameObject.SetActive(true);
            GetComponent<Collider2D>().enabled = true;
            Array.ForEach(GetComponentsInChildren<Collider2D>(), c => c.enabled = true);
            // Assigning transform.parent keeps the world position, so the item stays where it is
            // but moves under the scene's dynamic holder.
            transform.parent = GameManager.CurrentScene.DynamicContentsHolder;

            // The body was destroyed when the item went into the hand. Unity compares destroyed
            // components equal to null, so AddRigidbody's own guard on the Rigidbody field also
            // lets a new body through.
            if (GetComponent<Rigidbody2D>() == null)
            {
                AddRigidbody();
            }

            transform.localScale = Vector3.one;
        }
        else if (state == ItemState.Hidden)
        {
            _trigger.Paused = false;
            // Hidden only deactivates the GameObject; parent, position and physics are left as
            // they were.
            this.gameObject.SetActive(false);
        }
    }

    public void DestroyItem()
    {
        _trigger.Disable();
        Destroy(this.gameObject);
    }

    // === UTILITY ===
    public string AsLocalizedString()
    {
        return AsLocalizedString(ItemType);
    }

    public static string AsLocalizedString(ItemType type, bool coloured = false)
    {
        string path = "Item/" + type;
        string localized = I2.Loc.ScriptLocalization.Get(path);

        // Colouring needs all three conditions: coloured is true, the type is Usable, and its
        // value is at least 500, which means 500 to 999. For example, 600 gets CraftItemColor,
        // while 200 or any Garbage type stays plain.
        if (coloured && GetBaseType(type) == BaseItemType.Usable && (int)type >= 500)
        {
            return localized.Colored(GameManager.References.CraftItemColor.ToHex());
        }

        return localized;
    }

    public BaseItemType BaseType { get
    {
        // A separate flag marks the cache as filled, because every BaseItemType, None included, is
        // a valid result. The value is taken from ItemType on first read and is not recomputed if
        // ItemType changes later.
        if (_baseTypeSet == false)
        {
            _baseTypeSet = true;
            _baseType = GetBaseType(ItemType);
        }

        return _baseType;
    } }

    public static BaseItemType GetBaseType(ItemType item)
    {
        // Categories are numeric ranges of the enum value: below 1000 is Usable, 1000 to 2999
        // Garbage, 3000 to 4999 QuestItem, and 5000 and up Weapon. For example, 2500 is Garbage.
        // None is checked first so it is never mapped to a range.
        if (item == ItemType.None) { return BaseItemType.None; }

        int value = (int)item;
        if (value < 1000)      { return BaseItemType.Usable; }
        if (value < 3000)      { return BaseItemType.Garbage; }
        if (value < 5000)      { return BaseItemType.QuestItem; }
        return BaseItemType.Weapon;
    }
    public static BaseItemType GetBaseType(Item item)
    {
        if (item == null) { return BaseItemType.None; }
        return GetBaseType(item.ItemType);
    }
    public static BaseItemType GetBaseType(string itemName)
    {
        return GetBaseType((ItemType)Enum.Parse(typeof(ItemType), itemName));
    }

    /// <summary>
    /// Most of items have only one sprite renderer, but weapon holds pieces in separate childs
    /// </summary>
    public virtual void SetVisibility(bool on)
    {
        ItemHidden = (on == false);

        if (BaseType == BaseItemType.Weapon)
        {
            // Weapon renderers are gathered once, on first need, and then reused; entries
            // destroyed since then are skipped.
            if (_renderers.IsNullOrEmpty()) { _renderers = GetComponentsInChildren<SpriteRenderer>(); }

            for (int i = 0; i < _renderers.Length; i++)
            {
                if (_renderers[i] == null) { continue; }
                _renderers[i].enabled = on;
            }
        }
        else
        {
            SpriteRenderer.enabled = on;
        }
    }

    protected bool ItemHidden { get; private set; }

    // --- PRIVATE ---
    private void AddRigidbody()
    {
        if (Rigidbody != null) { return; }

        Rigidbody = gameObject.AddComponent<Rigidbody2D>();
        Rigidbody.mass = 2;
        Rigidbody.drag = 1;
        Rigidbody.angularDrag = 0.05f;
        Rigidbody.gravityScale = 1;
    }

    private void OnDrawGizmos()
    {
    }
}
