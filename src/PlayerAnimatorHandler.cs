/*
 * Mirrors the player's state onto the legs animator and the body animator every frame. It sets the
 * legs' speed float from the absolute horizontal speed (or the overridden vertical speed), a
 * running-back flag, the legs' playback speed from SpeedFactor and, when enabled, the body
 * animator's speed. LegsVisible and TurnPosition are write-only; PlayerHand sets TurnPosition from
 * its aim angle, which picks the look-up or look-down layer and tells the weapon. Most writes are
 * skipped when the value has not changed.
 */
using UnityEngine;

public class PlayerAnimatorHandler : MonoBehaviour {

    public bool LegsVisible { set { SetLegsVisible(value); } }
    public int TurnPosition { set { SetTurnPosition(value); } }

    [MustBeAssigned, SerializeField] private Animator _legsAnimator;

    private bool _runingBack;
    private SpriteRenderer _legsRenderer;
    private bool _legsWasHidden;
    private int _turnPosition;
    private bool _turnPositionWasSet;
    /// <summary>
    /// -1 can never match SpeedFactor in normal use, so the first frame always writes the legs
    /// speed.
    /// </summary>
    private float _latestLegsSpeed = -1;
    /// <summary>
    /// Layer indices are looked up on first use; -1 means not yet looked up.
    /// </summary>
    private int _lookUpLayer = -1;
    private int _lookDownLayer = -1;

    private void Update() {
        CalculateLegsSpeed();
        CalculateRuningBack();
        CalculateLegsAnimationSpeed();
        UpdateAnimatorSpeed();
    }

    private void CalculateLegsAnimationSpeed() {
        if(Mathf.Approximately(GameManager.Player.SpeedFactor, _latestLegsSpeed))
            return;
        _legsAnimator.speed = GameManager.Player.SpeedFactor;
        _latestLegsSpeed = GameManager.Player.SpeedFactor;
    }

    private void UpdateAnimatorSpeed() {
        if(GameManager.Player.SpeedFactorAffectAnimation &&
           !Mathf.Approximately(GameManager.Player.Animator.speed, GameManager.Player.SpeedFactor))
            GameManager.Player.Animator.speed = GameManager.Player.SpeedFactor;
    }

    private void CalculateLegsSpeed() {
        _legsAnimator.SetFloat(GameManager.AnimHash.SpeedFloat,
                               Mathf.Abs(GameManager.Player.UseOverridedVerticalSpeed
                                            ? GameManager.Player.OverridedVerticalSpeed
                                            : GameManager.Player.CurrentSpeed));
    }

    private void CalculateRuningBack() {
        // Running back means speed and facing have opposite signs. Zero speed never counts as
        // running back.
        var shouldBeRunningBack = GameManager.Player.CurrentSpeed > 0 &&
                                  !GameManager.Player.IsFacingRight ||
                                  GameManager.Player.CurrentSpeed < 0 &&
                                  GameManager.Player.IsFacingRight;
        if(_runingBack == shouldBeRunningBack)
            return;
        _runingBack = shouldBeRunningBack;
        _legsAnimator.SetBool(GameManager.AnimHash.RunningBackBool, shouldBeRunningBack);
    }

    private void SetLegsVisible(bool value) {
        // Hiding legs that are already hidden does nothing. Showing them after they were hidden
        // restarts the Idle state.
        if(_legsWasHidden && !value)
            return;
        if(_legsRenderer == null)
            _legsRenderer = _legsAnimator.GetComponent<SpriteRenderer>();
        _legsAnimator.enabled = value;
        _legsRenderer.enabled = value;
        if(value && _legsWasHidden)
            _legsAnimator.Play(GameManager.AnimHash.Idle);
        _legsWasHidden = !value;
    }

    private void SetTurnPosition(int value) {
        // _turnPositionWasSet makes the first call apply even when the value equals the default 0.
        if(_turnPosition == value && _turnPositionWasSet)
            return;
        _turnPositionWasSet = true;
        _turnPosition = value;
        if(_lookUpLayer < 0)
            _lookUpLayer = GameManager.Player.Animator.GetLayerIndex("LookUp");
        if(_lookDownLayer < 0)
            _lookDownLayer = GameManager.Player.Animator.GetLayerIndex("LookDown");
        // 1 gives full weight to LookUp, -1 to LookDown, and any other value clears both.
        GameManager.Player.Animator.SetLayerWeight(_lookUpLayer, value == 1 ? 1 : 0);
        GameManager.Player.Animator.SetLayerWeight(_lookDownLayer, value == -1 ? 1 : 0);
        GameManager.Player.Animator.SetInteger("TurnPos", value);
        if(GameManager.Player.Hand.AsWeapon != null)
            GameManager.Player.Hand.AsWeapon.SetTurn(value);
    }

}
