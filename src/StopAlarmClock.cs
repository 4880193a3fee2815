/*
 * Behavior Designer task that stops the intro alarm and succeeds immediately.
 */
using BehaviorDesigner.Runtime.Tasks;

public class StopAlarmClock : Action
{
	public override TaskStatus OnUpdate()
	{
		GameIntro.StopAlarmClock();
		return TaskStatus.Success;
	}
}
