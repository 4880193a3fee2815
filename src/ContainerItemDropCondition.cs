/// <summary>
/// Four named conditions that govern when a container drops an item.
/// </summary>
public enum ContainerItemDropCondition
{
    Always,
    IfNeeded,
    IfReallyNeeded,
    IfNotTooMuch
}
