/// <summary>
/// Five kinds of damage, listed with default zero-based enum values.
/// </summary>
public enum DamageType
{
    Bullet,
    Mlee,
    Hit,
    Fall,
    Explosion
}
