/// <summary>
/// Ambient theme choices: indoor, outdoor, two additional themes, or none.
/// </summary>
public enum AmbientThemeType
{
    Indoor,
    Outdoor,
    Additional1,
    Additional2,
    None
}
