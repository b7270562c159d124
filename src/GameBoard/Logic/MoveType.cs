namespace GameBoard.Logic
{
    /// <summary>
    /// The kind of a recorded move. Saved by name.
    /// </summary>
    public enum MoveType
    {
        None,
        NewTileInPreviewOnBoard,
        NewTileOnBoard,
        NewEmissaryOnBoard,
        Teleport,
        Research,
        UpgradeEmissaryToResearchStation,
        UpgradeResearchStationToSpaceStation,
        AreaCloseScore,
        CollectMinerals,
        ReturnEmissary,
        TradeOutpost
    }
}
