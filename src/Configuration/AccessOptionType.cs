namespace Configuration
{
    /// <summary>
    /// Describe the content relates to player profile
    /// </summary>
    public enum AccessOptionType
    {
        /// <summary>
        /// Ranges are 1 to 4, 11 to 13 and 101 to 104; 0 matches no member.
        /// </summary>
        AllContent = 1,
        Multiplayer,
        AdditionalPlayers,
        Campaign1,
        AI1=11,
        AI2,
        AI3,
        Avatar1=101,
        Avatar2,
        Avatar3,
        Avatar4
    }
}
