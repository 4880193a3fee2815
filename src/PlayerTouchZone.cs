/*
 * Scans a box around this object each frame for interactive triggers and keeps at most one
 * selected: the closest one that is ready, or actively selected, and that a ray from the parent
 * reaches without hitting an obstacle. Update collects the triggers, tells those that left the box
 * they are out of range, unselects unready ones, then assigns SelectedInteractive, whose setter
 * moves InRange and Select or Unselect from the old trigger to the new one. Disabled stops the
 * scan.
 */
using System.Linq;
using UnityEngine;

public class PlayerTouchZone : MonoBehaviour
{
    #region Debug

    [SerializeField]
    private Vector2 _pointA;
    [SerializeField]
    private Vector2 _pointB;

    private bool _disabled;

    #endregion

    /// <summary>
    /// Fixed buffers for the non-allocating physics queries; results beyond 20 are dropped.
    /// </summary>
    private readonly Collider2D[] _collCache = new Collider2D[20];
    private readonly RaycastHit2D[] _hitCache = new RaycastHit2D[20];

    private InteractiveTrigger _selectedInteractive;
    /// <summary>
    /// Triggers seen in the last frame, compared with the current set to find those that left.
    /// </summary>
    private InteractiveTrigger[] _latestInteractives = new InteractiveTrigger[0];

    public bool Disabled
    {
        get
        {
            return _disabled;
        }

        set
        {
            _disabled = value;

            // Only re-enabling resets state: each trigger seen before is told it is out of range
            // and unselected, and the selection is cleared without going through its setter.
            if (_disabled) return;

            RemoveFromSight(_latestInteractives);
            _latestInteractives = new InteractiveTrigger[0];
            _selectedInteractive = null;
        }
    }

    public InteractiveTrigger SelectedInteractive
    {
        get
        {
            return _selectedInteractive;
        }

        set
        {
            // Setting the same trigger again does nothing, so Update can assign it every frame
            // without repeated Select calls.
            if (_selectedInteractive == value)
                return;

            if (_selectedInteractive != null)
            {
                _selectedInteractive.InRange(false);
                _selectedInteractive.Unselect();
            }

            _selectedInteractive = value;

            if (_selectedInteractive != null)
            {
                _selectedInteractive.InRange(true);

                // A new selection is marked in range even when not ready; Select follows only when
                // it is ready.
                if (_selectedInteractive.IsReadyToInteract)
                {
                    _selectedInteractive.Select();
                }
            }
        }
    }

    public bool ReadyToInteract
    {
        get
        {
            if (SelectedInteractive == null) return false;
            if (!SelectedInteractive.IsReadyToInteract) return false;

            return true;
        }
    }

    private void Start()
    {

    }

    private void Update()
    {
        if (Disabled) return;

        InteractiveTrigger[] triggers = CurrentVisibleInteractives();

        if (triggers != null && triggers.Length > 0)
        {
            // Triggers seen last frame but not this one get InRange(false) and Unselect.
            var diff = _latestInteractives.Except(triggers).ToArray();
            RemoveFromSight(diff);
        }

        _latestInteractives = triggers;
        // Runs before selection, so every unready trigger in the box is unselected, the current
        // selection included.
        DisellectUnprepared(triggers);
        SelectedInteractive = GetClosestInSight(triggers);
    }

    private InteractiveTrigger[] CurrentVisibleInteractives()
    {
        Vector2 pointA = new Vector2(transform.position.x, transform.position.y) + _pointA;
        Vector2 pointB = new Vector2(transform.position.x, transform.position.y) + _pointB;

        var overlapCount = Physics2D.OverlapAreaNonAlloc(pointA, pointB, _collCache);
        var currentInRange = new System.Collections.Generic.List<InteractiveTrigger>();

        for (int i = 0; i < overlapCount; i++)
        {
            Collider2D coll = _collCache[i];
            // Only colliders tagged Interactive count; a tagged one without InteractiveTrigger is
            // logged, and disabled triggers are skipped.
            if (coll.CompareTag("Interactive"))
            {
                var interactive = coll.GetComponent<InteractiveTrigger>();
                if (interactive != null)
                {
                    if (!interactive.Disabled)
                    {
                        currentInRange.Add(interactive);
                    }
                }
                else
                {
                    Debug.LogError(coll.name + " caused: Not contains Interactive script", coll.gameObject);
                }
            }
        }

        return currentInRange.ToArray();
    }

