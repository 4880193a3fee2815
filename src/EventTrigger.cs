/*
 * Reacts to 2D trigger contacts according to Type, and on a player's enter notifies linked
 * objects. OnTrigger first sends each enter, stay or exit to the single handler that matches Type.
 * Then, for any Type, a Player's enter runs NotifyListeners. It notifies each listed GameObject
 * with NotificationKey and interacts with each listed trigger that is ready; a Notificator also
 * notifies its own listeners and then removes its colliders. Once Destroyed is set, every later
 * contact is ignored. Gizmos show the key and lines to the linked objects.
 */
using System;
using UnityEngine;
using UnityQuery;

[AddComponentMenu ("Interactive/Event Trigger")]
public class EventTrigger : MonoBehaviour 
{
    public EventTriggerType Type;
    public int NotificationKey;

    [Space]
    public GameObject[] Listeners = new GameObject[0];
    public InteractiveTrigger[] TriggersToActivate = new InteractiveTrigger[0];

    /// <summary>
    /// Set by DestroyTrigger. Once true, OnTrigger returns at once for every contact.
    /// </summary>
    public bool Destroyed { get; private set; }

    private bool _playerDetected;
    /// <summary>
    /// Fetched only for the Ladder type; stays null otherwise.
    /// </summary>
    private Ladder _ladder;

    void Start()
    {
        if (Type == EventTriggerType.Ladder)
        {
            _ladder = GetComponent<Ladder>();
        }
    }
    
    public void DestroyTrigger()
    {
        // Removes every Collider2D here so no new trigger callbacks arrive. Unity's Destroy is
        // deferred, so the Destroyed flag covers callbacks that come in the meantime.
        Array.ForEach (GetComponents<Collider2D>(), UnityEngine.Object.Destroy);
        Destroyed = true;
    }

    private void NotifyListeners()
    {
        Array.ForEach (Listeners, l => 
            {
                if (l != null)
                {
                    l.NotifyListeners (NotificationKey);
                }
            });

        Array.ForEach (TriggersToActivate, t =>
            {
                // Triggers that are not ready are skipped rather than forced.
                if (t != null && t.IsReadyToInteract)
                {
                    t.Interact();
                }
            });

        if (Type == EventTriggerType.Notificator)
        {
            gameObject.NotifyListeners (NotificationKey);
        }
    }

    void OnTriggerEnter2D (Collider2D other) 
    {
        OnTrigger (other, TriggerType.OnEnter);
    }

    void OnTriggerStay2D (Collider2D other) 
    {
        OnTrigger (other, TriggerType.OnStay);
    }
    
    void OnTriggerExit2D (Collider2D other) 
    {
        OnTrigger (other, TriggerType.OnExit);
    }
    
    private void OnTrigger (Collider2D other, TriggerType trigger)
    {
        if (Destroyed)
        {
            return;
        }

        // Type holds one value, so at most one of these handlers runs per contact.
        if (Type == EventTriggerType.NoMovement)
        {
            OnNoMovement (other, trigger);
        }

        if (Type == EventTriggerType.Dead)
        {
            OnDeadZone (other, trigger);
        }

        if (Type == EventTriggerType.Savegame)
        {
            OnSavegame (other, trigger);
        }

        if (Type == EventTriggerType.EnemySoftRestrictor || Type == EventTriggerType.EnemyHardRestrictor)
        {
            OnEnemyRestrictor (other, trigger);
        }

        if (Type == EventTriggerType.Stairs)
        {
            OnStairs (other, trigger);
        }

        if (Type == EventTriggerType.Ladder)
        {
            OnLadder (other, trigger);
        }

        // Runs after the handler even when the handler just set Destroyed. A Savegame trigger
        // entered by the player saves, then still notifies its listeners for that same contact.
        if (trigger == TriggerType.OnEnter && other.CompareTag ("Player"))
        {
            NotifyListeners();

            if (Type == EventTriggerType.Notificator)
            {
                DestroyTrigger();
            }
        }
    }

