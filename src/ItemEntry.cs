/*
 * Describes one possible drop: an ItemType name, a group, a cost range, an amount and a drop
 * condition. Type parses Name on first read and caches the result. A name that does not parse
 * yields None and is parsed again on every later read.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemEntry
{
    public string Name;
    public string Group;

    public int MinCost;
    public int MaxCost;

    public int Amount;

    public ContainerItemDropCondition Condition;

    /// <summary>
    /// Unity's integer Random.Range excludes the maximum, so MinCost 5 and MaxCost 10 give 5 to 9,
    /// rolled anew on every read.
    /// </summary>
    public int Cost { get { return UnityEngine.Random.Range(MinCost, MaxCost); } }

    public BaseItemType BaseType { get { return Item.GetBaseType(Type); } }

    public ItemType Type { get {
        if (_itemType != ItemType.None) { return _itemType; }

        try
        {
            _itemType = (ItemType)Enum.Parse(typeof(ItemType), Name);
        }
        catch (ArgumentException)
        {
            _itemType = ItemType.None;
        }

        return _itemType;
    } }

    ItemType _itemType;
}
