/// <summary>
/// Two stack sides, FIRST at 0 and SECOUND at 1.
/// </summary>
public enum TileStackSide
{
    FIRST,
    SECOUND
}
