/// <summary>
/// The actions a player can choose after placing a tile.
/// </summary>
public enum ActionType
{
    PutEmissary,
    UpgradeEmissaryToResearchStation,
    UpgradeResearchStationToSpaceStatcion,
    TradeOutpost,
    Teleport,
    Research
}
