/// <summary>
/// Members are lower case; default(buttonType) is crystals.
/// </summary>
public enum buttonType
{
    crystals,
    teleport,
    area,
    exmitter
}
