/// <summary>
/// Two placements, TOP at 0, the default, and BOTTOM at 1.
/// </summary>
public enum iAdGravity
{
	TOP,
	BOTTOM
}
