/*
 * Decides how many of an item a container yields by comparing the player's current stock with
 * per-type thresholds set in the inspector. AmountFromPriority checks one item's entries in a
 * fixed order: IfReallyNeeded, then IfNeeded, then IfNotTooMuch. It returns the amount of the
 * first entry that IsMatch accepts and whose amount is positive, and otherwise falls back to the
 * Always entry. IsMatch reads shared game state: the inventory count from GameManager.Items and,
 * for ammo, the rounds loaded in the weapon in hand.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Use this conditions to create items
/// with specified limitations such as
/// Little medkits or low ammo pistol
/// for current state of player inventory
/// </summary>
public class ContainerItemConditions : ScriptableObject
{
    /// <summary>
    /// IfNeeded food matches while the count is at or below this value; the _max fields below are
    /// the inclusive caps used by IfNotTooMuch.
    /// </summary>
    [SerializeField]
    [Separator("Food", false)]
    private int _lowFood = 1;

    [SerializeField]
    private int _maxFood = 6;

    /// <summary>
    /// Used only by IfReallyNeeded medkits, which need health strictly below this value.
    /// </summary>
    [SerializeField]
    [Separator("Medkits", false)]
    private int _lowHealthLevel = 50;

    [SerializeField]
    private int _maxMedkits = 4;

    [SerializeField]
    [Separator("Pistol Ammo", false)]
    private int _lowPistolAmmo = 6;

    [SerializeField]
    private int _maxPistolAmmo = 30;

    [SerializeField]
    [Separator("Shotgun Ammo", false)]
    private int _lowShotgunAmmo = 2;

    [SerializeField]
    private int _maxShotgunAmmo = 12;
    
    /// <summary>
    /// Whethere or not the inventory has
    /// this condition match we want
    /// </summary>
    private bool IsMatch(ItemEntry entry)
    {
        ItemType type = entry.Type;
        ContainerItemDropCondition condition = entry.Condition;

        int itemsCount = GameManager.Items.Have(type);

        // Always matches before any stock is considered.
        if (condition == ContainerItemDropCondition.Always)
            return true;

        if (GameManager.Player.Hand.AsWeapon != null)
        {
            // Loaded rounds count as owned. With the defaults, 4 pistol rounds in the inventory
            // plus 3 in the magazine give 7, which is above _lowPistolAmmo (6), so IfNeeded fails.
            if (type == GameManager.Player.Hand.AsWeapon.Stats.AmmoType)
            {
                itemsCount += GameManager.Player.Hand.AsWeapon.Ammos;
            }
        }

        // Matches only when none are held; medkits also need low health.
        if (condition == ContainerItemDropCondition.IfReallyNeeded)
        {
            if (itemsCount > 0)
                return false;

            return type != ItemType.MedKit || GameManager.Player.Health < _lowHealthLevel;
        }

        if (condition == ContainerItemDropCondition.IfNeeded)
        {
            if (type == ItemType.MedKit) return itemsCount == 0;
            if (type == ItemType.PistolAmmo) return itemsCount <= _lowPistolAmmo;
            if (type == ItemType.ShotgunAmmo) return itemsCount <= _lowShotgunAmmo;
            if (type == ItemType.Food) return itemsCount <= _lowFood;

            return true;
        }

        if (condition == ContainerItemDropCondition.IfNotTooMuch)
        {
            // With the default cap of 30, a player holding 30 pistol rounds still matches and one
            // holding 31 does not.
            if (type == ItemType.MedKit) return itemsCount <= _maxMedkits;
            if (type == ItemType.PistolAmmo) return itemsCount <= _maxPistolAmmo;
            if (type == ItemType.ShotgunAmmo) return itemsCount <= _maxShotgunAmmo;
            if (type == ItemType.Food) return itemsCount <= _maxFood;

            return true;
        }

        return true;
    }

    /// <summary>
    /// Returns the specified amount of the item
    /// item by assigned condition and inventory
    /// </summary>
    public int AmountFromPriority(ItemEntry[] items)
    {
        // SingleOrDefault throws if two entries share a condition, so each condition may appear at
        // most once. A matching entry with amount 0 is skipped and the next tier is tried.
        var conditioned = items.SingleOrDefault(i => i.Condition == ContainerItemDropCondition.IfReallyNeeded);

        if (conditioned != null && IsMatch(conditioned) && conditioned.Amount > 0)
            return conditioned.Amount;

        conditioned = items.SingleOrDefault(i => i.Condition == ContainerItemDropCondition.IfNeeded);

        if (conditioned != null && IsMatch(conditioned) && conditioned.Amount > 0)
            return conditioned.Amount;

        conditioned = items.SingleOrDefault(i => i.Condition == ContainerItemDropCondition.IfNotTooMuch);

        if (conditioned != null && IsMatch(conditioned) && conditioned.Amount > 0)
            return conditioned.Amount;

        // if item already conditional, and was not verified
        // as matching any condition, return base item
        conditioned = items.SingleOrDefault(i => i.Condition == ContainerItemDropCondition.Always);

        // Returns 0 when there is no Always entry.
        return conditioned != null ? conditioned.Amount : 0;
    }
}
