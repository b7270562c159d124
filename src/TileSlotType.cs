/// <summary>
/// Defines corners and sides of hexagonal tile
/// </summary>
public enum TileSlotType
{
    /// <summary>
    /// Implicit from TopRight at 0; Center is 3, unlike TileElementAreaType.CENTER at 0.
    /// </summary>
    TopRight,
    TopLeft,
    Bottom,
    Center, 
    Top,
    Left, 
    Right
}
