/*
 * Provides two Behavior Designer tasks that drive the NPC on the same GameObject. Each task starts
 * a coroutine on the NPC in OnStart and reports Running until that coroutine finishes, then
 * Success. A task reports Failure when no NPC component is found. NPCAction plays the state named
 * "Action" plus its number, and NPCMove walks to the waypoint index held in a shared variable.
 */
using System.Collections;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


[TaskCategory("NPC")]
public class NPCAction : Action
{
    /// <summary>
    /// A value of 1 plays the state "Action1".
    /// </summary>
    public int Action = 1;

    private NPC _npc;
    private bool _finished;
    

    public override void OnAwake()
    {
        _npc = gameObject.GetComponent<NPC>();
    }

    public override void OnStart()
    {
        StartCoroutine(DoAction());
    }

    public override TaskStatus OnUpdate()
    {
        if (_npc == null)
        {
            UnityEngine.Debug.LogError("NPCAction Action: NPC is null");
            return TaskStatus.Failure;
        }

        return !_finished ? TaskStatus.Running : TaskStatus.Success;
    }

    private IEnumerator DoAction()
    {
        // StartCoroutine runs this body up to its first yield straight away. The flag is therefore
        // cleared before the next OnUpdate, and a rerun cannot report Success left over from the
        // previous run.
        _finished = false;
        
        if(_npc != null)
            yield return StartCoroutine(_npc.PlayAnimation("Action" + Action));

        _finished = true;
    }
}



[TaskCategory("NPC")]
public class NPCMove : Action
{
    public SharedInt WaypointIndex;
    
    private NPC _npc;
    private bool _finished;
    

    public override void OnAwake()
    {
        _npc = gameObject.GetComponent<NPC>();
    }

    public override void OnStart()
    {
        StartCoroutine(DoMove());
    }

    public override TaskStatus OnUpdate()
    {
        if (_npc == null)
        {
            UnityEngine.Debug.LogError("NPCMove Action: NPC is null");
            return TaskStatus.Failure;
        }

        return !_finished ? TaskStatus.Running : TaskStatus.Success;
    }

    private IEnumerator DoMove()
    {
        _finished = false;
        
        if(_npc != null)
            yield return StartCoroutine(_npc.MoveToWaypoint(WaypointIndex.Value));

        _finished = true;
    }
}
