/*
 * The HUD updates food, medkits, ammo reserve and key count from inventory change events, while
 * the health bar and clip icons are polled each frame. Event subscriptions live between OnEnable
 * and OnDisable, and a scene preload resets the counters and the blink. The HUD is visible only in
 * hostile scenes with the interface enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Statusbar : MonoBehaviour
{
    /// <summary>
    /// Health at or below this level makes the health bar blink.
    /// </summary>
    private const int LowHealthLevel = 30;

    [SerializeField]
    [FormerlySerializedAs("MedKits")]
    private Text _medKits;

    [FormerlySerializedAs("HealthBar")]
    [SerializeField]
    private Image _healthBar;

    [FormerlySerializedAs("Ammo")]
    [SerializeField]
    private Text _ammo;

    [FormerlySerializedAs("Food")]
    [SerializeField]
    private Text _food;

    [FormerlySerializedAs("Keys")]
    [SerializeField]
    private Text _keys;

    [Space]
    [SerializeField]
    private Image _pistolAmmosBg;

    [SerializeField]
    private Sprite _pistolIncreasedClip;

    [SerializeField]
    private Image _shotgunAmmosBg;

    [SerializeField]
    private Sprite _shotgunIncreasedClip;

    [SerializeField]
    private Image _rifleAmmosBg;

    [FormerlySerializedAs("PistolAmmos")]
    [SerializeField]
    private Image[] _pistolAmmos;

    [FormerlySerializedAs("ShotgunAmmos")]
    [SerializeField]
    private Image[] _shotgunAmmos;

    [SerializeField]
    [FormerlySerializedAs("RifleAmmos")]
    private Image[] _rifleAmmos;

    private CanvasGroup _canvas;

    /// <summary>
    /// Distinct key types seen; entries are not removed when a count drops, only cleared on scene
    /// preload.
    /// </summary>
    private readonly List<ItemType> _keysInInventory = new List<ItemType>();

    private Coroutine _healthbarBlink;

    /// <summary>
    /// Starting at 100 means full health on the first frame causes no redraw.
    /// </summary>
    private float _latestHealth = 100;

    /// <summary>
    /// -1 never matches a real clip count, so the icons are always drawn on the first comparison.
    /// </summary>
    private int _lastAmmo = -1;

    private Weapon _latestWeapon;

    private Image[] _ammoImages;

    private void Awake()
    {
        _canvas = GetComponent<CanvasGroup>();
        // All ammo boxes and icons start hidden until a weapon is seen.
        HideAmmosBoxes();
    }

    private void Start()
    {
        ToggleInterface();
    }

    private void OnEnable()
    {
        GameManager.Items.OnInventoryItemChanged += InventoryItemChanged;
        GameManager.SceneManager.OnScenePreload += ResetInterfaceValues;
    }

    private void OnDisable()
    {
        GameManager.Items.OnInventoryItemChanged -= InventoryItemChanged;
        GameManager.SceneManager.OnScenePreload -= ResetInterfaceValues;
    }

    private void OnLevelWasLoaded(int level)
    {
        ToggleInterface();
    }

    private void InventoryItemChanged(ItemType type, int amount)
    {
        if (type == ItemType.Food)
        {
            _food.text = amount.ToString();
        }

        if (type == ItemType.MedKit)
        {
            _medKits.text = amount.ToString();
        }

        // The ammo text follows whichever ammo type the current hand requires.
        if (type == GameManager.Player.Hand.RequiredAmmo)
        {
            _ammo.text = amount.ToString();
        }

        // A key is counted when its amount is positive, its base type is QuestItem, its name
        // contains "Key", and it is not listed yet.
        if (amount > 0 && Item.GetBaseType(type) == BaseItemType.QuestItem && type.ToString().Contains("Key") && !_keysInInventory.Contains(type))
        {
            _keysInInventory.Add(type);
        }

        _keys.text = _keysInInventory.Count.ToString();

        // The clip mods only switch the background toward the increased-clip sprite here.
        if (type == ItemType.ModPistolClip && amount > 0)
        {
            _pistolAmmosBg.sprite = _pistolIncreasedClip;
        }

        if (type == ItemType.ModShotgunClip && amount > 0)
        {
            _shotgunAmmosBg.sprite = _shotgunIncreasedClip;
        }
    }

    private void ResetInterfaceValues()
    {
        _food.text = "0";
        _medKits.text = "0";
        _ammo.text = "0";
        _keys.text = "0";
        _keysInInventory.Clear();

        ResetHealthbarBlink();
    }

    private void ToggleInterface()
    {
        _pistolAmmosBg.gameObject.SetActive(false);

        // Only alpha changes, so the object stays active and keeps updating while invisible.
        bool visible = GameManager.CurrentScene.Type == SceneType.Hostile && !Singleton<GameManager>.Instance.Settings.DisableInterface;
        _canvas.alpha = visible ? 1 : 0;
    }

    private void Update()
    {
        UpdateHealthbar();
        UpdateAmmos();
    }

    private void UpdateHealthbar()
    {
        if (Mathf.Approximately(_latestHealth, GameManager.Player.Health)) // попробуем избежать лишних трат
        {
            return;
        }

        _healthBar.fillAmount = GameManager.Player.Health / 100;
        _latestHealth = GameManager.Player.Health;

        // Blinking starts once when health drops to the threshold or below and stops above it; 35
        // to 28 starts it, and 28 to 31 stops it.
        if (_latestHealth <= LowHealthLevel && _healthbarBlink == null)
        {
            _healthbarBlink = StartCoroutine(HealthbarBlink());
        }

        if (_latestHealth > LowHealthLevel && _healthbarBlink != null)
        {
            ResetHealthbarBlink();
        }
    }

    /// <summary>
    /// Each cycle waits 0.6 s, fades to 0.4 over 0.6 s and back over 0.6 s: 1.8 s per cycle.
    /// </summary>
    private IEnumerator HealthbarBlink()
    {
        while (gameObject != null)
        {
            yield return new WaitForSeconds(0.6f);
            yield return _healthBar.DOFade(0.4f, 0.6f).WaitForCompletion();
            yield return _healthBar.DOFade(1, 0.6f).WaitForCompletion();
        }
    }

    private void ResetHealthbarBlink()
    {
        if (_healthbarBlink == null)
        {
            return;
        }

        StopCoroutine(_healthbarBlink);
        _healthbarBlink = null;

        // Kills the fade tweens and restores full alpha, so the bar is never left half faded.
        _healthBar.DOKill();
        _healthBar.SetAlpha(1);
    }

    private void UpdateAmmos()
    {
        if (GameManager.Player.Hand.AsWeapon == null)
        {
            return;
        }

        int ammosLeft = GameManager.Player.Hand.AsWeapon.Ammos;

        // A weapon change swaps the icon set before drawing, and resets _lastAmmo so the redraw
        // below happens in the same frame.
        if (_latestWeapon != GameManager.Player.Hand.AsWeapon)
        {
            _latestWeapon = GameManager.Player.Hand.AsWeapon;
            SwitchWeapons();
        }

        if (ammosLeft != _lastAmmo)
        {
            // All icons are turned off, then the first ammosLeft are turned on; ammosLeft must not
            // exceed the icon array length.
            Array.ForEach(_ammoImages, a => a.enabled = false);

            for (int i = 0; i < ammosLeft; i++)
            {
                _ammoImages[i].enabled = true;
            }

            _lastAmmo = ammosLeft;
        }
    }

    private void SwitchWeapons()
    {
        _lastAmmo = -1;
        _shotgunAmmosBg.gameObject.SetActive(false);
        _pistolAmmosBg.gameObject.SetActive(false);
        _rifleAmmosBg.gameObject.SetActive(false);

        if (_ammoImages != null)
        {
            Array.ForEach(_ammoImages, a => a.enabled = false);
        }

        switch (GameManager.Player.Hand.AsWeapon.ItemType)
        {
            case ItemType.Shotgun:
                _ammo.text = GameManager.Items.Have(ItemType.ShotgunAmmo).ToString();
                _ammoImages = _shotgunAmmos;
                _shotgunAmmosBg.gameObject.SetActive(true);
                break;

            case ItemType.Rifle:
                _ammo.text = GameManager.Items.Have(ItemType.PistolAmmo).ToString();
                _ammoImages = _rifleAmmos;
                _rifleAmmosBg.gameObject.SetActive(true);
                break;

            // Any weapon other than the shotgun and rifle uses the pistol box and icons.
            default:
                _ammo.text = GameManager.Items.Have(ItemType.PistolAmmo).ToString();
                _ammoImages = _pistolAmmos;
                _pistolAmmosBg.gameObject.SetActive(true);
                break;
        }
    }

    private void HideAmmosBoxes()
    {
        _shotgunAmmosBg.gameObject.SetActive(false);
        _pistolAmmosBg.gameObject.SetActive(false);
        _rifleAmmosBg.gameObject.SetActive(false);

        for (int i = 0; i < _shotgunAmmos.Length; i++)
        {
            _shotgunAmmos[i].enabled = false;
        }

        for (int i = 0; i < _pistolAmmos.Length; i++)
        {
            _pistolAmmos[i].enabled = false;
        }

        for (int i = 0; i < _rifleAmmos.Length; i++)
        {
            _rifleAmmos[i].enabled = false;
        }
    }
}
