/*
 * An empty Behaviour Designer action that adds nothing to the base Action class.
 */
using BehaviorDesigner.Runtime.Tasks;

public class Walk : Action
{
}
