namespace GameBoard.Logic.Areas
{
    using System;
    using Decks.Tile;

    /// <summary>
    /// An open edge of an area: the edge of a placed tile side that has no neighbour yet. Two
    /// pairs are equal when they name the same side and edge.
    /// </summary>
    public struct ConnectionPair : IEquatable<ConnectionPair>
    {
        public EdgeType EdgeType { get; set; }

        public TileSide Side { get; set; }

        public bool Equals(ConnectionPair other)
        {
            return EdgeType == other.EdgeType && ReferenceEquals(Side, other.Side);
        }

        public override bool Equals(object obj)
        {
            return obj is ConnectionPair && Equals((ConnectionPair)obj);
        }

        public override int GetHashCode()
        {
            return ((int)EdgeType * 397) ^ (Side == null ? 0 : Side.GetHashCode());
        }
    }
}
