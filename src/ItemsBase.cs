/*
 * Asset that holds the list of drop entries. GetItemInfo returns the single entry for a type, null
 * when there is none, and throws when two entries share that type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class ItemsBase : ScriptableObject
{
    public List<ItemEntry> ItemsEntries;

    public ItemEntry GetItemInfo(ItemType type)
    {
        return ItemsEntries.SingleOrDefault(e => e.Type == type);
    }

    public void VerifyEntries()
    {

    }

    public void VerifyLocalization()
    {
    }
}
