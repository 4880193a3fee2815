/*
 * Keeps the player's inventory as a count per ItemType, plus passenger save states by name, and
 * reports each count change through OnInventoryItemChanged. Garbage types are folded into Money
 * whenever they are added or set. Weapons are stored as entries of count 1, which
 * InstantiateWeapon turns into prefab instances. Both dictionaries are written and read through
 * the savegame's OnSave and OnLoad events, which it subscribes to only while enabled. The intro,
 * start-game and container loot paths all fill the inventory through AddItem or SetExact.
 */
using Passangers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemsManager : MonoBehaviour
{

    // Editor reference
    [SerializeField, MustBeAssigned, DisplayInspector(false)]
    ContainerItemConditions _containerConditions;

    // dont break Editor references:
    public ItemsBase ItemsInfoBase;

    /// <summary>
    /// Receives the type and its current count, or 0 when the type is absent.
    /// </summary>
    public event Action<ItemType, int> OnInventoryItemChanged;

    Dictionary<ItemType, int> _items = new Dictionary<ItemType, int>();
    Dictionary<string, PassangerSaveState> _passangers = new Dictionary<string, PassangerSaveState>();

    void Awake()
    {
    }

    void OnEnable()
    {
        GameManager.Savegame.OnSave += OnGameSave;
        GameManager.Savegame.OnLoad += OnGameLoad;
    }

    void OnDisable()
    {
        GameManager.Savegame.OnSave -= OnGameSave;
        GameManager.Savegame.OnLoad -= OnGameLoad;
    }

    public void LoadIntroItems()
    {
        Container intro = GameManager.Instance.GetComponent<Container>();

        ItemType spawnedWeapon = ItemType.None;

        // Non-weapon entries overwrite their counts. For weapons only the last one listed is kept,
        // and it is put into the hand only in Hostile scenes.
        for (int i = 0; i < intro.Items.Length; i++)
        {
            var item = intro.Items[i];
            if (item.BaseType == BaseItemType.Weapon)
            {
                spawnedWeapon = item.Type;
            }
            else
            {
                SetExact(item.Type, item.Amount);
            }
        }

        if (spawnedWeapon != ItemType.None && GameManager.CurrentScene.Type == SceneType.Hostile)
        {
            Weapon weapon = GameManager.Items.InstantiateWeapon(spawnedWeapon);
            GameManager.Player.Hand.SetWeapon(weapon, true);
        }

        // cheats/debug
        if (GameManager.GlobalSettings.Pistol)
        {
            // These only add inventory counts; no weapon is instantiated for them.
            AddItem(ItemType.Pistol, 1);
        }

        if (GameManager.GlobalSettings.Shotgun)
        {
            AddItem(ItemType.Shotgun, 1);
        }

        Array.ForEach(GameManager.GlobalSettings.InitPassangers, AddPassanger);

        // Listeners get every type's count at once, because the SetExact calls above only
        // announced the types the intro container holds.
        ForceUpdateEvents();
    }

    public void LoadStartGameItems()
    {
        // Clearing sends no event itself; only the three types added below are announced.
        _items.Clear();
        AddItem(ItemType.MedKit, 2);
        AddItem(ItemType.Food, 2);
        AddItem(ItemType.ShotgunAmmo, 2);
    }

    private void OnGameSave(ES2Writer writer, bool isCP)
    {
        // A full save, unlike a checkpoint save, first returns a held Usable item to the
        // inventory, unloads the hand's weapons and drops every QuestItem type, so these changes
        // are what gets written. Checkpoint saves write both dictionaries unchanged.
        if (isCP == false)
        {
            if (Item.GetBaseType(GameManager.Player.Hand.ItemType) == BaseItemType.Usable)
            {
                AddItem(GameManager.Player.Hand.CarriedItem.ItemType);
                GameManager.Player.Hand.RemoveItem();
            }

            GameManager.Player.Hand.UnloadWeapons();

            _items = _items.Where(i => Item.GetBaseType(i.Key) != BaseItemType.QuestItem).ToDictionary(i => i.Key, i => i.Value);
        }

        writer.Write(_items, "items");
        writer.Write(_passangers, "passangers");
    }

    private void OnGameLoad(ES2Reader reader, bool isCP)
    {
        // Both dictionaries are replaced wholesale by the saved ones, and no change events are
        // fired here.
        _items = reader.ReadDictionary<ItemType, int>("items");
        _passangers = reader.ReadDictionary<string, PassangerSaveState>("passangers");

        // player always unloads weapons when saving
        // so not loading weapon at checkpoint - it is not saved
        if (isCP == false && GameManager.CurrentScene.Type == SceneType.Hostile)
        {
            if (GameManager.Player.Hand.AsWeapon != null) { return; } // Already set by init intro items

            // Picks a weapon from the loaded inventory and instantiates it with its prefab's
            // default ammo. If the result is None it fails the Weapon check and nothing is
            // spawned.
            var weapon = LoadWeapon();

            if (Item.GetBaseType(weapon) == BaseItemType.Weapon)
            {
                GameManager.Player.Hand.SetWeapon(InstantiateWeapon(weapon), true);
            }
        }
    }

    // UI is hidden until used so - yeah it should receive updates
    public void ForceUpdateEvents()
    {
        if (OnInventoryItemChanged != null)
        {
            // Includes None and every other enum member, even types never stored.
            foreach (var itemObj in Enum.GetValues(typeof(ItemType)))
            {
                ItemType item = (ItemType)itemObj;
                OnInventoryItemChanged(item, _items.ContainsKey(item) ? _items[item] : 0);
            }
        }
    }

    public void OnTypeUpdated(ItemType type)
    {
        if (OnInventoryItemChanged != null)
        {
            OnInventoryItemChanged(type, _items.ContainsKey(type) ? _items[type] : 0);
        }
    }

    public void AddItems(ItemEntry[] items)
    {
        var entries = new List<PopupTextEntry>();
        // Entries are grouped by parsed type, so several entries of one type give one popup line.
        // Entries whose Name does not parse group under None and are skipped.
        foreach (var group in items.GroupBy(i => i.Type))
        {
            ItemType type = group.Key;
            if (type == ItemType.None) { continue; }

            ItemEntry[] groupItems = group.ToArray();
            if (groupItems.IsNullOrEmpty()) { continue; }

            int amount = _containerConditions.AmountFromPriority(groupItems);
            if (amount == 0) { continue; }

            var baseType = Item.GetBaseType(type);

            // Cost is a fresh random roll per call multiplied by the amount; for example, amount 3
            // with a roll of 4 gives 12. Garbage shows and adds that money value, while other
            // types use their amount.
            int cost = amount * GetItemCost(type);
            bool isGarbage = baseType == BaseItemType.Garbage;
            var uiEntry = new PopupTextEntry()
            {
                Name = (Item.AsLocalizedString(type, true)),
                IsGarbage = isGarbage,
                Value = isGarbage ? cost : amount
            };

            if (baseType == BaseItemType.Weapon)
            {
                // Weapons go straight into the hand; InstantiateWeapon also sets their inventory
                // count to 1.
                GameManager.Player.Hand.SetWeapon(GameManager.Items.InstantiateWeapon(type), true);
            }
            else
            {
                GameManager.Items.AddItem(type, isGarbage ? cost : amount);
            }

            entries.Add(uiEntry);
        }

        // With nothing added, the popup shows the localized empty message instead.
        if (entries.IsNullOrEmpty() == false)
        {
            GameManager.Interface.PopupText.ShowPopup(entries.ToArray());
        }
        else
        {
            GameManager.Interface.PopupText.ShowPopup(I2.Loc.ScriptLocalization.Main.Empty);
        }
    }

    public void AddItem(ItemType type, int amount = 1)
    {
        // Garbage is counted as Money, so AddItem with any Garbage type and 12 adds 12 to Money.
        if (Item.GetBaseType(type) == BaseItemType.Garbage)
        {
            type = ItemType.Money;
        }

        if (_items.ContainsKey(type) == false)
        {
            _items.Add(type, 0);
        }

        // A negative amount lowers the count, and no lower bound is applied here.
        _items[type] += amount;
        OnTypeUpdated(type);
    }

    public void SetExact(ItemType type, int amount)
    {
        if (Item.GetBaseType(type) == BaseItemType.Garbage)
        {
            type = ItemType.Money;
        }

        if (_items.ContainsKey(type))
        {
            _items[type] = amount;
        }
        else
        {
            _items.Add(type, amount);
        }
        OnTypeUpdated(type);
    }

    public int Have(ItemType type)
    {
        return _items.ContainsKey(type) == false ? 0 : _items[type];
    }

    public bool Get(ItemType type, int amount = 1)
    {
        if (_items.ContainsKey(type) == false) { return false; }

        // If there are too few items, nothing is taken and false is returned. A type that was
        // never stored also returns false, even when amount is 0.
        if (_items[type] >= amount)
        {
            _items[type] -= amount;
            OnTypeUpdated(type);
            return true;
        }

        return false;
    }
    
    public void RemoveWeapon(ItemType type)
    {
        // The hand drops the weapon before the key is removed, and listeners then see a count of
        // 0.
        GameManager.Player.Hand.UnloadWeapon(type); // Handle if the weapon is held in hand
        _items.Remove(type);
        OnTypeUpdated(type);
    }

    public ItemType[] GetWeaponsInInventory()
    {
        // Sorted by numeric enum value so the order does not depend on dictionary order.
        return _items.Keys.Where(i => Item.GetBaseType(i) == BaseItemType.Weapon).OrderBy(i => (int)i).ToArray();
    }

    public Weapon InstantiateWeapon(ItemType weaponType, int withAmmos = -1)
    {
        if (Item.GetBaseType(weaponType) != BaseItemType.Weapon)
        {
            Debug.LogError(this.name + " caused: Set Weapon item type is not weapon: " + weaponType, this);
            return null;
        }

        // The weapon is registered in the inventory with count 1, overwriting any earlier count.
        SetExact(weaponType, 1); // must have weapon to instantiate it

        var weapon = Instantiate(GetWeaponPrefab(weaponType).gameObject).GetComponent<Weapon>();
        // With the default of -1 the prefab's ammo is kept. A value of 0 or more empties the clip
        // and then adds exactly that many.
        if (withAmmos >= 0)
        {
            weapon.UnloadClip(); // I know dirty, clip unloaded on player.SetWeapon .. when loaded from save; no weapon touch this save moment
            weapon.AddAmmos(withAmmos);
        }

        return weapon;
    }

    public Weapon GetWeaponPrefab(ItemType weapon)
    {
        // Any weapon type other than Shotgun or Rifle falls back to the Pistol prefab.
        GameObject prefab = GameManager.References.Pistol;

        if (weapon == ItemType.Shotgun)         { prefab = GameManager.References.Shotgun; }
        else if (weapon == ItemType.Rifle)      { prefab = GameManager.References.Rifle; }

        return prefab.GetComponent<Weapon>();
    }

    public ItemType GetAmmoTypeByWeaponType(ItemType weapon)
    {
        return GetWeaponPrefab(weapon).Stats.AmmoType;
    }

    public void AddPassanger(string passangerName)
    {
        // Adding an existing name is ignored and keeps its saved state.
        if (_passangers.ContainsKey(passangerName) == false)
        {
            _passangers.Add(passangerName, new PassangerSaveState() { Name = passangerName });
        }
    }

    public PassangerSaveState GetPassanger(string passangerName, bool andRemove = false)
    {
        if (_passangers.ContainsKey(passangerName))
        {
            var p = _passangers[passangerName];
            if (andRemove) { _passangers.Remove(passangerName); }
            return p;
        }

        return null;
    }

    public PassangerSaveState[] GetPassangers(bool andRemove)
    {
        // The array is built before clearing, so the caller still gets every state when andRemove
        // is true.
        var result = _passangers.Select(p => p.Value).ToArray();

        if (andRemove)
        {
            _passangers.Clear();
        }

        return result;
    }

    ItemType LoadWeapon()
    {
        ItemType result = ItemType.None;

        // If several weapons are stored, whichever comes last in dictionary enumeration wins.
        foreach (var item in _items)
        {
            if (Item.GetBaseType(item.Key) == BaseItemType.Weapon)
            {
                result = item.Key;
            }
        }

        return result;
    }

    public static ItemType[] GetItemTypes(BaseItemType baseType)
    {
        // Filters every ItemType member by its numeric category; for example, Weapon gives all
        // members valued 5000 or more.
        return ((ItemType[])Enum.GetValues(typeof(ItemType))).Where(i => Item.GetBaseType(i) == baseType).ToArray();
    }
    
    public static ItemEntry GetItemInfo(ItemType type)
    {
        return GameManager.Items.ItemsInfoBase.GetItemInfo(type);
    }

    public static int GetItemCost(ItemType type)
    {
        return GameManager.Items.ItemsInfoBase.GetItemInfo(type).Cost;
    }
    public static string GetItemName(ItemType type)
    {
        return GameManager.Items.ItemsInfoBase.GetItemInfo(type).Name;
    }

    // Utility Properties - Inspector Colors
    public static Color InspectorUsableColor    { get { return new Color(0.8f, 0.8f, 1); } }
    public static Color InspectorGarbageColor   { get { return new Color(0.6f, 0.8f, 0.6f); } }
    public static Color InspectorQuestItemColor { get { return new Color(0.9f, 0.9f, 0.4f); } }
    public static Color InspectorWeaponColor    { get { return new Color(1.0f, 0.6f, 0.6f); } }
    public static Color InspectorNoneColor      { get { return Color.grey; } }

    public static Color GetColor(BaseItemType type)
    {
        if (type == BaseItemType.None) { return InspectorNoneColor; }
        if (type == BaseItemType.Garbage) { return InspectorGarbageColor; }
        if (type == BaseItemType.QuestItem) { return InspectorQuestItemColor; }
        if (type == BaseItemType.Weapon) { return InspectorWeaponColor; }
        // Usable, and any value not listed above, gets the usable colour.
        return InspectorUsableColor;
    }

    private void OnDrawGizmosSelected()
    {
        // In the editor, marks each initial passenger found by object name with a yellow sphere of
        // radius 0.5.
        if (GameManager.GlobalSettings.InitPassangers == null) { return; }

        foreach (var name in GameManager.GlobalSettings.InitPassangers)
        {
            var found = GameObject.Find(name);
            if (found == null) { continue; }

            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(found.transform.position, 0.5f);
        }
    }
}
