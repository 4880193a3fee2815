/// <summary>
/// Broad item categories with explicit numeric values; None is zero.
/// </summary>
public enum BaseItemType
{
    None = 0,
    Usable = 1000,
    Garbage = 3000,
    QuestItem = 5000,
    Weapon = 5001
}
