/// <summary>
/// Defines tile sides
/// </summary>
public enum TileSideType
{
    /// <summary>
    /// Side_A is 0 and so the default side.
    /// </summary>
    Side_A,
    Side_B
}
