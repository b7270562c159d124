namespace GameBoard.Logic.Decks.Tile
{
    /// <summary>
    /// An edge of a tile's triangle cell.
    /// </summary>
    public enum EdgeType
    {
        TOP,
        LEFT,
        RIGHT
    }
}
