/// <summary>
/// Seven area positions, CENTER at 0 through BOTTOM at 6.
/// </summary>
public enum TileElementAreaType
{
    CENTER,
    TOP,
    LEFT,
    RIGHT,
    TOP_LEFT,
    TOP_RIGHT,
    BOTTOM
}
