/// <summary>
/// The kind of an area on the board. Saved by name.
/// </summary>
public enum AreaType
{
    Nebula,
    Planetary,
    OuterSpace
}
