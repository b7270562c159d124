namespace GameBoard.Logic.Areas
{
    /// <summary>
    /// The shape of an area node: one edge, two edges, three edges, or an isolated tile.
    /// </summary>
    public enum AreaElementType
    {
        Terminal,
        Extension,
        Fork,
        Singleton
    }
}
