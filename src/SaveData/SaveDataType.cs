namespace SaveData
{
    /// <summary>
    /// Where a save lives.
    /// </summary>
    public enum SaveDataType
    {
        Local,
        Cloud
    }
}
