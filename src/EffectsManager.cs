/*
 * Spawns shell casings and hit splashes, parenting each under an "__Effects" object that is
 * created on demand. Splashes are pooled per SplashType: CastSplash takes an idle one from the
 * pool or instantiates the matching prefab, plays its animation, and a coroutine deactivates it
 * two seconds later and pushes it back. Shells are instantiated from the weapon prefab's Shell,
 * recorded in SpawnedShells with their item type, and pushed sideways in the player's facing
 * direction. The pools and the shell record are both cleared whenever the scene manager raises
 * OnScenePreload.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaliaBox;
using UnityEngine;

public class EffectsManager : MonoBehaviour 
{
    public GameObject SplashWall;
    public GameObject SplashEnemy;
    [SerializeField] private GameObject[] GuroParticles;

    private GameObject _effectsParent;

    /// <summary>
    /// Awake creates one empty stack per splash type; GetSplash and RemoveOnSeconds index it
    /// directly, so a type without a stack throws KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<SplashType, Stack<GameObject>> _splashesPool = new Dictionary<SplashType, Stack<GameObject>>();
    public Dictionary<Transform, ItemType> SpawnedShells = new Dictionary<Transform, ItemType>();

    public Transform ParentObject
    {
        // If the effects object was never made or has been destroyed, a new "__Effects" object is
        // created and cached.
        get { return _effectsParent == null ? (_effectsParent = new GameObject("__Effects")).transform : _effectsParent.transform; }
    }

    private void Awake()
    {
        Validate(SplashEnemy, SplashType.SplashEnemy);
        Validate(SplashWall, SplashType.SplashWall);
    }

    private void OnEnable()
    {
        GameManager.SceneManager.OnScenePreload += ClearBase;
    }
    
    private void OnDisable()
    {
        GameManager.SceneManager.OnScenePreload -= ClearBase;
    }

    private void ClearBase()
    {
        foreach (var pool in _splashesPool)
        {
            pool.Value.Clear();
            // The entries are only forgotten here; the shell and splash objects themselves are not
            // destroyed by this method.
            SpawnedShells.Clear();
        }
    }
    
    private void Validate(GameObject go, SplashType type)
    {
        // Dictionary.Add throws if a type is registered twice, so Awake registers each type once.
        _splashesPool.Add(type, new Stack<GameObject>());
    }

    public void CastShell(Vector2 position, ItemType itemType)
    {
        var shell = SpawnShell(itemType);
        shell.transform.position = position;

        const float verticalForce = 5f;
        // With the player facing right the shell gets a force of (100, 5); facing left it gets
        // (-100, 5).
        var horizontalForce = (GameManager.Player.IsFacingRight ? 100 : -100);

        shell.GetComponent<Rigidbody2D>().AddForceAtPosition(new Vector2(horizontalForce, verticalForce), shell.transform.position);
    }

    public GameObject SpawnShell(ItemType weaponType)
    {
        var weapon = GameManager.Items.GetWeaponPrefab(weaponType);
        var go = Instantiate(weapon.Shell);
        go.transform.parent = ParentObject;
        // Each new instance has its own transform, so the key never collides.
        SpawnedShells.Add(go.transform, weaponType);
        return go;
    }
    
    public void CastSplash(Vector2 position, Quaternion hitAngle, SplashType type)
    {
        // The hit angle is turned 270 degrees about Y before it becomes the splash rotation.
        hitAngle *= Quaternion.Euler(0f, 270f, 0f);
        
        var go = GetSplash(type, position, hitAngle);

        var anim = go.GetComponent<Animator>();
        anim.Play(GameManager.AnimHash.Play);
        StartCoroutine(RemoveOnSeconds(go, type, 2));
    }

    private GameObject GetSplash(SplashType type, Vector2 position, Quaternion hitAngle)
    {
        GameObject go;
        
        // Reuses a pooled splash when one is idle; otherwise instantiates the type's prefab.
        if (_splashesPool[type].Count != 0)
        {
            go = _splashesPool[type].Pop();
            go.SetActive(true);
            go.transform.position = position;
            go.transform.rotation = hitAngle;
        }
        else
        {
            go = Instantiate(type == SplashType.SplashEnemy ? SplashEnemy : SplashWall, position, hitAngle);
            go.transform.parent = ParentObject;
        }

        return go;
    }

    private IEnumerator RemoveOnSeconds(GameObject go, SplashType type, float seconds)
    {
        yield return new WaitForSeconds(seconds);

        // Unity's == reports a destroyed object as null, so a splash destroyed during the wait is
        // not pooled.
        if (go == null)
            yield break;
        
        // Deactivated before it goes back on the stack; GetSplash reactivates it when it is
        // popped.
        go.SetActive(false);
        _splashesPool[type].Push(go);
    }
}
