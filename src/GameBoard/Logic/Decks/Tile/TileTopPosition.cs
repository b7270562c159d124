namespace GameBoard.Logic.Decks.Tile
{
    /// <summary>
    /// The rotation of a tile on its cell; ORIGIN is the default. Saved by name.
    /// </summary>
    public enum TileTopPosition
    {
        ORIGIN,
        LEFT,
        RIGHT,
        UP
    }
}
