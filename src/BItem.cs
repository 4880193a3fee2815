/*
 * Scatters copies of one sprite along a scrolling parallax layer. BLayer calls Initialize once,
 * then calls UpdateItem with each frame's scroll delta; that call moves the copies, spawns a new
 * copy when the spawn point nears the camera and, on road scenes, returns copies that left the
 * view to a pool. Items linked by FollowedBy form a chain in which activity passes forward after a
 * full run is placed, or backward once the copies are gone. The template's own renderer is hidden
 * in Start, so only the copies are seen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class BItem : MonoBehaviour
{
    /// <summary>
    /// World-unit margin outside the camera edges: a copy is spawned once its edge comes within
    /// this distance of the view, so it is placed before it scrolls in.
    /// </summary>
    private const float SafeZoneOffset = 10f;
    [Range(0, 100), HideInInspector]
    public float StartFrom;
    [HideInInspector]
    public SpawnOriginPosition SpawnOriginPosition;
    [HideInInspector]
    public float SpawnOriginOffset;
    [HideInInspector]
    public bool RandomizeRepeated;
    [HideInInspector]
    public int RandomizedRepeatTimes;
    [Range(0, 100), HideInInspector]
    public float RepeatTo;
    /// <summary>
    /// Next item in the chain; Initialize disables it and links it as _nextItem, and it becomes
    /// active once this item's forward run is placed.
    /// </summary>
    public GameObject FollowedBy;
    public bool OverridePercents;
    /// <summary>
    /// Distance along the level used instead of StartFrom when OverridePercents is set.
    /// </summary>
    public float OverridedPosition;
    /// <summary>
    /// Set by Awake when there is no sprite; BLayer.Start leaves such items out, so they are never
    /// initialized.
    /// </summary>
    public bool Disabled
    {
        get;
        private set;
    }
    private SpriteRenderer _renderer;
    private float _spriteExtent;
    private BLayer _layer;
    private BItem _previousItem;
    private BItem _nextItem;
    /// <summary>
    /// Copies in one forward run, set in Initialize; reaching it hands activity to _nextItem.
    /// </summary>
    private int _spawnLineLength;
    /// <summary>
    /// Counts forward spawns and drops only for copies removed while the layer moves backward.
    /// </summary>
    private int _currentlySpawned;
    private BController.Direction _direction;
    private bool _spawnedOnce;
    [HideInInspector]
    public bool Repeated = true;
    private bool _isActive = true;
    /// <summary>
    /// Ordered left to right, because forward spawns append and backward spawns insert at the
    /// front, so First and Last are the outermost copies.
    /// </summary>
    private readonly List<GameObject> _spawnedSprites = new List<GameObject>();
    private readonly Stack<GameObject> _pool = new Stack<GameObject>();

    public void UpdateItem(float xPositionUpdate)
    {
        // A speed of exactly zero counts as forward.
        _direction = _layer.CurrentSpeed >= 0f ? BController.Direction.Forward : BController.Direction.Backward;

        UpdatePosition(xPositionUpdate);

        var scene = Singleton<Scene>.Instance;
        // Outside road scenes a non-repeated item keeps the one copy made in Initialize and only
        // moves it.
        if (scene.Type != SceneType.Road && !Repeated)
        {
            return;
        }
        
        // Handover runs before the spawn check, so an item that gives up activity this frame does
        // not spawn.
        TransmitActivityIfNeeded();
        if (_isActive && ReadyToBeSpawned)
        {
            SpawnAt(SpriteSpawnPoint);
        }
        RemoveNotVisibleSprites();
    }

    public void UpdatePosition(float xPositionUpdate)
    {
        for (int i = 0; i < _spawnedSprites.Count; i++)
        {
            _spawnedSprites[i].transform.Translate(
                xPositionUpdate,
                0f,
                 0f
            );
        }
    }

    /// <summary>
    /// Maps a level percent to a world x relative to the camera. LeftLevelBorder cancels out,
    /// leaving the SpeedRaito-scaled distance, plus the origin offset and camera x, minus the
    /// layer's passed distance. For example, LevelLength 1000 at 10 percent with SpeedRaito 0.5, no
    /// offset, DistancePassed 20 and camera x 5 gives 50 - 20 + 5 = 35.
    /// </summary>
    private float PercentsToPosition(float percents)
    {
        var originOffset = SpawnOriginOffset;
        if (SpawnOriginPosition == SpawnOriginPosition.Left)
        {
            originOffset -= GameManager.Camera.Width / 2f;
        }
        else if (SpawnOriginPosition == SpawnOriginPosition.Right)
        {
            originOffset += GameManager.Camera.Width / 2f;
        }

        var distance = GameManager.Background.LevelLength * (percents / 100f);
        distance *= _layer.SpeedRaito;
        var position = distance + GameManager.Background.LeftLevelBorder + originOffset;
        position -= _layer.DistancePassed;
        position += GameManager.Camera.transform.position.x - GameManager.Background.LeftLevelBorder;

        return position;
    }

    private float OriginOffset
    {
        get
        {
            if (SpawnOriginPosition == SpawnOriginPosition.Left)
            {
                return -_spriteExtent;
            }
            else if (SpawnOriginPosition == SpawnOriginPosition.Right)
            {
                return _spriteExtent;
            }
            else
            {
                return 0f;
            }
        }
    }

    /// <summary>
    /// World x for the next copy's center. With copies present it lies one sprite width past the
    /// last copy going forward, or before the first copy going backward, pulled in by nearOffset so
    /// neighbours overlap by 0.01.
    /// </summary>
    private float SpriteSpawnPoint
    {
        get
        {
            // With no copies, the neighbour in the scroll direction supplies the point if it
            // exists, which can recurse along the chain.
            if (_spawnedSprites.Count == 0)
            {
                if (_direction == BController.Direction.Forward && _previousItem != null)
                {
                    return _previousItem.SpriteSpawnPoint;
                }
                else if (_direction == BController.Direction.Backward && _nextItem != null)
                {
                    return _nextItem.SpriteSpawnPoint;
                }

                if (OverridePercents)
                {
                    // Zeroing SpawnOriginOffset here also affects every later PercentsToPosition
                    // call.
                    SpawnOriginOffset = 0f;
                    var position = OverridedPosition + _spriteExtent + OriginOffset;

                    // Example with a Center origin, OverridedPosition 95, extent 5, LevelLength
                    // 1000, camera width 20 and SpeedRaito 1: the fraction is 0.1, local is 2 and
                    // distance is 100, giving LeftLevelBorder + 102.
                    var percent = position / GameManager.Background.LevelLength;
                    var local = GameManager.Camera.Width * percent;
                    percent *= _layer.SpeedRaito;
                    float distance = GameManager.Background.LevelLength * percent;
                    return GameManager.Background.LeftLevelBorder + distance - OriginOffset + local;
                }


                float startPoint = PercentsToPosition(StartFrom);
                // Puts the sprite's left edge, not its center, on a Left origin point, and its
                // right edge on a Right one.
                if (SpawnOriginPosition == SpawnOriginPosition.Left)
                {
                    startPoint += _spriteExtent;
                }
                else if (SpawnOriginPosition == SpawnOriginPosition.Right)
                {
                    startPoint -= _spriteExtent;
                }
                return startPoint;
            }

            const float nearOffset = 0.01f;

            var up = _spawnedSprites.Last().transform.position.x + _spriteExtent * 2f;
            var down = _spawnedSprites.First().transform.position.x - _spriteExtent * 2f;

            return _direction == BController.Direction.Forward ? up - nearOffset : down + nearOffset;
        }
    }

    /// <summary>
    /// True once the edge of a copy at the spawn point that faces the camera is within
    /// SafeZoneOffset of the view. Going forward that is its left edge against CameraRightPoint;
    /// going backward it is its right edge against CameraLeftPoint.
    /// </summary>
    private bool SpriteCrossedSpawnPoint
    {
        get
        {
            var spritePost = SpriteSpawnPoint;

            if (_direction == BController.Direction.Forward)
            {
                spritePost -= _spriteExtent;
            }
            else
            {
                spritePost += _spriteExtent;
            }

            bool directIsGood = _direction == BController.Direction.Forward && spritePost <= GameManager.Background.CameraRightPoint + SafeZoneOffset;
            bool backwardIsGood = _direction == BController.Direction.Backward && spritePost >= GameManager.Background.CameraLeftPoint - SafeZoneOffset;

            return directIsGood || backwardIsGood;
        }
    }

    /// <summary>
    /// Repeated items spawn each time the point is in reach. Non-repeated ones spawn only while
    /// they hold no copy, and on road scenes only once.
    /// </summary>
    private bool ReadyToBeSpawned
    {
        get
        {
            if (GameManager.CurrentScene.Type == SceneType.Road && !Repeated && _spawnedOnce)
            {
                return false;
            }

            if (!_isActive)
            {
                return false;
            }

            return (SpriteCrossedSpawnPoint && Repeated) || (SpriteCrossedSpawnPoint && _spawnedSprites.Count == 0 && !Repeated);
        }
    }

    /// <summary>
    /// Passes activity along the chain when the spawn point is in reach. Going forward this happens
    /// once _spawnLineLength copies are placed; going backward, once _currentlySpawned equals the
    /// number of copies held. An item without a neighbour in that direction keeps its activity.
    /// </summary>
    private void TransmitActivityIfNeeded()
    {
        if (!_isActive)
        {
            return;
        }

        if (!SpriteCrossedSpawnPoint)
        {
            return;
        }

        if (_direction == BController.Direction.Forward && _nextItem == null)
        {
            return;
        }
        if (_direction == BController.Direction.Backward && _previousItem == null)
        {
            return;
        }

        if (_direction == BController.Direction.Forward && _spawnLineLength == _currentlySpawned)
        {
            _isActive = false;
            _nextItem.EnableActivity();
        }
        if (_direction == BController.Direction.Backward && (_currentlySpawned - _spawnedSprites.Count) == 0)
        {
            _isActive = false;
            _previousItem.EnableActivity();
        }
    }

    /// <summary>
    /// Called from the parent's Initialize: the follower starts inactive, takes the parent's origin
    /// side and keeps any existing _previousItem link.
    /// </summary>
    public void DisableActivity(BItem parentItem)
    {
        _isActive = false;
        SpawnOriginPosition = parentItem.SpawnOriginPosition;
        if (_previousItem == null)
        {
            _previousItem = parentItem;
        }
    }

    public void EnableActivity()
    {
        _isActive = true;
    }

    /// <summary>
    /// Reuses a pooled copy or builds a child sprite with the template's sprite and sorting, then
    /// places it at the given x on the template's y and z.
    /// </summary>
    private void SpawnAt(float position)
    {
        bool forward = false;
        if (_direction == BController.Direction.Forward)
        {
            forward = true;
            _currentlySpawned++;
        }

        GameObject spawned;
        if (_pool.Count == 0)
        {
            spawned = new GameObject(name + " Copy");
            spawned.transform.position = transform.position;
            spawned.transform.parent = transform;
            var sprite = spawned.AddComponent<SpriteRenderer>();
            sprite.sprite = _renderer.sprite;
            sprite.sortingLayerName = _renderer.sortingLayerName;
            sprite.sortingOrder = _renderer.sortingOrder;
            // Unit local scale under this transform makes the copy take on the template's scale.
            spawned.transform.localScale = Vector3.one;
        }
        else
        {
            spawned = _pool.Pop();
            spawned.SetActive(true);
        }


        spawned.transform.position = new Vector3(position, transform.position.y, transform.position.z);

        if (forward)
        {
            _spawnedSprites.Add(spawned);
        }
        else
        {
            _spawnedSprites.Insert(0, spawned);
        }

        _spawnedOnce = true;
    }

    /// <summary>
    /// Pools copies that left the view on the trailing side and skips this entirely on
    /// group-transmitter layers and non-road scenes.
    /// </summary>
    private void RemoveNotVisibleSprites()
    {
        if (_layer.GroupTransmitter)
        {
            return;
        }

        if (!GameManager.CurrentScene.IsRoad)
        {
            return;
        }

        // Walks backward so that removing an entry does not skip the next one.
        for (int i = _spawnedSprites.Count - 1; i >= 0; i--)
        {
            GameObject sprite = _spawnedSprites[i];
            bool invisible = _direction == BController.Direction.Forward ?
                sprite.transform.position.x + _spriteExtent < GameManager.Background.CameraLeftPoint :
                sprite.transform.position.x - _spriteExtent > GameManager.Background.CameraRightPoint;

            if (invisible)
            {
                sprite.SetActive(false);
                _pool.Push(sprite);
                _spawnedSprites.Remove(sprite);
                if (_layer.CurrentSpeed < 0f)
                {
                    _currentlySpawned--;
                }
            }
        }
    }

    /// <summary>
    /// Called once by BLayer.Start. Non-repeated items outside road scenes never spawn in
    /// UpdateItem, so they get their copy here; items on group-transmitter layers also spawn here.
    /// </summary>
    public void Initialize(BLayer layer)
    {
        _layer = layer;

        if (FollowedBy != null)
        {
            var item = FollowedBy.GetComponent<BItem>();
            if (item != null)
            {
                item.DisableActivity(this);
                _nextItem = item;
            }
            else
            {
                Debug.LogError(name + " caused error: FollowedBy Game Object not contains BItem script");
            }
        }       

        // Example: StartFrom 10 and RepeatTo 20 with LevelLength 1000, SpeedRaito 1 and a sprite
        // 10 units wide give 100 / 10 = 10 widths, so a run of 11.
        _spawnLineLength = 1;
        if (Repeated)
        {
            // Run length is one plus the number of whole sprite widths that fit between StartFrom
            // and RepeatTo on this layer (their offsets cancel out).
            _spawnLineLength += (int)((PercentsToPosition(RepeatTo) - PercentsToPosition(StartFrom)) / (_spriteExtent * 2));
        }

        // && binds before ||, so a group-transmitter layer spawns regardless of scene or Repeated.
        if (GameManager.CurrentScene.Type != SceneType.Road && !Repeated || _layer.GroupTransmitter)
        {
            SpawnAt(SpriteSpawnPoint);
        }
    }

    private void Awake()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        var localScale = transform.localScale;
        _renderer = GetComponent<SpriteRenderer>();

        if (_renderer.sprite == null)
        {
            Disabled = true;
            return;
        }

        // Half the sprite width at the template's local x scale; spacing, edge checks and spawn
        // points all use it.
        _spriteExtent = _renderer.sprite.bounds.extents.x * localScale.x;

        if (Repeated == true && RandomizeRepeated == true)
        {
            var from = StartFrom;
            var to = RepeatTo;

            // These fields are cleared before Instantiate, so the copies inherit the cleared
            // values and their Awake, which runs inside Instantiate, does not split them again.
            RandomizeRepeated = false;
            RepeatTo = StartFrom; 
            Repeated = false;

            var items = new List<BItem>() { this };

            var order = 1;
            // Makes RandomizedRepeatTimes - 1 copies, so a value of 1 or less leaves only this
            // item.
            while (order < RandomizedRepeatTimes)
            {
                order++;
                var copy = Instantiate(gameObject);
                copy.transform.parent = transform.parent;
                copy.transform.position = transform.position;
                items.Add(copy.GetComponent<BItem>());
            }

            for (int i = 0; i < items.Count; i++)
            {
                // Each item gets its own StartFrom between the old StartFrom and RepeatTo.
                items[i].StartFrom = Random.Range(from, to);
            }
        }
    }

    void Start ()
    {
        _renderer.enabled = false;
	}
}
