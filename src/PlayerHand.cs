/*
 * Holds what the player carries, either a weapon or a plain item, and keeps the animator layers,
 * required ammo type and attack time in step through the CarriedItem setter. Picking up a plain
 * item hides the current weapon in HiddenWeapon, and dropping, throwing or removing the item
 * equips it again. In gameplay, each frame turns the mouse or stick position into a clamped aim
 * angle, and that angle sets the turn position on PlayerAnimatorHandler. Ammo left in a weapon
 * that is switched away is kept in UsedWeapons, so SwitchWeapons can re-create the weapon with
 * that count and UnloadWeapons can return it to the inventory.
 */
using System.Collections.Generic;
using SolteTo;
using UnityEngine;
using UnityQuery;

public class PlayerHand : MonoBehaviour {
    /// <summary>
    /// Total aim arc in degrees; half of it (40) is the furthest up or down the hand can aim.
    /// </summary>
    private const int HandAimAngle = 80;
    /// <summary>
    /// Width of the band at each edge of the arc where the body turns up or down.
    /// </summary>
    private const int TurnAimAngle = 25;

    private Item _carriedItem;
    private bool _suppressAnimations;
    private float _aimAngle;
    private bool _hidden;
    private bool _rotationEnabled = true;
    private int _withHandsAnimLayer = -1;
    private int _carryingItemAnimLayer = -1;

    /// <summary>
    /// Rounds left in each weapon type, recorded when that weapon is replaced.
    /// </summary>
    public Dictionary<ItemType, int> UsedWeapons = new Dictionary<ItemType, int>();

    public Item CarriedItem {
        get { return _carriedItem; }
        private set {
            _carriedItem = value;

            // RequiredAmmo and AttackTime change only for weapons, so RequiredAmmo keeps the last
            // weapon's type while a plain item is held.
            AsWeapon = _carriedItem as Weapon;
            if(AsWeapon != null) {
                RequiredAmmo = AsWeapon.Stats.AmmoType;
                GameManager.Player.AttackTime = AsWeapon.Stats.AttackTime;
                
            }

            AsThrowable = null;
            if(_carriedItem != null && AsWeapon == null) {
                AsThrowable = _carriedItem.GetComponent<DestroyableObstackle>();
                GameManager.Player.Animator.Play(GameManager.AnimHash.Idle);
            }
            
            // A new item always starts visible, and the hand's rotation is reset.
            ItemHidden = false;
            if(_carriedItem != null) {
                _carriedItem.SetVisibility(!ItemHidden);
                transform.rotation = Quaternion.identity;
            }

            // _suppressAnimations applies to one assignment only. SetItem sets it so that clearing
            // the weapon before the new item arrives leaves the layers alone. Otherwise WithHands
            // gets weight 1 without a weapon and WithItem gets 1 for a plain item: a crate gives 1
            // and 1, a pistol gives 0 and 0, empty hands give 1 and 0.
            if(_suppressAnimations) {
                _suppressAnimations = false;
            } else {
                if(_withHandsAnimLayer < 0)
                    _withHandsAnimLayer = GameManager.Player.Animator.GetLayerIndex("WithHands");
                if(_carryingItemAnimLayer < 0)
                    _carryingItemAnimLayer = GameManager.Player.Animator.GetLayerIndex("WithItem");
                GameManager.Player.Animator.SetLayerWeight(_withHandsAnimLayer, AsWeapon == null ? 1 : 0);
                GameManager.Player.Animator.SetLayerWeight(_carryingItemAnimLayer,
                                                           _carriedItem != null && AsWeapon == null ? 1 : 0);
            }

            if(_carriedItem != null)
                _carriedItem.ChangeState(ItemState.InHand);
        }
    }
    public ItemType ItemType { get { return CarriedItem == null ? ItemType.None : CarriedItem.ItemType; } }
    public ItemType RequiredAmmo { get; private set; }
    public Weapon AsWeapon { get; private set; }
    public DestroyableObstackle AsThrowable { get; private set; }

