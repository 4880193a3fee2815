/*
 * Collects shared prefabs, physics and render materials, ambient themes, collision masks and
 * sounds on one component, which other code reaches through GameManager.References. The enemy
 * prefabs are private and are handed out only through GetEnemy, which maps an EnemyType to one of
 * the three zombie prefabs.
 */
using UnityEngine;

public class GlobalReferences : MonoBehaviour
{
    [Space] public Color CraftItemColor;
    
    [Space][MustBeAssigned] public GameObject EmptyScene;
    [MustBeAssigned] public GameObject LightingManager;
    [MustBeAssigned] public GameObject TrainOutside;
    [MustBeAssigned] public GameObject Blocker;
    [MustBeAssigned] public Sprite Shadow;
    [MustBeAssigned] public GameObject Floor;
    [MustBeAssigned] public PhysicsMaterial2D MaterialFloor;
    [MustBeAssigned] public PhysicsMaterial2D MaterialWall;
    
    [Space][MustBeAssigned] public GameObject Hero;

    [Separator("Weapons")]
    [MustBeAssigned] public GameObject Pistol;
    [MustBeAssigned] public GameObject Rifle;
    [MustBeAssigned] public GameObject Shotgun;

    [Separator("Enemies")]
    [MustBeAssigned] [SerializeField] private GameObject _slowZombie;
    [SerializeField] [MustBeAssigned] private GameObject _armoredZombie;
    [SerializeField] [MustBeAssigned] private GameObject _fastZombie;

    [Separator("Ambient Themes")]
    [MustBeAssigned] public AreaTheme DefaultIndoorTheme;
    [MustBeAssigned] public AreaTheme DefaultOutdoorTheme;
    [MustBeAssigned] public AreaTheme DefaultRoadTheme;

    [Separator("Collision Layers")]
    [Tooltip("Collide with bullets")] public LayerMask LayerShootingMask;
    [Tooltip("Instantly stops bullets")] public LayerMask LayerShootingObstacleMask;
    [Tooltip("Affected by explosion")] public LayerMask LayerExplosionMask;
    [Tooltip("Affected by Enemy damage")] public LayerMask LayerEnemyHitMask;
    [Tooltip("Used by Enemies to detect Player, other Enemies and Obstacles between")] public LayerMask LayerEnemyRaycast;
    
    [Separator("Materials")]
    public Material DefaultDiffuse;
    public Material ShadowDiffuse;
    
    [Separator("Sounds")]
    public Sound ArmoredZombieHit;
    public Sound WriteCodeSound;
    public Sound HitSwooshHeavy;

    public GameObject GetEnemy(EnemyType type)
    {
        // FastZombie and ArmoredZombie map to their own prefabs; every other EnemyType value falls
        // back to the slow zombie.
        if (type == EnemyType.FastZombie)
            return _fastZombie;
        
        return type == EnemyType.ArmoredZombie ? _armoredZombie : _slowZombie;
    }
}
