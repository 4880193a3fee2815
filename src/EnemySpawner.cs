/*
 * Spawns a set batch of slow and fast zombies once, when its trigger listener is notified, and
 * walks each one out from the spawn point. Awake sets up the trigger and listener, and for a
 * spawner not facing Right it mirrors the child obstacle's destruction force. OnEnable subscribes
 * Spawn, which starts SpawnEnemies at most once because of _spawned. SpawnEnemies gives each enemy
 * its own MoveEnemy coroutine. MoveEnemy walks the enemy to this object's X, moves it to the front
 * sorting layer, then walks it on to the target X. OnInteracted plays an optional sound and
 * notifies listeners with key 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

public class EnemySpawner : MonoBehaviour, IInteractive
{
    /// <summary>
    /// FormerlySerializedAs keeps the values that scenes saved under the older field names.
    /// </summary>
    [SerializeField] [FormerlySerializedAs ("_fastCount")] private int _fastZombie;
    [SerializeField] [FormerlySerializedAs ("_slowCount")] private int _slowZombie;

    [Space]
    [SerializeField] private BController.Direction _enemyMoveDirection;
    [SerializeField] [MustBeAssigned] private Transform _spawnPoint;
    [SerializeField] private bool _disableTimeRandOffset;
    [SerializeField] private bool _noMove;
    [SerializeField] private bool _spawnOnBackground = true;

    private InteractiveTriggerListener _listener;
    private DestroyableObstackle _destroyable;
    /// <summary>
    /// Set by the first Spawn and never cleared, so this spawner produces one wave. ReadyToInteract
    /// reads it.
    /// </summary>
    private bool _spawned;

    void Awake ()
    {
        gameObject.EnableInteractiveTrigger (InteractiveTriggerType.DisableOnInteract);
        _listener = gameObject.InteractiveTriggerListener (false);
        _destroyable = GetComponentInChildren<DestroyableObstackle>();
        // Negates the X of the force for every direction other than Right. For a Left spawner, a
        // force X of 5 becomes -5.
        if (_destroyable != null && _enemyMoveDirection != BController.Direction.Right)
        {
            _destroyable.ListenerDestructionForce = _destroyable.ListenerDestructionForce.SetX (-_destroyable.ListenerDestructionForce.x);
        }
    }

    void Start ()
    {
        var interactive = GetComponent<Interactive> ();
        // With no Interactive component on this object, the InteractiveTrigger is paused here.
        if (interactive == null)
        {
            var trigger = GetComponent<InteractiveTrigger> ();
            trigger.Paused = true;
        }
    }

    void OnEnable()
    {
        _listener.Notified += Spawn;
    }

    void OnDisable()
    {
        _listener.Notified -= Spawn;
    }

    /// <summary>
    /// Both arguments are ignored. The _spawned guard stops repeated notifications from starting a
    /// second wave.
    /// </summary>
    void Spawn(int i, bool loaded)
    {
        if (_spawned)
        { 
            return;
        }

        _spawned = true;
        StartCoroutine (SpawnEnemies());
    }

    IEnumerator SpawnEnemies()
    {
        if (!_disableTimeRandOffset)
        {
            // Random.value gives a delay of 0 to 1 second, so spawners notified in the same frame
            // do not start together.
            yield return new WaitForSeconds (Random.value);
        }

        if (_destroyable != null)
        {
            // Notifies the child obstacle's listener with key 0 before any enemy appears.
            _destroyable.GetComponent<InteractiveTriggerListener>().Notify (0);
        }

        // The target is 2 units past this object in the move direction. At X = 10 facing Left it
        // is 8; with _noMove it stays at 10.
        var goTo = _enemyMoveDirection == BController.Direction.Right ? transform.position.x + 2f : transform.position.x - 2f;
        if (_noMove)
        {
            goTo = transform.position.x;
        }

        var fastToSpawn = _fastZombie;
        var slowToSpawn = _slowZombie;
        // Local copies leave the serialized counts unchanged. All slow zombies come first. With 2
        // fast and 1 slow the order is slow, fast, fast, with a 0.3 to 0.8 s wait after each one,
        // including the last.
        while (fastToSpawn > 0 || slowToSpawn > 0)
        {
            Enemy spawnedEnemy;
            if (slowToSpawn > 0)
            {
                slowToSpawn --;
                spawnedEnemy = Enemy.Spawn (EnemyType.SlowZombie);
            }
            else
            {
                fastToSpawn --;
                spawnedEnemy = Enemy.Spawn (EnemyType.FastZombie);
            }

            spawnedEnemy.SightOrientation = _enemyMoveDirection == BController.Direction.Right ? SightOrientation.Right : SightOrientation.Left;
            spawnedEnemy.transform.position = _spawnPoint.position;
            var sr = spawnedEnemy.GetComponent<SpriteRenderer>();
            // This sorting lasts only while the enemy walks to the spawner's X; MoveEnemy then
            // overrides it.
            if (_spawnOnBackground)
            {
                sr.sortingOrder = 1;
                sr.sortingLayerName = GameManager.Layer.MilldeMinus;
            }
            else
            {
                sr.sortingOrder = 0;
                sr.sortingLayerName = GameManager.Layer.Middleground;
            }

            // Not awaited, so enemies already spawned keep walking while the next one appears.
            StartCoroutine (MoveEnemy (spawnedEnemy, goTo));
            yield return new WaitForSeconds (Random.Range (0.3f, 0.8f));
        }
    }
    
    IEnumerator MoveEnemy (Enemy enemy, float moveTo)
    {
        // The first leg ends at this object's X. After it the enemy moves to the Default layer at
        // order 15, then walks to moveTo.
        yield return StartCoroutine (enemy.GoToX (transform.position.x, false));
        var sr = enemy.GetComponent<SpriteRenderer>();
        sr.sortingOrder = 15;
        sr.sortingLayerName = GameManager.Layer.Default;
        yield return StartCoroutine (enemy.GoToX (moveTo, false));
    }

    public bool ReadyToInteract
    {
        // True only until the first spawn.
        get { return !_spawned; }
    }

    public void OnInteracted()
    {
        var interactive = GetComponent<Interactive>();
        if (interactive != null && interactive.PlayOnInteracted.IsNotEmpty())
        {
            GameManager.Audio.Play (interactive.PlayOnInteracted);
        }

        gameObject.NotifyListeners (0);
    }
}
