/*
 * A behaviour tree action that runs the owning Enemy along x towards RunTo until it is within a
 * random offset. It succeeds early when the Enemy is restricted or stunned, or when a wall blocks
 * the way.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class RunCloser : Action
{
    public float Offset = 1.5f;
    public SharedFloat RunTo;

    private float _appliedOffset;
    private Enemy _creature;


    public override void OnAwake()
    {
        _creature = Owner.GetComponent<Enemy>();
    }

    public override void OnStart()
    {
        // The stop distance is rolled once per start in the range 0 to Offset, so the stop point
        // varies between runs.
        _appliedOffset = Random.value*Offset;
    }

    public override TaskStatus OnUpdate()
    {
        // Speed is reset on every tick; it stays non-zero only on the Running path.
        _creature.CurrentSpeed = 0;

        if (_creature.RestrictionTrigger || _creature.Stunned)
        {
            return TaskStatus.Success;
        }

        float deltaPosition = RunTo.Value - _creature.transform.position.x;

        if (Mathf.Abs(deltaPosition) > _appliedOffset)
        {
            float speed = deltaPosition > 0 ? _creature.RunSpeed : _creature.RunSpeed*-1;

            float normSpeed = speed > 0 ? 1 : -1;
            // Maps direction -1 to 0 and +1 to 1 as a CastDirection value.
            if (_creature.CastWall((CastDirection) ((normSpeed + 1)/2)))
            {
                return TaskStatus.Success;
            }

            _creature.CurrentSpeed = speed;
            return TaskStatus.Running;
        }
        return TaskStatus.Success;
    }
}
