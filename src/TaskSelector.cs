/*
 * A behaviour tree composite that picks which child an Enemy runs by returning _nextTask as the
 * child index. The MakeDecisions coroutine alternates walking and waiting, with chance roars in
 * between, and writes the chosen task and walking speed as it goes. Entering a restrictor trigger
 * forces a turn and switches to Idle. OnChildStarted overrides the choice with Return unless the
 * creature is disturbed, has searched the lost position and has not detected the player. Walk and
 * wait durations scale with Activity.
 */
using System.Collections;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

using SharedBool = BehaviorDesigner.Runtime.SharedBool;

public class TaskSelector : Composite
{
    [Range(0.1f, 1)]
    public float Activity;
    [Range(0.01f, 1)]
    public float RoarChance;

    public int WaitTimeAverage = 10;
    public int WaitLittleTimeAverage = 4;
    public int WalkTimeAverage = 5;
    public SharedBool NextWalkToRight;
    
    private Enemy _creature;
    private bool _started;


    private TaskType _nextTask = TaskType.Walk;
    private readonly HashSet<int> _triggered = new HashSet<int>();
    private int _walkInSameDirectionTimes = 1;
    private bool _forcedToTurn;


    /// <summary>
    /// difference cancels out, so maxTime equals average times Activity and the result lies between
    /// half and one and a half of that. With average 10 and Activity 0.5, the wait is 2.5 to 7.5
    /// seconds.
    /// </summary>
    private float GetRandomWaitTime(bool waitLitle)
    {
        float average = waitLitle ? WaitLittleTimeAverage : WaitTimeAverage;
        float difference = average - average*Activity;
        float maxTime = average - difference;
        float differenceAdd = maxTime/2;
        return Random.Range(maxTime - differenceAdd, maxTime + differenceAdd);
    }

    /// <summary>
    /// Uses the same formula as the wait time: WalkTimeAverage 5 with Activity 0.4 gives 1 to 3
    /// seconds.
    /// </summary>
    private float GetRandomWalkTime()
    {
        float difference = WalkTimeAverage - WalkTimeAverage*Activity;
        float maxTime = WalkTimeAverage - difference;
        float differenceAdd = maxTime/2;
        return Random.Range(maxTime - differenceAdd, maxTime + differenceAdd);
    }


    public override int CurrentChildIndex()
    {
        // Any query while _nextTask is Idle stops MakeDecisions by the name it was started with,
        // including during an ordinary wait.
        if (_nextTask == TaskType.Idle && _started)
        {
            _started = false;
            StopCoroutine("MakeDecisions");
        }
        // The enum value is the child index, so TaskType's order must match the order of the
        // children in the tree.
        return (int) _nextTask;
    }


    public override void OnAwake()
    {
        _creature = Owner.GetComponent<Enemy>();
        if (_creature == null)
        {
            Debug.LogError(FriendlyName + " caused: TaskSelectir contains in behavior assigned to GO without " +
                           typeof (Enemy).Name + " script");
        }

        _nextTask = TaskType.Walk;
        // The starting direction is a coin flip stored in the shared variable, so other tasks read
        // the same direction.
        NextWalkToRight.Value = Random.value > 0.5;
    }


    public override void OnStart()
    {
        _nextTask = TaskType.Walk;
        StartCoroutine("MakeDecisions");
    }

    private IEnumerator MakeDecisions()
    {
        _started = true;

        // Higher Activity makes an initial wait more likely; with Activity 1 it always waits
        // first.
        bool waitOnStart = Random.value <= Activity;

        if (waitOnStart)
        {
            yield return StartCoroutine(Wait());
        }

        while (_nextTask != TaskType.Idle)
        {
            yield return StartCoroutine(Walk());

            if (Random.value < RoarChance)
            {
                yield return StartCoroutine(Roar());
            }

            yield return StartCoroutine(Wait());

            if (Random.value < RoarChance)
            {
                yield return StartCoroutine(Roar());
            }

            yield return null;
        }
    }


    private IEnumerator Wait(bool littleTime = false)
    {
        // Wait, Walk and Roar each return at once when _nextTask is already Idle, so once a wait
        // or a restrictor sets Idle, the remaining steps of that pass do nothing.
        if (_nextTask == TaskType.Idle)
        {
            yield break;
        }

        _nextTask = TaskType.Idle;
        var waitTime = GetRandomWaitTime(littleTime);
        float elapsed = 0;

        // The wait also ends early if something moves _nextTask away from Idle, such as
        // OnChildStarted choosing Return.
        while (elapsed < waitTime && _nextTask == TaskType.Idle)
        {
            elapsed += Time.deltaTime;
            yield return null;
        }
    }