    private InteractiveTrigger GetClosestInSight(InteractiveTrigger[] interactives)
    {
        InteractiveTrigger closestInteractive = null;
        for (int currentInteractive = 0; currentInteractive < interactives.Length; currentInteractive++)
        {
            var interactive = interactives[currentInteractive];
            if (interactive == null) continue;

            // An unready trigger still competes when ActiveSelection returns true.
            if (!interactive.IsReadyToInteract && !interactive.ActiveSelection()) continue;
            if (!InteractiveIsReachable(interactive)) continue;

            // Only a strictly closer trigger replaces the current pick, so on a tie the earlier
            // entry stays; distance is measured from this transform, while reachability rays start
            // at the parent.
            if (closestInteractive == null || Vector2.Distance(closestInteractive.transform.position, transform.position) > Vector2.Distance(interactive.transform.position, transform.position))
            {
                closestInteractive = interactive;
            }
        }
        return closestInteractive;
    }

    private void DisellectUnprepared(InteractiveTrigger[] interactives)
    {
        for (int leftIteractive = 0; leftIteractive < interactives.Length; leftIteractive++)
        {
            var interactive = interactives[leftIteractive];
            if (interactive == null) continue;
            if (interactive.IsReadyToInteract) continue;

            interactive.Unselect();
        }
    }

    private void RemoveFromSight(InteractiveTrigger[] interactives)
    {
        for (int leftIteractive = 0; leftIteractive < interactives.Length; leftIteractive++)
        {
            var interactive = interactives[leftIteractive];
            if (interactive == null) continue;

            interactive.InRange(false);
            interactive.Unselect();
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;

        Vector2 pointA = new Vector2(transform.position.x, transform.position.y) + _pointA;
        Vector2 pointB = new Vector2(transform.position.x, transform.position.y) + _pointB;
        var diff = pointB - pointA;
        // The box is centred halfway between the corners, and its size is their difference.
        Gizmos.DrawWireCube(Vector2.Lerp(pointA, pointB, 0.5f), new Vector3(diff.x, diff.y, 1));
    }

    /// <summary>
    /// Casts a ray from the parent to the trigger over exactly their distance and walks the hits in
    /// the order returned: the target's own object means reachable, an Obstacle-layer hit means
    /// blocked, and running out of hits means unreachable. Other tagged triggers don't block unless
    /// they are on the Obstacle layer.
    /// </summary>
    private bool InteractiveIsReachable(InteractiveTrigger interactive)
    {
        var pos = transform.parent.position;
        var dest = interactive.transform.position;
        // The magenta ray stays visible in the Scene view for one second.
        Debug.DrawRay(pos, dest - pos, Color.magenta, 1f);
        var hitCount = Physics2D.RaycastNonAlloc(pos, dest - pos, _hitCache, Vector3.Distance(pos, dest));
        var obstacleLayer = LayerMask.NameToLayer("Obstacle");
        for (int i = 0; i < hitCount; i++)
        {
            var hit = _hitCache[i];
            if (hit.transform.CompareTag("Interactive"))
            {
                var hittedInteractive = hit.transform.gameObject;
                if (hittedInteractive == interactive.gameObject)
                {
                    return true;
                }
            }

            if (hit.transform.gameObject.layer == obstacleLayer)
            {
                return false;
            }
        }
        return false;
    }
}
