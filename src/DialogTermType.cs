/// <summary>
/// Four roles a dialog term can play: player messages or variants.
/// </summary>
public enum DialogTermType
{
    MessageFromPlayer,
    MessageToPlayer,
    FirstVariant,
    SecondVariant
}
