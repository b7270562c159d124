/*
 * Holds one candidate placement: a cell, a checked neighbor cell, a tile side and a rotation list.
 */
using System.Collections.Generic;

using GameBoard.Logic.Decks.Tile;

namespace GameBoard.Logic
{
    public class PossibleMove 
    {
		public List<TileTopPosition> TopPositions;

		public GridCell Cell;
		public GridCell CheckedNeighborCell;

		public TileSide NewTile;
    }
}