    private void OnNoMovement (Collider2D other, TriggerType trigger)
    {
        if (!other.CompareTag ("Player") && !other.CompareTag ("Enemy"))
        {
            return;
        }

        // Enter and stay set Stunned to true and exit sets it to false, so a creature stays
        // stunned only while it overlaps the zone.
        other.GetComponent<Creature>().Stunned = trigger != TriggerType.OnExit;
    }

    private void OnDeadZone (Collider2D other, TriggerType trigger)
    {
        if (trigger != TriggerType.OnEnter)
        {
            return;
        }

        var dmg = other.gameObject.GetComponent<Damagable>();
        // A 10000-point Fall hit is built for every entering collider, but it is applied only to
        // those with a Damagable.
        var info = new DamageIndo (10000, transform.position, Vector2.zero, DamageType.Fall, other);
        if (dmg != null)
        {
            dmg.TakeDamage (info);
        }
    }

    private void OnSavegame (Collider2D other, TriggerType trigger)
    {
        if (trigger != TriggerType.OnEnter)
        {
            return;
        }

        if (!other.CompareTag ("Player"))
        {
            return;
        }

        // Colliders are removed before saving, so this zone saves once per load.
        DestroyTrigger();
        GameManager.Savegame.SaveGame (true);
    }

    private void OnEnemyRestrictor (Collider2D other, TriggerType trigger)
    {
        // Stay is ignored. Enter sets this trigger as the enemy's restriction and exit clears it,
        // for both soft and hard types.
        if (trigger == TriggerType.OnStay)
        {
            return;
        }

        if (!other.CompareTag ("Enemy"))
        {
            return;
        }

        var enemy = other.GetComponent<Enemy>();
        if (trigger == TriggerType.OnEnter)
        {
            enemy.RestrictionTrigger = this;
        }
        else if (trigger == TriggerType.OnExit)
        {
            enemy.RestrictionTrigger = null;
        }
    }

    private void OnStairs (Collider2D other, TriggerType trigger)
    {
        if (!other.CompareTag ("Player") && !other.CompareTag ("Enemy"))
        {
            return;
        }

        // Like the stun zone, OnStairs is true from enter through stay and false on exit.
        other.gameObject.GetComponent<Creature>().OnStairs = trigger != TriggerType.OnExit;
    }

    private void OnLadder (Collider2D other, TriggerType trigger)
    {
        if (!other.CompareTag ("Player"))
        {
            return;
        }

        // Enter and stay mark the player as seen. They claim LadderInSight only when it is empty,
        // so a ladder already in sight keeps it.
        if (trigger != TriggerType.OnExit)
        {
            _playerDetected = true;
            if (GameManager.Player.LadderLogic.LadderInSight == null)
            {
                GameManager.Player.LadderLogic.LadderInSight = _ladder;
            }
        }
        // Exit clears LadderInSight, whichever ladder it holds, but only if this trigger had seen
        // the player.
        if (trigger == TriggerType.OnExit && _playerDetected)
        {
            GameManager.Player.LadderLogic.LadderInSight = null;
            _playerDetected = false;
        }
    }

    void OnDrawGizmos()
    {
        // Drawn only for positive keys; key 0 shows no label.
        if (NotificationKey > 0)
        {
            DeadcowBox.MyGizmo.DrawString ("[" + NotificationKey + "]", transform.position.OffsetY(1.5f), Color.green);
        }
    }

    void OnDrawGizmosSelected()
    {
        // When the object is selected, draws a line to each non-null listener and to each non-null
        // trigger to activate.
        if (!Listeners.IsNullOrEmpty())
        {
            for (var i = 0; i < Listeners.Length; ++i)
            {
                if (Listeners[i] != null)
                {
                    Gizmos.DrawLine (transform.position, Listeners[i].transform.position);
                }
            }
        }

        if (!TriggersToActivate.IsNullOrEmpty())
        {
            for (var i = 0; i < TriggersToActivate.Length; ++i)
            {
                if (TriggersToActivate[i] != null)
                {
                    Gizmos.DrawLine (transform.position, TriggersToActivate[i].transform.position);
                }
            }
        }
    }
}
