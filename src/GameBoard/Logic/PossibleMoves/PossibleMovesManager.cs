/*
 * Keeps one shared list of empty grid cells beside placed tiles, each wrapped as a PossibleSlot.
 * After each placement, RefreshPossibleMovesListAfterTilePlacement drops the filled cell's slot
 * and adds or updates slots for its free top, left and right neighbours. GetPossibleCellsToPut
 * then asks every slot whether a given tile side fits there. Clear empties the list.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extensions;
using GameBoard.Logic.Decks.Tile;

namespace GameBoard.Logic.PossibleMoves
{
    public class PossibleMovesManager
    {
        /// <summary>
        /// Created lazily on the first Instance access; the getter uses no locking.
        /// </summary>
        private static PossibleMovesManager _instance;
        private readonly List<PossibleSlot> _slots;

        private PossibleMovesManager()
        {
            _slots = new List<PossibleSlot>();
        }

        public static PossibleMovesManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PossibleMovesManager();
                }
                return _instance;
            }
        }


        public void Clear()
        {
            _slots.Clear();
        }

        public void RefreshPossibleMovesListAfterTilePlacement(Tile tile)
        {
            var cell = tile.Cell;
            // If no slot exists for this cell, Remove gets null, finds nothing and leaves the list
            // unchanged.
            _slots.Remove(_slots.FirstOrDefault(x => x.Cell == cell));
            var top = cell.TopNeighbor;
            // On a rotated cell the left and right neighbours swap, so left and right follow the
            // tile's orientation.
            var left = cell.IsRotated ? cell.RightNeighbor : cell.LeftNeighbor;
            var right = cell.IsRotated ? cell.LeftNeighbor : cell.RightNeighbor;
            if (!top.IsInUse)
            {
                var slot = _slots.FirstOrDefault(x => x.Cell == top);
                if (slot == null)
                {
                    slot = new PossibleSlot(top);
                    _slots.Add(slot);
                }
                else
                {
                    // An existing slot is refreshed instead of a second slot being added for the
                    // same cell.
                    slot.UpdateTopEdge();
                }
            }
            if (!left.IsInUse)
            {
                var slot = _slots.FirstOrDefault(x => x.Cell == left);
                if (slot == null)
                {
                    slot = new PossibleSlot(left);
                    _slots.Add(slot);
                }
                else
                {
                    // The left neighbour's slot gets its right edge refreshed, the edge it shares
                    // with the placed tile; the right neighbour below mirrors this.
                    slot.UpdateRightEdge();
                }
            }
            if (!right.IsInUse)
            {
                var slot = _slots.FirstOrDefault(x => x.Cell == right);
                if (slot == null)
                {
                    slot = new PossibleSlot(right);
                    _slots.Add(slot);
                }
                else
                {
                    slot.UpdateLeftEdge();
                }
            }
        }

        public List<PossibleMove> GetPossibleCellsToPut(TileSide newTile)
        {
            var matchingMoves = new List<PossibleMove>();
            for (var i = 0; i < _slots.Count; i++)
            {
                // A null result means the tile fits nowhere in that slot, so the returned list can
                // be empty.
                var move = _slots[i].GetMatchingMoves(newTile);
                if (move != null)
                    matchingMoves.Add(move);
            }
            return matchingMoves;
        }

        public List<GridCell> GetAllPossibleCells()
        {
            var cells = new List<GridCell>();
            cells.AddRangeDistinct(_slots.Select(x => x.Cell));
            return cells;
        }

        public List<PossibleSlot> GetAllPossibleSlots()
        {
            // The list is copied, so callers cannot add or remove slots, though the slot objects
            // are shared.
            return new List<PossibleSlot>(_slots);
        }
    }
}
