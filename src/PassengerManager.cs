/*
 * Defines passenger identity options and a serializable reward holding money, an item type, its
 * sprite and amount.
 */
using UnityEngine;

public enum PassangerIdentity
{
    Male,
    Female,
    None
}

[System.Serializable]
public struct PassangerReward
{
    public int MoneyReward;
    public ItemType Type;
    public Sprite ItemImage;
    public int Amount;
}
