/// <summary>
/// Defines all tiles elements types
/// </summary>
public enum TileElementType
{
    /// <summary>
    /// Values are explicit and out of order; 0 to 14 are all taken, so the next free is 15.
    /// </summary>
    BACKGROUND = 0,
    NEBULA = 1,
    NEBULA_DETAILS = 11,
    GAS = 2,
    CONNECTION = 3,
    CONNECTION_PLANET = 9,
    PLANET = 4,
    PLANET_MINI = 10,
    EXMITTER = 5,
    TRADE_OUTPOST = 6,
    TELEPORT = 7,
    EXTRACTOR = 8,
    WORMHOLE = 12,
    SUN = 13,
    CRYSTAL = 14
}