    public Weapon HiddenWeapon { get; private set; }

    public float AimAngle { get { return _aimAngle; } private set { _aimAngle = value; SetPlayerTurnFromAngle(); } }

    public bool ItemHidden { get { return _hidden; } set { 
        if(_hidden != value) { 
            _hidden = value; 
            if(CarriedItem != null)
                CarriedItem.SetVisibility(!_hidden); 
        }
    } }

    public bool RotationEnabled {
        get { return _rotationEnabled; }
        set { _rotationEnabled = value; if(!value) AimAngle = 0; }
    }

    private void Start() {
        // Runs the setter once with the current value so the layers and derived properties are set
        // up.
        CarriedItem = CarriedItem; //For init.
    }

    private void Update() {
        var playerCanMove = GameManager.Instance.CurrentState == GameState.Gameplay && RotationEnabled;
        if(playerCanMove)
            SetAimAngle();
    }

    private void SetAimAngle() {
        // Aiming updates only with a weapon in hand and input enabled; otherwise the previous
        // angle stays.
        if(AsWeapon == null || GameManager.Player.InputDisabled)
            return;
        Vector2 deltaPos;
        if(GameManager.Input.UseContriller)
            deltaPos = GameManager.Input.ControllerLookVector.normalized * 7;
        else
            deltaPos = CameraManager.Camera.ScreenToWorldPoint(Input.mousePosition) - GameManager.Player.transform.position;

        // A cursor or stick within one unit of the player leaves the angle unchanged.
        if(deltaPos.magnitude < 1)
            return;
        deltaPos = deltaPos.SetX(deltaPos.x.NotInRange(-2f, 2f));
        // The y value is mirrored when facing left, so the angle is measured relative to facing.
        var opposite = GameManager.Player.IsFacingRight ? deltaPos.y : deltaPos.y * -1;
        var desiredAngle = Mathf.Atan2(opposite, deltaPos.x) * Mathf.Rad2Deg;
        var clampAngel = HandAimAngle / 2;
        // Facing right, the angle is clamped to -40..40. Facing left, 180 is added and the angle
        // is clamped to 320..360 above 175, otherwise to 0..40. For example, facing left with
        // delta (-4, 4): atan2(-4, -4) = -135, plus 180 = 45, clamped to 40. With delta (-4, -4):
        // 135 + 180 = 315, clamped to 320.
        if(!GameManager.Player.IsFacingRight) {
            desiredAngle += 180;
            desiredAngle = (desiredAngle > 175)
                               ? Mathf.Clamp(desiredAngle, 360 - clampAngel, 360f)
                               : Mathf.Clamp(desiredAngle, 0f, clampAngel);
        } else
            desiredAngle = Mathf.Clamp(desiredAngle, -clampAngel, clampAngel);
        FakeCursor(desiredAngle);
        AimAngle = desiredAngle;
    }

    private void FakeCursor(float angle) {
        // Only without a mouse: places the interface's fake cursor 7 units from the hand along the
        // aim angle, mirrored in x when facing left.
        if(GameManager.Input.UseMouse)
            return;
        var x = GameManager.Player.IsFacingRight ? Mathf.Cos(angle/Mathf.Rad2Deg) : Mathf.Cos(angle/Mathf.Rad2Deg)*-1;
        var newPos = new Vector3(x, Mathf.Sin(angle/Mathf.Rad2Deg))*7;
        GameManager.Interface.FakeCursorAt = GameManager.Player.Hand.transform.position + newPos;
    }

