/*
 * Behavior tree action that walks a creature, or the player, to a target object's x position plus
 * an offset, and can hold the tree as Running until the walk coroutine completes.
 */
using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("Level Logic")]
public class MoveCreatureTo : Action
{
    public bool WaitTillFinished;
    
    public bool KeepInputDisabled;
    
	public SharedGameObject CreatureGO;
    public bool MovePlayer;

    public SharedGameObject MoveTo;
	
	public float OffsetX;
	public SharedFloat SharedOffsetX;
	public bool UseShared;

    private bool _finished;
	private Creature _creature;

    public override void OnStart()
    {
        _finished = false;

        // With MovePlayer set, CreatureGO is ignored; otherwise the Creature is looked up among
        // that object's children.
        _creature = MovePlayer ? GameManager.Player : CreatureGO.Value.GetComponentInChildren<Creature>();

        StartCoroutine(MoveToX());
    }

    

    IEnumerator MoveToX()
    {
        // The target x is read once at start, for example MoveTo at x=4 with an offset of -1.5
        // gives 2.5.
        yield return StartCoroutine(_creature.GoToX(MoveTo.Value.transform.position.x + (UseShared?SharedOffsetX.Value:OffsetX),KeepInputDisabled));
        _finished = true;
    }

    public override TaskStatus OnUpdate()
    {
        // Without WaitTillFinished the task succeeds on its first update while the creature keeps
        // walking.
        if (WaitTillFinished && !_finished)
            return TaskStatus.Running;

        return TaskStatus.Success;
    }

   
}
