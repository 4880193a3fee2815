/// <summary>
/// Two casting directions, left or right, with default enum values.
/// </summary>
public enum CastDirection
{
	Left,
	Right
}
