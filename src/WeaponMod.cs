/*
 * Attaches an upgrade to its parent Weapon once the inventory confirms the matching item. One
 * frame after enabling, it destroys itself if the item is missing. Otherwise it multiplies the
 * weapon's shared Stats by its factors and may start a laser-sight coroutine. Disabling divides
 * those factors back out. Weapon.Shoot calls OnAttack on each active mod so the mod can play its
 * own attack animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DeadcowBox;
using UnityEngine;

public class WeaponMod : MonoBehaviour
{
    /// <summary>
    /// The inventory item that must be owned for this mod to stay alive.
    /// </summary>
    [SerializeField]
    private ItemType _modificationItem;
    [SerializeField]
    private bool _laserSight;

    [SerializeField]
    [ConditionalField("_laserSight")]
    private Color _laserSightColor = Color.red;

    [ConditionalField("_laserSight")]
    [SerializeField]
    private float _laserSightMinOpacity = .3f;

    [ConditionalField("_laserSight")]
    [SerializeField]
    private float _laserSightMaxOpacity = .4f;

    [ConditionalField("_laserSight")]
    [SerializeField]
    private float _laserThickness = .01f;

    /// <summary>
    /// The accuracy toggle only shows the factor in the inspector. What decides whether
    /// SpreadingOffset changes is whether _spreadingFactor differs from 1.
    /// </summary>
    [Space]
    [SerializeField]
    private bool _toggleAccuracy;

    [ConditionalField("_toggleAccuracy")]
    [SerializeField]
    private float _spreadingFactor = 1f;

    [Space]
    [SerializeField]
    private bool _toggleReloadSpeed;

    [ConditionalField("_toggleReloadSpeed")]
    [SerializeField]
    private float _reloadSpeedFactor = 1f;

    [Space]
    [SerializeField]
    private bool _togglePiercing;

    /// <summary>
    /// The pierce factor multiplies PierceChance whenever it differs from 1. _piencedDamageRate
    /// replaces the pierced damage rate only when the toggle is on.
    /// </summary>
    [ConditionalField("_togglePiercing")]
    [SerializeField]
    private float _pienceFactor = 1f;

    [ConditionalField("_togglePiercing")]
    [SerializeField]
    private float _piencedDamageRate = 0.5f;

    private Weapon _weapon;

    public bool ModificationActive { get; private set; }
    private Animator _animator;
    private GameObject _laserLine;
    private float _defaultSpreadingOffset;
    private float _defaultReloadSpeed;
    private float _defaultPierceChance;
    private float _defaultPiercedDamageRate;

    private void Awake()
    {
        _weapon = GetComponentInParent<Weapon>();
        // Keeps the base stats; DeactivateMod divides its own factors back out and restores the
        // base damage rate only for a piercing mod. Stats is modified in place and the mods'
        // changes multiply each other, so any other object sharing the same Stats sees them too.
        _defaultSpreadingOffset = _weapon.Stats.SpreadingOffset;
        _defaultReloadSpeed = _weapon.Stats.ReloadAnimationSpeed;
        _defaultPierceChance = _weapon.Stats.PierceChance;
        _defaultPiercedDamageRate = _weapon.Stats.PiercedDamageRate;
    }

    /// <summary>
    /// Activation waits one frame, which gives other objects a frame to set up before the inventory
    /// is checked.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(DelayedActivation());
    }

    /// <summary>
    /// Stats changes are undone only if they were applied, so a mod that never activated divides
    /// nothing out.
    /// </summary>
    private void OnDisable()
    {
        if (ModificationActive)
        {
            DeactivateMod();
        }
    }

    IEnumerator DelayedActivation()
    {
        yield return null;
        ModificationActive = GameManager.Items.Have(_modificationItem) > 0;
        if (!ModificationActive)
        {
            // Without the item, the whole mod object is removed rather than just left inactive.
            Destroy(gameObject);
        }
        else
        {
            ActivateMod();
        }
    }

    /// <summary>
    /// Each multiplication is skipped when its factor is about 1. Several mods on one weapon
    /// multiply together, for example spread factors 0.5 and 0.5 give a quarter of the spread.
    /// </summary>
    void ActivateMod()
    {
        _animator = GetComponent<Animator>();
        if (_laserSight)
        {
            StartCoroutine(EnableLaserSight());
        }
        if (!Mathf.Approximately(_spreadingFactor, 1f))
        {
            _weapon.Stats.SpreadingOffset *= _spreadingFactor;
        }

        if (!Mathf.Approximately(_reloadSpeedFactor, 1f))
        {
            _weapon.Stats.ReloadAnimationSpeed *= _reloadSpeedFactor;
        }

        if (!Mathf.Approximately(_pienceFactor, 1f))
        {
            _weapon.Stats.PierceChance *= _pienceFactor;
        }
        if(_togglePiercing)
        {
            _weapon.Stats.PiercedDamageRate = _piencedDamageRate;
        }
    }

    void DeactivateMod()
    {
        if (_laserLine != null)
        {
            Destroy(_laserLine);
        }
        // Division here is unconditional. For a factor of 1 it changes nothing, so it matches the
        // skipped multiplication in ActivateMod.
        _weapon.Stats.SpreadingOffset /= _spreadingFactor;
        _weapon.Stats.ReloadAnimationSpeed /= _reloadSpeedFactor;
        _weapon.Stats.PierceChance /= _pienceFactor;
        if(_togglePiercing)
        {
            _weapon.Stats.PiercedDamageRate = _defaultPiercedDamageRate;
        }
    }

    IEnumerator EnableLaserSight()
    {
        SpriteRenderer laser = GameManager.Interface.GetLine();
        _laserLine = laser.gameObject;
        laser.color = _laserSightColor.WithAlphaSetTo(_laserSightMaxOpacity);
        // The fade target and duration are picked once and the tween loops forever, so the laser
        // flickers at a steady pace.
        laser.DOFade(UnityEngine.Random.Range(_laserSightMinOpacity, _laserSightMaxOpacity),
            UnityEngine.Random.Range(0.3f, 0.5f)).SetLoops(-1);
        
        while(gameObject != null)
        {
            // The line shows only while this weapon is in hand, not hidden, and the player is
            // active. Otherwise the coroutine just waits for the next frame.
            laser.enabled = GameManager.Player.Hand.AsWeapon == _weapon && !GameManager.Player.Hand.ItemHidden &&
                SetPlayerActive.PlayerIsActive;
            if (!laser.enabled)
            {
                yield return null;
                continue;
            }

            // Make clamped direction relative to barrel point only
            float clampedX = GameManager.Player.IsFacingRight
                ? Mathf.Cos(_weapon.PixelatedRotationAngle / 180f * Mathf.PI)
                : Mathf.Cos(_weapon.PixelatedRotationAngle / 180f * Mathf.PI) * -1;
            // The line start follows the weapon's snapped pixel angle, so it stays attached to the
            // drawn barrel.
            Vector3 clampedDir = new Vector3(clampedX, Mathf.Sin(_weapon.PixelatedRotationAngle / 180f * Mathf.PI));

            float angle = GameManager.Player.Hand.AimAngle;
            float x = GameManager.Player.IsFacingRight
                ? Mathf.Cos(angle / 180 * Mathf.PI)
                : Mathf.Cos(angle / 180 * Mathf.PI) * -1;

            // The hit end follows the true aim angle, which can differ from the snapped start
            // direction by up to 6 degrees.
            Vector3 dir = new Vector3(x, Mathf.Sin(angle / 180 * Mathf.PI));

            // The ray starts at this mod's position, raised by the barrel's local height plus
            // 0.0625.
            Vector3 basePosition = transform.position.OffsetY(_weapon.BarrelPoint.localPosition.y + 0.0625f);
            float barrelDist = Vector3.Distance(_weapon.BarrelPoint.position, basePosition);

            var raycast = Physics2D.Raycast(basePosition, dir,
                 _weapon.Stats.AttackRange, GameManager.References
                .LayerShootingMask);

            // The line ends at the first shootable hit, or at full attack range when nothing is
            // hit.
            var to = raycast.transform != null
                ? raycast.point
                : (basePosition + dir * _weapon.Stats.AttackRange).ToVector2();



            GameManager.Interface.UpdateLine(laser.transform,
            (basePosition + clampedDir * barrelDist)
            .ToVector2(), to, _laserThickness);

            Debug.DrawRay(_weapon.BarrelPoint.position, clampedDir);
            yield return null;
        }
    }

    /// <summary>
    /// Mods without an Animator ignore attack events.
    /// </summary>
    public void OnAttack()
    {
        if(_animator == null)
        {
            return;
        }
        _animator.Play(GameManager.AnimHash.Attack, 0, 0f);
    }
}
