/*
 * Moves an enemy in a horizontal leap toward the player. PlayJumpAttack only starts the jump
 * animation. JumpForce picks the target x and sets IsJumping, which records the start point.
 * FixedUpdate then interpolates x from that start point to the target over _jumpTime. When
 * _onlyInRange is set, a jump that has started but is not yet airborne is cancelled in Update if
 * the player moves out of JumpRange.
 */
using UnityEngine;

public class EnemyJumper : MonoBehaviour
{
    [SerializeField] [Tooltip("How far enemy can jump")]
    private float _jumpRange = 2f;

    [Tooltip("How much time jump will take")]
    [SerializeField] private float _jumpTime = 0.3f;

    [SerializeField] [Tooltip("Accurate jump will hit player in any case, but only in jump range")]
    private bool _accurate;

    [Tooltip("Take into account player run speed on jump start")]
    [SerializeField] private bool _applyPlayerRunOffset;

    [SerializeField] [Tooltip("Perform jumping only if player in range")]
    private bool _onlyInRange;

    private bool _isJumping;

    private float _jumpTimeElapsed;

    private float _jumpToX;

    private Vector3 _initJumpPosition;

    private Enemy _enemy;

    public float JumpRange => _jumpRange;

    public bool JumpDisabled { get; set; }

    /// <summary>
    /// Returns false without animating when the enemy isn't ready to attack or jumping is disabled.
    /// The grabber disables jumping for the whole grab.
    /// </summary>
    public bool PlayJumpAttack()
    {
        if (!_enemy.ReadyToAttack)
        {
            return false;
        }

        if (JumpDisabled)
        {
            return false;
        }

        _enemy.Animator.Play(GameManager.AnimHash.EnemyJump);
        return true;
    }

    public bool IsJumping
    {
        get => _isJumping;
        // Setting true resets the timer and stores the start position, so every jump interpolates
        // from where the enemy stood when it began. Setting false also clears JumpStarted.
        set
        {
            _isJumping = value;

            if (_isJumping)
            {
                _jumpTimeElapsed = 0;
                _initJumpPosition = transform.position;
            }
            else
            {
                JumpStarted = false;
            }
        }
    }

    public bool JumpStarted { get; set; }

    private void Start()
    {
        _enemy = GetComponent<Enemy>();
    }

    private void Update()
    {
        PrepareToJumpUpdate();
    }

    private void FixedUpdate()
    {
        JumpUpdate();
    }

    /// <summary>
    /// Cancels a started jump only while IsJumping is still false. For example, with JumpRange 2
    /// and the player 3 units away horizontally, the enemy goes idle and JumpStarted is cleared.
    /// </summary>
    private void PrepareToJumpUpdate()
    {
        if (!_onlyInRange)
        {
            return;
        }

        if (!JumpStarted || IsJumping)
        {
            return;
        }

        var playerX = GameManager.Player.transform.position.x;
        var distanceToPlayerX = Mathf.Abs(playerX - transform.position.x);
        if (distanceToPlayerX > JumpRange)
        {
            _enemy.Animator.Play(GameManager.AnimHash.Idle);
            JumpStarted = false;
        }
    }

    private void JumpUpdate()
    {
        if (!IsJumping)
        {
            return;
        }

        // Losing sight of the player aborts the jump mid-air.
        if (!_enemy.PlayerDetected)
        {
            IsJumping = false;
            return;
        }

        if (_jumpTimeElapsed > _jumpTime)
        {
            IsJumping = false;
            return;
        }

        // Elapsed time is added before the lerp, so each step already moves the enemy. Mathf.Lerp
        // clamps t to 1, so the enemy never passes the target. With a 0.02 s fixed step and a 0.3
        // s jump, t rises by about 0.067 per step.
        _jumpTimeElapsed += Time.deltaTime;
        // An accurate jump follows the player's current x every step. Otherwise it uses the x
        // fixed in JumpForce.
        var xPos = Mathf.Lerp(_initJumpPosition.x, _accurate ? GameManager.Player.transform.position.x : _jumpToX,
            _jumpTimeElapsed / _jumpTime);
        // Each step also sets y 0.2 below the current position, while x follows the interpolation.
        _enemy.RigidBody.MovePosition(new Vector2(xPos, transform.position.y - 0.2f));
    }

    private void JumpForce()
    {
        if (!_enemy.PlayerDetected)
        {
            return;
        }

        // The offset is where a player keeping their current speed would be when the jump ends.
        // For example, speed 5 over a 0.3 s jump gives 1.5 units, added only when
        // _applyPlayerRunOffset is set.
        var offset = _enemy.DetectedPlayer.CurrentSpeed * _jumpTime;
        _jumpToX = _enemy.DetectedPlayer.transform.position.x;
        if (_applyPlayerRunOffset)
        {
            _jumpToX += offset;
        }

        IsJumping = true;
        _enemy.LookAtPoint(_enemy.DetectedPlayer.transform.position.x);
    }

    /// <summary>
    /// Draws JumpRange to both sides, with a short vertical tick at each end.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawLine(transform.position, transform.position.OffsetX(JumpRange));
        Gizmos.DrawLine(transform.position.OffsetX(JumpRange).OffsetY(-0.2f),
            transform.position.OffsetX(JumpRange).OffsetY(0.2f));

        Gizmos.DrawLine(transform.position, transform.position.OffsetX(-JumpRange));
        Gizmos.DrawLine(transform.position.OffsetX(-JumpRange).OffsetY(-0.2f),
            transform.position.OffsetX(-JumpRange).OffsetY(0.2f));
    }
}
