/*
 * Lets a jumping enemy latch onto the player. Each frame it checks whether the enemy is mid-jump
 * and the player is within attack range. If so, it puts both the enemy and the player into a
 * grabbed state. A coroutine then keeps the enemy on the player and plays attacks at randomized
 * intervals until either of them dies.
 */
using System.Collections;
using UnityEngine;

public class EnemyGrabber : MonoBehaviour
{
    private Enemy _enemy;

    private SpriteRenderer _renderer;

    [SerializeField] private float _attackDelayOffset = 0.2f;

    /// <summary>
    /// Multiplier on the player's speed while grabbed, so 0.8 means 80% of normal speed. It is set
    /// back to 1 when the grab ends with the player alive.
    /// </summary>
    [Range(0, 1), SerializeField] private float _playerSpeedFactorWhileGrabbed = 0.8f;

    public bool IsGrabbing { get; private set; }

    private void Awake()
    {
        _enemy = GetComponent<Enemy>();
        _renderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        DetectJump();
    }

    private void DetectJump()
    {
        if (IsGrabbing)
        {
            return;
        }

        if (_enemy.IsDead || !_enemy.Jumper.IsJumping)
        {
            return;
        }

        if (!_enemy.IsPlayerInAttackRange)
        {
            return;
        }

        // Clearing IsJumping through the jumper's setter also clears JumpStarted, so JumpUpdate
        // stops moving the enemy along its jump.
        _enemy.Jumper.IsJumping = false;
        IsGrabbing = true;
        _enemy.Animator.Play(GameManager.AnimHash.EnemyGrab);
        _enemy.Damagable.IgnoreBullets = true;
        _enemy.PlayAnimationOnDamage = false;
        _enemy.Jumper.JumpDisabled = true;
        _enemy.FacingBasedOnSpeed = false;
        _enemy.DisableAutoturn = true;
        GameManager.Player.DisableShooting = true;
        GameManager.Player.SpeedFactor = _playerSpeedFactorWhileGrabbed;
        StartCoroutine(CalculateGrab());
    }

    private IEnumerator CalculateGrab()
    {
        var initLookRight = GameManager.Player.IsFacingRight;
        // The interval is drawn between AttackTime minus and plus the offset. For example,
        // AttackTime 1 with offset 0.2 gives 0.8 to 1.2 seconds.
        var nextAttack = Random.Range(_enemy.AttackTime - _attackDelayOffset, _enemy.AttackTime + _attackDelayOffset);
        while (!_enemy.IsDead && !GameManager.Player.IsDead)
        {
            // Yielding first means the enemy starts following the player on the next frame.
            yield return null;
            transform.position = GameManager.Player.transform.position;
            // The sprite is flipped whenever the player faces a different way than at grab start,
            // so the enemy mirrors the player's turns.
            _renderer.flipX = !(initLookRight == GameManager.Player.IsFacingRight);
            nextAttack -= Time.deltaTime;
            if (nextAttack <= 0 && !_enemy.IsDead)
            {
                nextAttack = Random.Range(_enemy.AttackTime - _attackDelayOffset,
                    _enemy.AttackTime + _attackDelayOffset);
                _enemy.Animator.Play(GameManager.AnimHash.Attack);
            }
        }

        // Autoturn and idle are restored only for a living enemy, and the player's shooting and
        // speed only for a living player.
        if (!_enemy.IsDead)
        {
            _enemy.DisableAutoturn = false;
            _enemy.Animator.Play(GameManager.AnimHash.Idle);
        }

        if (!GameManager.Player.IsDead)
        {
            GameManager.Player.DisableShooting = false;
            GameManager.Player.SpeedFactor = 1;
        }
    }
}