    private IEnumerator Walk()
    {
        if (_nextTask == TaskType.Idle)
        {
            yield break;
        }

        if (_forcedToTurn)
        {
            ChangeWalkDirection();
        }
        else
        {
            // The chance to keep direction is 1/(n+1): 1/2 after the first walk, then 1/3 after
            // two in a row, so long runs in one direction grow rarer.
            bool walkSameDirection = Random.value < 1f / (_walkInSameDirectionTimes + 1);

            if (walkSameDirection)
            {
                _walkInSameDirectionTimes++;
            }
            else
            {
                ChangeWalkDirection();
            }

            // A wall ahead overrides the random choice with a turn. Otherwise a nearly calmed
            // creature may be steered away from PlayerLostXPosition.
            if (IsRunInWall())
            {
                ChangeWalkDirection();
            }
            else
            {
                CalculateDirectionBasedOnRunFromPoint();
            }
        }

        _nextTask = TaskType.Walk;
        float elapsed = 0;
        var walkTime = GetRandomWalkTime();

        while (elapsed < walkTime && _nextTask == TaskType.Walk)
        {
            elapsed += Time.deltaTime;
            // Speed is rewritten every frame from the shared direction, so a change to
            // NextWalkToRight takes effect mid-walk.
            float speed = NextWalkToRight.Value ? _creature.WalkSpeed : _creature.WalkSpeed*-1;
            _creature.CurrentSpeed = speed;
            yield return null;
        }
    }


    public override void OnTriggerEnter2D(Collider2D other)
    {
        CheckHitWithRestrictor(other);
    }

    public override void OnTriggerExit2D(Collider2D other)
    {
        RemoveHittedTrigger(other);
    }

    private void CheckHitWithRestrictor(Collider2D hittedObject)
    {
        // Each tagged collider is handled once while it stays inside; its instance ID is kept
        // until OnTriggerExit2D removes it.
        if (!hittedObject.CompareTag("EventTrigger") || _triggered.Contains(hittedObject.GetInstanceID()))
        {
            return;
        }

        // The ID is recorded before the component check, so a tagged collider without an
        // EventTrigger is also ignored until it exits.
        _triggered.Add(hittedObject.GetInstanceID());


        EventTrigger restrictor = hittedObject.GetComponent<EventTrigger>();

        if (restrictor == null)
        {
            return;
        }

        if (restrictor.Type == EventTriggerType.EnemySoftRestrictor ||
            restrictor.Type == EventTriggerType.EnemyHardRestrictor)
        {
            // Soft and hard restrictors cause the same forced turn.
            ForseToTurnWhileRun();
        }
    }

    private void RemoveHittedTrigger(Collider2D hittedObject)
    {
        if (!hittedObject.CompareTag("EventTrigger"))
        {
            return;
        }

        _triggered.Remove(hittedObject.GetInstanceID());
    }

    private bool IsRunInWall()
    {
        return NextWalkToRight.Value
            ? _creature.CastWall(CastDirection.Right)
            : _creature.CastWall(CastDirection.Left);
    }

    private void CalculateDirectionBasedOnRunFromPoint()
    {
        if (_creature.NearlyCalmed)
        {
            var playerInLeft = _creature.transform.position.x < _creature.PlayerLostXPosition;
            var distance = Mathf.Abs(_creature.transform.position.x - _creature.PlayerLostXPosition);
            // Near-zero distances are raised to 0.01 so that the division below never divides by
            // zero.
            if (Mathf.Approximately(distance, 0))
            {
                distance = 0.01f;
            }
            // chance is 5 divided by the distance. A distance of 10 gives 0.5, and any distance
            // under 5 gives more than 1, so the creature always turns.
            var chance = 1f/distance/0.2f; //распределение вероятности в пользу напугавшего зверя

            var forceChangeWalkingDirection = chance > Random.value;
            if (forceChangeWalkingDirection)
            {
                NextWalkToRight.Value = !playerInLeft;
            }
        }
    }

    private void ChangeWalkDirection()
    {
        NextWalkToRight.Value = !NextWalkToRight.Value;
        _walkInSameDirectionTimes = 1;
        _forcedToTurn = false;
    }

    private void ForseToTurnWhileRun()
    {
        // Setting Idle ends the current walk loop, and _forcedToTurn makes the next Walk turn
        // before any random choice.
        _forcedToTurn = true;
        _nextTask = TaskType.Idle;
    }


    private IEnumerator Roar()
    {
        if (_nextTask == TaskType.Idle)
        {
            yield break;
        }

        yield return StartCoroutine(Wait(true));

        // Roar waits briefly, exposes Roar as the current child for at least one frame, then waits
        // again.
        _nextTask = TaskType.Roar;

        yield return null;

        yield return StartCoroutine(Wait(true));
    }

    public override void OnChildStarted()
    {
        // Return wins when the player is detected, when the creature is not disturbed, or when it
        // is disturbed but has not yet searched the lost position.
        if (_creature.PlayerDetected || !_creature.Disturbed
            || _creature.Disturbed && !_creature.PlayerLostPositionSearched)
        {
            _nextTask = TaskType.Return;
        }
    }
}