    private void SetPlayerTurnFromAngle() {
        // verticalOffset is 40. Angles from 15 to 40 turn the body up (1). Angles in 320..345 or
        // -40..-15 turn it down (-1). Anything else is level (0). For example, 20 gives 1, 10
        // gives 0 and 320 gives -1.
        var verticalOffset = HandAimAngle/2;
        var turnPosition = 0;
        if(_aimAngle <= verticalOffset && _aimAngle >= verticalOffset - TurnAimAngle)
            turnPosition = 1;
        if((_aimAngle >= 360 - verticalOffset && _aimAngle < 360-verticalOffset+TurnAimAngle) ||
           (_aimAngle >= -verticalOffset && _aimAngle < -verticalOffset + TurnAimAngle))
            turnPosition = -1;
        GameManager.Player.AnimatorHandler.TurnPosition = turnPosition;
    }

    #region Items & Weapon logic

    public bool SetItem(Item item, bool showPopup = true) {
        // Refused on a side ladder, and for weapons, which go through SetWeapon. Quest items never
        // show a popup.
        if(GameManager.Player.LadderLogic.OnSideLadder)
            return false;
        if(item.BaseType == BaseItemType.Weapon) {
            Debug.LogError("Use SetWeapon instead", this);
            return false;
        }
        if(item.BaseType == BaseItemType.QuestItem)
            showPopup = false;
        // A held weapon is kept as HiddenWeapon rather than destroyed, so it can come back later.
        // An already carried plain item is dropped without restoring anything.
        if(AsWeapon != null) {
            HiddenWeapon = AsWeapon;
            HiddenWeapon.ChangeState(ItemState.Hidden);
            _suppressAnimations = true;
            CarriedItem = null;
        } else if(CarriedItem != null)
            DropItem(false);
        CarriedItem = item;
        if(showPopup)
            GameManager.Interface.PopupText.ShowPopup(item.AsLocalizedString());
        return true;
    }
    
    public bool SetWeapon(Weapon weapon, bool fillClip) {
        if(GameManager.Player.LadderLogic.OnSideLadder)
            return false;
        // A plain item in hand is dropped first. The current weapon's rounds are recorded in
        // UsedWeapons before it is destroyed, so switching back later restores that count.
        if(CarriedItem != null && AsWeapon == null)
            DropItem(true);
        if(AsWeapon != null) {
            if(UsedWeapons.ContainsKey(AsWeapon.ItemType))
                UsedWeapons[AsWeapon.ItemType] = AsWeapon.Ammos;
            else 
                UsedWeapons.Add(AsWeapon.ItemType, AsWeapon.Ammos);
            AsWeapon.DestroyItem();
        }
        CarriedItem = weapon;
        // With fillClip and a weapon that uses pistol ammo, the pistol and rifle are removed from
        // the inventory before the new weapon is added.
        if(fillClip && weapon.Stats.AmmoType == ItemType.PistolAmmo) {
            GameManager.Items.RemoveWeapon(ItemType.Pistol);
            GameManager.Items.RemoveWeapon(ItemType.Rifle);
            GameManager.Player.Animator.Play(GameManager.AnimHash.Idle);
        }
        GameManager.Items.AddItem(weapon.ItemType, 1);
        if(fillClip)
            weapon.FillClip();
        return true;
    }

    public void SwitchWeapons() {
        var weaponIndex = 0;
        var weapons = GameManager.Items.GetWeaponsInInventory();
        if(weapons.IsNullOrEmpty() && AsWeapon == null)
            return;
        // Cycles to the inventory weapon after the current one and wraps to the first. For
        // example, with Pistol and Rifle held in that order and Rifle in hand, the index becomes
        // 2, wraps to 0 and selects Pistol. With no weapon in hand the first one is chosen.
        if(AsWeapon != null) {
            weaponIndex = weapons.IndexOf(AsWeapon.ItemType);
            weaponIndex++;
            if(weaponIndex >= weapons.Length)
                weaponIndex = 0;
        }
        var wType = weapons[weaponIndex];
        // A single weapon already in hand means there is nothing to switch to.
        if(AsWeapon != null && wType == AsWeapon.ItemType)
            return;
        // -1 marks a weapon never used before, which gets a full clip. A recorded weapon is
        // re-created with its stored rounds, and SetWeapon is called without filling.
        var ammos = -1;
        if(UsedWeapons.ContainsKey(wType))
            ammos = UsedWeapons[wType];
        var newWeapon = GameManager.Items.InstantiateWeapon(wType, ammos);
        if(ammos < 0)
            newWeapon.FillClip();
        GameManager.Audio.Play(newWeapon.EquipSound, 0.5f);
        GameManager.Player.Animator.Play(GameManager.AnimHash.Idle);
        SetWeapon(newWeapon, false);
    }

