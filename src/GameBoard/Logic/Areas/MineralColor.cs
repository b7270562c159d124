namespace GameBoard.Logic.Areas
{
    /// <summary>
    /// The colours a mineral can have; the value is the index in score summaries.
    /// </summary>
    public enum MineralColor
    {
        White,
        Red,
        Blue,
        Green,
        Yiellow
    }
}
