namespace SaveData
{
    /// <summary>
    /// The local save slots for a board.
    /// </summary>
    public enum SaveType
    {
        CampaignGame,
        LocalGame
    }
}