    public void UnloadWeapons() {
        // Returns the held weapon's clip and every recorded weapon's rounds to the inventory as
        // their ammo types. The held weapon's record is skipped because its live clip was already
        // counted.
        if(AsWeapon != null)
            GameManager.Items.AddItem(AsWeapon.Stats.AmmoType, AsWeapon.UnloadClip());
        foreach(var kvp in UsedWeapons) {
            if(AsWeapon != null && kvp.Key == AsWeapon.ItemType)
                continue;
            var ammoType = GameManager.Items.GetAmmoTypeByWeaponType(kvp.Key);
            GameManager.Items.AddItem(ammoType, kvp.Value);
        }
        UsedWeapons.Clear();
    }

    public void UnloadWeapon(ItemType weapon) {
        // Returns both the recorded rounds and, if that weapon is in hand, its current clip.
        if(UsedWeapons.ContainsKey(weapon)) {
            var ammoType = GameManager.Items.GetAmmoTypeByWeaponType(weapon);
            GameManager.Items.AddItem(ammoType, UsedWeapons[weapon]);
            UsedWeapons.Remove(weapon);
        }
        if(AsWeapon != null && AsWeapon.ItemType == weapon)
            GameManager.Items.AddItem(AsWeapon.Stats.AmmoType, AsWeapon.UnloadClip());
    }

    public void DropItem(bool restoreWeapon = true) {
        // Does nothing with empty hands. In hostile scenes the drop is refused unless a weapon is
        // hidden, so the player is never left empty-handed there.
        if(CarriedItem == null) return;
        if(HiddenWeapon == null && GameManager.CurrentScene.Type == SceneType.Hostile)
            return;

        if(AsThrowable != null)
            AsThrowable.ResetPosition();

        CarriedItem.ChangeState(ItemState.OnGround);
        var rigidbody = CarriedItem.GetComponent<Rigidbody2D>();
        if(rigidbody != null) {
            // The dropped item gets an impulse of 4 units toward the way the player faces and 1
            // upward.
            var force = GameManager.Player.IsFacingRight ? 4 : -4;
            rigidbody.AddForce(new Vector2(force, 1), ForceMode2D.Impulse);
        }
        CarriedItem = null;
        if(restoreWeapon)
            RestoreWeapon();
    }

    public void ThrowItem() {
        if(AsThrowable != null) {
            // Saved first because clearing CarriedItem in DropItem also clears AsThrowable.
            var destroyableObstackle = AsThrowable;
            DropItem();
            // A refused drop (a hostile scene with no hidden weapon) keeps the item in hand.
            if(AsThrowable == null)
                destroyableObstackle.Throw();
        }
    }

    public void RemoveItem() {
        // Unlike DropItem, this destroys the item with no scene check, then brings back any hidden
        // weapon.
        var removedItem = CarriedItem;
        CarriedItem = null;
        removedItem.DestroyItem();
        RestoreWeapon();
    }

    private void RestoreWeapon() {
        // If SetWeapon refuses, for example on a side ladder, HiddenWeapon is kept so a later
        // restore can try again.
        if(HiddenWeapon != null && SetWeapon(HiddenWeapon, false))
            HiddenWeapon = null;
    }

    #endregion
}
