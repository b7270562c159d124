namespace SaveData
{
    /// <summary>
    /// How a save's time stamp compares with its counterpart's.
    /// </summary>
    public enum CompareResultType
    {
        NotExists,
        Older,
        Newest,
        Same
    }
}
