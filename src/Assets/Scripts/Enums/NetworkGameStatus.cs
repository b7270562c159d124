namespace Assets.Scripts.Enums
{
    /// <summary>
    /// Defines network game status
    /// </summary>
    public enum NetworkGameStatus
    {
        /// <summary>
        /// Numbering starts at 1, so default(NetworkGameStatus) is 0 and matches no member.
        /// </summary>
        PendingPlayerAcceptance=1,
        PendingOpponentAcceptance=2,
        PlayersTurn=3,
        OpponentsTurn=4
    }
}
