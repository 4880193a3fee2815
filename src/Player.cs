/*
 * Runs the player character during gameplay. Each frame it clears the speed, reads input to
 * interact, switch weapons, shoot, melee, reload, drop or throw items and heal, then builds
 * CurrentSpeed from the move keys held and flips facing toward the mouse or stick. Carried items
 * and weapons go through PlayerHand, interactions through PlayerTouchZone and ladder state through
 * PlayerOnLadder, while PlayerAnimatorHandler reads the speed and facing this class leaves behind.
 * Kill-streak fields written from outside are checked every frame for multi-kill achievements. On
 * death the scene reloads after one second, except in the first scene, where enemies are woken and
 * the first scene loads instead.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[RequireComponent(typeof (PlayerAnimatorHandler))]
public class Player : Creature {
    public const string Tag = "Player";
    /// <summary>
    /// Seconds allowed after the first kill of a streak is noticed; once they pass, the streak is
    /// reset.
    /// </summary>
    private const float MultiKillThreshold = 0.5f;

    public PlayerTouchZone TouchZone { get; private set; }

    public PlayerHand Hand {
        get {
            // Looked up once on first access and cached, so the hand is found even when this
            // getter runs before Start.
            return _playerHand ?? (_playerHand = GetComponentInChildren<PlayerHand>());
        }
    }

    public PlayerAnimatorHandler AnimatorHandler { get; private set; }

    public ProgressLine SuperhitProgressBar { get; private set; }

    public ProgressLine StaminaProgressBar { get; private set; }

    public bool InputDisabled {
        get { return _inputDisabled; }
        // Any assignment marks this frame, and PerformInput only clears the mark when it runs past
        // its early returns. So in the first frame after input is re-enabled the hand ignores
        // attack, drop and switch presses, while movement still works. Disabling also turns off
        // hand rotation, which zeroes the aim angle.
        set {
            Hand.RotationEnabled = !value;
            _inputDisabled = value;
            _inputWasDisabledThisFrame = true;
        }
    }

    public bool TurnDisabled { private get; set; }

    public bool IsHealing {
        private get { return _isHealing; }
        // Set from outside; the getter is private. Switching to false stops the heal sound that
        // Heal started.
        set {
            if(_isHealing == value)
                return;
            _isHealing = value;
            if(!value)
                KillHealSound();
        }
    }

    public PlayerOnLadder LadderLogic { get; private set; }

    [SerializeField] private float _runBackSpeed;
    [SerializeField] private float _emptyHandsRunSpeedup = 2;
    [SerializeField] private float _staminaRestoreTime = 5;
    [SerializeField] private Sound _healSound;
    [SerializeField] private Sound _deathSound;

    private PlayerHand _playerHand;

    [HideInInspector] public float SpeedFactor = 1;
    public bool SpeedFactorAffectAnimation { get; set; }

    public bool DisableShooting { get; set; }

    /// <summary>
    /// PerformInput counts this down and returns while it is 0 or more, so input is ignored for
    /// four frames (3, 2, 1, 0) before it first takes effect.
    /// </summary>
    private int _skipInputFrames = 3;
    private bool _inputDisabled;
    private bool _inputWasDisabledThisFrame;
    private bool _isHealing;
    private AudioSource _healAudioSource;
    /// <summary>
    /// For automatic weapons, holding attack only fires once a fresh attack press has been seen. It
    /// is cleared whenever there is no weapon or shooting is disabled.
    /// </summary>
    private bool _firstShootPerformed;

    private void Awake() {
        TouchZone = GetComponentInChildren<PlayerTouchZone>();
        AnimatorHandler = GetComponent<PlayerAnimatorHandler>();
        LadderLogic = GetComponent<PlayerOnLadder>();
        CreateProgressBars();
        OnAwake();
    }

    private void Update() {
        if(GameManager.Instance.CurrentState != GameState.Gameplay) return;
        OnUpdate();
        // Speed is rebuilt each frame from the keys held unless NotDropSpeed keeps the previous
        // value.
        if(!NotDropSpeed)
            CurrentSpeed = 0;
        PerformInput();
        // Facing follows the cursor only when input and turning are allowed and facing is not
        // being set from speed.
        if(!InputDisabled && !TurnDisabled && !FacingBasedOnSpeed)
            CalculateFacing();
        CheckForMultiKill();
    }

    private void FixedUpdate() {
        OnFixedUpdate();
    }

    public override void Dead() {
        // Guards against a second death; everything below runs once.
        if(IsDead)
            return;
        SolteTo.MyLogger.LogIt("Player is dead");
        if(Hand.CarriedItem != null)
            Destroy(Hand.CarriedItem.gameObject);

        LadderLogic.LadderInSight = null;

        SwitchColliders(true);
        UseOverridedVerticalSpeed = false;

        Animator.ResetTrigger(GameManager.AnimHash.MustTurnTrigger);

        // The first scene counts as the tutorial: the player wakes up there instead of the level
        // restarting with the death sound.
        var isTutorial = SceneControlManager.CurrentSceneIndex == GameManager.FirstSceneIndex;
        if(isTutorial)
            StartCoroutine(SolteTo.MyCoroutine.DelayedAction(1f, WakeUp));
        else {
            GameManager.Audio.Play(_deathSound, 1);
            StartCoroutine(
                SolteTo.MyCoroutine.DelayedAction(1f,
                                                     () =>
                                                     GameManager.SceneManager.LoadScene(SceneToLoad.Same, true)));
        }

        base.Dead();
    }

    private void WakeUp() {
        // Turns player detection back on for every enemy under the scene's enemy holder, skipping
        // null entries, before reloading the first scene.
        System.Array.ForEach(GameManager.CurrentScene.EnemiesHolder.GetComponentsInChildren<Enemy>(), e => {
            if(e == null)
                return;
            e.DisablePlayerDetection(false);
        });
        GameManager.SceneManager.LoadScene(SceneToLoad.First);
    }

    private void Heal() {
        // Starts healing only if not already healing, health is below 100 and at least one medkit
        // is in the inventory. The medkit is not taken here; HealAnimationEvent takes it, and
        // IsHealing is not set here.
        if(IsHealing)
            return;
        if(Health >= 100 || GameManager.Items.Have(ItemType.MedKit) == 0)
            return;
        Animator.Play(GameManager.AnimHash.PlayerHeal);
        // The source is kept so KillHealSound can stop it once IsHealing is set to false.
        _healAudioSource = GameManager.Audio.Play(_healSound, 1);
    }

    private void KillHealSound() {
        if(_healAudioSource != null) {
            _healAudioSource.Stop();
            _healAudioSource = null;
        }
    }

    private void HealAnimationEvent() {
        // Health becomes 100 and the scene's used-medkit count rises only when the inventory's Get
        // call for a medkit returns true.
        if(GameManager.Items.Get(ItemType.MedKit)) {
            Health = 100;
            GameManager.CurrentScene.MedkitsUsed++;
        }
    }

    private float SpeedOffset {
        // Added to the run speed for each held move key. On road scenes it is
        // _emptyHandsRunSpeedup (2 by default) with empty hands and -1 while carrying anything.
        // Elsewhere the first match wins: reloading -1, melee -1, carrying a non-weapon -1.5,
        // healing -1, otherwise 0. For example, with RunSpeed 5 and a crate in hand, moving
        // forward gives 5 - 1.5 = 3.5 before SpeedFactor.
        get {
            if(GameManager.CurrentScene.IsRoad)
                return Hand.CarriedItem == null ? _emptyHandsRunSpeedup : -1;
            var offset = 0f;
            if(Hand.AsWeapon != null && Hand.AsWeapon.IsReloading)
                return offset - 1;
            if(Hand.AsWeapon != null && Hand.AsWeapon.IsInMelee)
                return offset - 1;
            if(Hand.CarriedItem != null && Hand.AsWeapon == null)
                return offset - 1.5f;
            if(IsHealing)
                return offset - 1;
            return offset;
        }
    }

    private void PerformInput() {
        if(InputDisabled)
            return;
        if(_skipInputFrames >= 0) {
            _skipInputFrames--;
            return;
        }

        // Only hostile scenes allow weapon switching and firing.
        var fightingState = GameManager.CurrentScene.Type == SceneType.Hostile;
        // The hand acts only off side ladders, not in the frame after InputDisabled was assigned,
        // and never on road scenes.
        var allowHandsMove = !LadderLogic.OnSideLadder && !_inputWasDisabledThisFrame &&
                             GameManager.CurrentScene.Type != SceneType.Road;
        // An available interaction takes priority, so the same press does not also drop or fire.
        if(GameManager.Input.Interact && TouchZone.ReadyToInteract)
            TouchZone.SelectedInteractive.Interact();
        else if(allowHandsMove) {
            // Key 1 switches only when RequiredAmmo is not pistol ammo, and key 2 only when it is.
            // Pressing the key for the kind already held therefore does nothing.
            var switchOnKey1 = Hand.RequiredAmmo != ItemType.PistolAmmo && GameManager.Input.IsNum(1);
            var switchOnKey2 = Hand.RequiredAmmo == ItemType.PistolAmmo && GameManager.Input.IsNum(2);
            if(fightingState) {
                if(GameManager.Input.Player.SwitchWeapon || switchOnKey1 || switchOnKey2)
                    Hand.SwitchWeapons();
            }
            if(Hand.AsWeapon == null || DisableShooting) {
                _firstShootPerformed = false;
            }
            if(fightingState && Hand.AsWeapon != null && !Hand.AsWeapon.IsInMelee) {
                var gunsAreAutomatic = Hand.AsWeapon.Stats.Automatic;
                if(!DisableShooting) {
                    if(GameManager.Input.Player.Attack) {
                        _firstShootPerformed = true;
                    }
                    // An automatic weapon fires every frame attack is held after a press. Other
                    // weapons fire only on the press frame. Shoot is told whether this frame is a
                    // press.
                    var shoot = gunsAreAutomatic
                        ? GameManager.Input.Player.AttackHold && _firstShootPerformed
                        : GameManager.Input.Player.Attack;
                    if(shoot)
                        Hand.AsWeapon.Shoot(GameManager.Input.Player.Attack);
                }
                if(GameManager.Input.Player.Melee)
                    Hand.AsWeapon.MeleeAttack();
                if(GameManager.Input.Player.Reload)
                    Hand.AsWeapon.Reload();
            } else if(Hand.CarriedItem != null) {
                var releaseItem = GameManager.Input.Player.Attack || GameManager.Input.Player.Drop ||
                                   GameManager.Input.Interact;
                if(GameManager.Input.Player.Melee)
                    Hand.DropItem(true);
                else if(releaseItem) {
                    if(Hand.AsThrowable != null)
                        Hand.ThrowItem();
                    else
                        Hand.DropItem();
                }
            }
            if(GameManager.Input.Player.UseMedkit)
                Heal();
        }
        // Horizontal movement is ignored while on a ladder.
        if(!LadderLogic.OnLadder) {
            if(GameManager.Input.Player.MoveRight())
                CurrentSpeed += IsFacingRight ? RunSpeed + SpeedOffset : _runBackSpeed + SpeedOffset;
            if(GameManager.Input.Player.MoveLeft()) 
                CurrentSpeed -= !IsFacingRight ? RunSpeed + SpeedOffset : _runBackSpeed + SpeedOffset;
            CurrentSpeed *= SpeedFactor;
        }
        _inputWasDisabledThisFrame = false;
    }

    private void CalculateFacing() {
        bool changeIt;
        // With a controller, facing flips whenever the stick's x sign disagrees with facing; an x
        // of exactly 0 counts as left. With a mouse, there is a half-unit dead zone on each side
        // of the player, and facing flips only when the cursor passes it on the side the player is
        // not facing.
        if(GameManager.Input.UseContriller) {
            var lookRight = GameManager.Input.ControllerLookVector.x > 0;
            changeIt = (IsFacingRight && !lookRight) || (!IsFacingRight && lookRight);
        } else {
            var mousePos = CameraManager.Camera.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
            var mouseOnRight = mousePos.x > transform.position.x + 0.5f && !IsFacingRight;
            var mouseOnLeft = mousePos.x < transform.position.x - 0.5f && IsFacingRight;
            changeIt = (mouseOnLeft && !mouseOnRight) || (!mouseOnLeft && mouseOnRight);
        }
        if(changeIt)
            FlipDirection();     
    }

    /// <summary>
    /// Must run as a coroutine. Input stays off from the start of the fade until one second after
    /// the move. The camera is detached before the jump and reattached afterwards, and the second
    /// fade is not awaited.
    /// </summary>
    public IEnumerator TeleportPlayerTo(Vector3 position) {
        InputDisabled = true;
        yield return StartCoroutine(GameManager.Interface.Fader.ScreenFade(1, 0));
        GameManager.Camera.SetFollowBy(null);
        transform.position = position;
        GameManager.Camera.SetFollowBy(transform, true);
        StartCoroutine(GameManager.Interface.Fader.ScreenFade(0, 0));
        yield return new WaitForSeconds(1f);
        InputDisabled = false;
    }

    private void BulletInserted() {
        if(Hand.AsWeapon != null)
            Hand.AsWeapon.ApplyAmmoInsert();
    }

    private void FillClip() {
        if(Hand.AsWeapon != null)
            Hand.AsWeapon.FillClip();
    }

    #region UI Init

    private void CreateProgressBars() {
        // Two copies of the interface's progress line are parented to the player. The superhit bar
        // sits one unit above and uses _staminaRestoreTime as its clear time. The stamina bar sits
        // one unit below with its Y scale flipped.
        SuperhitProgressBar =
            Instantiate(GameManager.Interface.References.ProgressLine).GetComponent<ProgressLine>();
        SuperhitProgressBar.transform.SetParent(transform);
        SuperhitProgressBar.transform.localPosition = Vector3.zero.OffsetY(1);
        SuperhitProgressBar.HideOnFinished = false;
        SuperhitProgressBar.DelayOnAddPercent = 0.2f;
        SuperhitProgressBar.MinShowPercent = 20;
        SuperhitProgressBar.FadeTime = 0.6f;
        SuperhitProgressBar.ClearTime = _staminaRestoreTime;
        SuperhitProgressBar.name = "Superhit Progress Bar";

        StaminaProgressBar = Instantiate(GameManager.Interface.References.ProgressLine).GetComponent<ProgressLine>();
        StaminaProgressBar.transform.SetParent(transform);
        StaminaProgressBar.HideOnFinished = false;
        StaminaProgressBar.transform.localScale = StaminaProgressBar.transform.localScale.SetY(-1);
        StaminaProgressBar.transform.localPosition = Vector3.zero.OffsetY(-1);
        StaminaProgressBar.name = "Stamina Progress Bar";
    }

    #endregion

    #region Kill combo

    /// <summary>
    /// Only the type of the latest kill counts; None means no streak is pending.
    /// </summary>
    public enum MultiKillType {
        None,
        Barrel,
        Zombie
    }

    [HideInInspector] public int CurrentKillStreak;
    [HideInInspector] public MultiKillType LatestKillType;
    private int _prevKillStreak;
    private float _streakEndTime;

    private void CheckForMultiKill() {
        // CurrentKillStreak and LatestKillType are written from outside; this method only reads
        // and resets them. The window opens when a nonzero streak is first seen, not at the first
        // kill itself.
        if(LatestKillType == MultiKillType.None)
            return;
        if(CurrentKillStreak != 0) { //If we have any kills in streak
            if(_prevKillStreak == 0) { //And this kill is first
                _prevKillStreak = CurrentKillStreak;
                _streakEndTime = Time.time + MultiKillThreshold;
            }

            // After a reset the streak is 0, so the checks below cannot fire in the same frame.
            // For example, if the streak is first seen at t=10, three zombie kills must be counted
            // before t=10.5.
            if(Time.time >= _streakEndTime)
                ResetMultiKill();

            if(CurrentKillStreak >= 3 && LatestKillType == MultiKillType.Zombie) {
                Debug.Log("Zombie multikill!");
                SteamManager.SetAchievement(SteamManager.Achievement.Ach3KillBoomZombie);
                ResetMultiKill();
            } else if(CurrentKillStreak >= 4 && LatestKillType == MultiKillType.Barrel) {
                Debug.Log("Barrel multikill!");
                SteamManager.SetAchievement(SteamManager.Achievement.Ach4KillBoomBarrel);
                ResetMultiKill();
            }
        }
    }

    private void ResetMultiKill() {
        // Clearing LatestKillType makes CheckForMultiKill return at once until a new kill is
        // recorded.
        CurrentKillStreak = _prevKillStreak = 0;
        LatestKillType = MultiKillType.None;
    }

    #endregion

    private void InflictMeleeDamage() {
        if(Hand.AsWeapon != null)
            Hand.AsWeapon.InflictMeleeDamage();
    }
}
