/*
 * An explosion that pushes and damages nearby objects. StartDelayedExplode can play an animation,
 * then waits _secondsToBlow and calls Explode, which is guarded so it runs once. Each collider
 * within _blowRadius whose nearest point is within _blowYTreshold vertically gets an impulse.
 * Unless a loaded state is being restored, it also takes damage. Both the impulse and the damage
 * are scaled by _blowCurve at the collider's closeness to the centre. The loaded-state path still
 * applies forces and spawns the effect, but skips damage, camera shake and sound.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using SolteTo; using UnityEngine;


public class Explodable : MonoBehaviour
{
    [SerializeField]
    private float _secondsToBlow = 3;

    [SerializeField]
	[Space]
    private float _blowDamage = 60;

    [SerializeField]
    private float _blowRadius = 4;
    [SerializeField]
    private float _blowYTreshold = 2;
    [SerializeField]
    private float _blowPhysicForce = 10;


    [SerializeField]
    private AnimationCurve _blowCurve;
    [SerializeField]
    private GameObject _blowEffect;
    [SerializeField]
    private Sound _explosionSound;

    [Space]
    [SerializeField]
    private string _withAnimation;


	private bool _exploded;

    public bool IsBarrel { get; set;}



    public void StartDelayedExplode()
    {
        StartCoroutine(DelayedExplode());
    }

    private IEnumerator DelayedExplode()
    {

        if (!UnityQuery.Collections.IsNullOrEmpty(_withAnimation))
        {
            GetComponentInChildren<Animator>().Play(_withAnimation);
        }

        yield return new WaitForSeconds(_secondsToBlow);
        // Explode may already have run during the wait, so the delayed call stops here instead of
        // exploding twice.
        if (_exploded)yield break;


        Explode();
    }

    public void Explode(bool loadedState = false)
    {
        if (_exploded)return;
        _exploded = true;

        float offsetY = 1;

        Vector2 explodePos = transform.position.ToVector2();
        Collider2D[] overlapped = Physics2D.OverlapCircleAll(explodePos, _blowRadius, GameManager.References.LayerExplosionMask).OneHitPerInstance();
        

        foreach (Collider2D affected in overlapped)
        {

            Vector2 closest = affected.bounds.ClosestPoint(explodePos).ToVector2();

            // Objects whose nearest point is more than _blowYTreshold above or below the centre
            // are skipped, even if they lie inside the circle.
            if (Mathf.Abs(transform.position.y - closest.y) > _blowYTreshold)
            {
                continue;
            }

            float dist = Vector2.Distance(explodePos, closest);
            // segment is 1 at the centre and 0 at the edge. With radius 4 and distance 1 it is
            // 0.75, and the curve value there scales the push, the lift and the damage.
            float segment = (_blowRadius - dist)/_blowRadius;
            float curve = _blowCurve.Evaluate(segment);

            // A collider whose closest point is the centre itself gets a zero direction, so it
            // receives no outward push.
            Vector2 direction = (closest - explodePos).normalized;

            Vector2 forceToAdd = direction*(curve*_blowPhysicForce);

            // The vertical offset is scaled by the same curve value, so it fades with distance
            // like the push.
            forceToAdd = forceToAdd.OffsetY(offsetY*curve);

            if (affected.attachedRigidbody != null)
            {
                affected.attachedRigidbody.AddForce(forceToAdd, ForceMode2D.Impulse);
            }

            if (!loadedState)
            {
                var damagable = affected.gameObject.GetComponent<Damagable>();
                if (damagable != null)
                {
                    var damage = new DamageIndo(curve*_blowDamage, explodePos, forceToAdd, DamageType.Explosion, affected);
                    damagable.TakeDamage(damage);
                    // The last damaged object sets the kill type: Barrel when IsBarrel is set,
                    // Zombie otherwise.
                    GameManager.Player.LatestKillType = IsBarrel ? Player.MultiKillType.Barrel : Player.MultiKillType.Zombie;
                }
            }
        }

        var go = Instantiate(_blowEffect);
        go.transform.position = explodePos;

        // Camera shake and sound are skipped when restoring state, so reloading does not replay
        // them.
        if (!loadedState)
        {
            GameManager.Camera.Shake();
            GameManager.Audio.Play(_explosionSound);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, _blowRadius);
    }
}
