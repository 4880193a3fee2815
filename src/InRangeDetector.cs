/*
 * Tracks whether the player and enemies are inside this object's BoxCollider2D, optionally
 * requiring a clear line of sight. The player is checked by bounds overlap each Update. Enemies
 * arrive through trigger callbacks into a pending list. Each pending enemy is moved into
 * EnemiesInRange once visible, or at once when obstacles aren't tracked. ClearAndDisable empties
 * the lists and stops Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class InRangeDetector : MonoBehaviour
{
    private const float MaxDetectionRange = 25;

    [SerializeField] private bool _trackPlayer;

    [SerializeField] private bool _trackEnemies;

    [Space(20)] [SerializeField] private bool _trackObstackles;

    private Player _playerInRange;

    private Player _playerInSightRange;

    /// <summary>
    /// An enemy leaves this list only on trigger exit or through ClearAndDisable.
    /// </summary>
    public readonly List<Enemy> EnemiesInRange = new List<Enemy>();

    private readonly List<Enemy> _enemiesInSightRange = new List<Enemy>();

    private BoxCollider2D _collider;

    private BoxCollider2D _playerCollider;

    /// <summary>
    /// A 20-hit buffer is reused by the raycast so it allocates nothing. Hits beyond 20 are not
    /// seen.
    /// </summary>
    private readonly RaycastHit2D[] _hitsCache = new RaycastHit2D[20];

    public bool PlayerInRange => _playerInRange != null && !_playerInRange.IsDead;

    private void Start()
    {
        _collider = GetComponent<BoxCollider2D>();
        _playerCollider = GameManager.Player.GetComponent<BoxCollider2D>();
    }

    private void Update()
    {
        if (_trackPlayer)
        {
            if (_playerInRange != null && _playerInRange.IsDead)
            {
                _playerInRange = null;
            }

            // Overlap is tested on bounds every frame, not through trigger events. Once the player
            // is outside, both the confirmed and the candidate references are cleared.
            if (!_collider.bounds.Intersects(_playerCollider.bounds))
            {
                _playerInRange = null;
                _playerInSightRange = null;
            }
            else
            {
                _playerInSightRange = GameManager.Player;
            }

            CheckPlayerInSightRange();
        }

        if (_trackEnemies)
        {
            CheckEmeniesInSightRange();
        }
    }

    private void CheckPlayerInSightRange()
    {
        // A confirmed player is not rechecked for sight. It stays in range until it dies or its
        // bounds stop overlapping.
        if (_playerInRange != null || _playerInSightRange == null)
        {
            return;
        }

        if (!_trackObstackles || IsInSight(_playerInSightRange))
        {
            _playerInRange = _playerInSightRange;
        }
    }

    private void CheckEmeniesInSightRange()
    {
        if (_enemiesInSightRange.Count == 0)
        {
            return;
        }

        // The index is decremented after each removal so the element shifting into slot i is not
        // skipped.
        for (var i = 0; i < _enemiesInSightRange.Count; i++)
        {
            var enemy = _enemiesInSightRange[i];
            if (enemy.IsDead)
            {
                _enemiesInSightRange.RemoveAt(i--);
                continue;
            }

            // Enemies still hidden stay pending and are retried every frame.
            if (!_trackObstackles || IsInSight(enemy))
            {
                if (!EnemiesInRange.Contains(enemy))
                {
                    EnemiesInRange.Add(enemy);
                }

                _enemiesInSightRange.RemoveAt(i--);
            }
        }
    }

    private bool IsInSight(Creature inRange)
    {
        // The ray starts from the parent's position, so this needs the object to have a parent.
        var pos = transform.parent.position;
        var ray = inRange.transform.position - pos;
        var hits = Physics2D.RaycastNonAlloc(pos, ray, _hitsCache, MaxDetectionRange,
            GameManager.References.LayerEnemyRaycast);

        Debug.DrawRay(pos, ray, inRange.CompareTag("Player") ? Color.red : Color.green);

        // Physics2D orders hits by distance, so an obstacle nearer than the target blocks sight. A
        // target that isn't hit within 25 units counts as not visible.
        for (var i = 0; i < hits; i++)
        {
            var hitTransform = _hitsCache[i].transform;
            if (hitTransform.gameObject.layer == LayerMask.NameToLayer("Obstacle"))
            {
                return false;
            }

            if (inRange.gameObject == hitTransform.gameObject)
            {
                return true;
            }
        }

        return false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (_trackEnemies && other.CompareTag("Enemy"))
        {
            var enemy = other.GetComponent<Enemy>();
            if (!_enemiesInSightRange.Contains(enemy))
            {
                _enemiesInSightRange.Add(enemy);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (_trackEnemies && other.CompareTag("Enemy"))
        {
            var enemy = other.GetComponent<Enemy>();
            EnemiesInRange.Remove(enemy);
            _enemiesInSightRange.Remove(enemy);
        }
    }

    public void ClearAndDisable()
    {
        _playerInRange = null;
        EnemiesInRange.Clear();
        _enemiesInSightRange.Clear();
        enabled = false;
    }

    public Collider2D[] GetHits(LayerMask mask)
    {
        // These are the minimum and maximum corners of the collider's bounds. OverlapAreaAll
        // returns every collider on the mask inside that box.
        var bottom = _collider.bounds.center - _collider.bounds.extents;
        var top = _collider.bounds.center + _collider.bounds.extents;

        return Physics2D.OverlapAreaAll(bottom, top, mask);
    }
}
