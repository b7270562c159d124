/*
 * Works out which tile sides and orientations fit an empty grid cell, and which areas next to it a
 * placement could close. The constructor reads the cell's three neighbours and classifies each
 * shared edge as Any, Planetary, Nebula or Space from the open connections of the board's areas.
 * GetMatchingMoves then tries a tile side in three orientations against those edge types through
 * CheckMatch. The two close-area queries use the same stored edge types, so they only reflect the
 * board as it was at the last Update call.
 */
using System.Linq;
using Assets.Scripts.Enums;
using Tile = GameBoard.Logic.Decks.Tile;

namespace GameBoard.Logic.PossibleMoves
{
    /// <summary>
    /// Candidate placement slot for one grid cell, holding the cell, its three neighbours and the
    /// edge type each neighbour demands.
    /// </summary>
    public class PossibleSlot
    {
        /// <summary>
        /// Edge types demanded by the neighbours; Any means that neighbour holds no tile, so any
        /// tile edge fits there.
        /// </summary>
        protected PossibleConnectionType ConnectionTop;
        protected PossibleConnectionType ConnectionRight;
        protected PossibleConnectionType ConnectionLeft;

        /// <summary>
        /// The cell a tile would be placed into; copied into every PossibleMove built here.
        /// </summary>
        internal GridCell Cell;

        /// <summary>
        /// On a rotated cell the left and right neighbours are swapped, so these hold neighbours as
        /// seen from the cell's own orientation rather than the grid's.
        /// </summary>
        private readonly GridCell _topNeighbour;
        private readonly GridCell _leftNeighbour;
        private readonly GridCell _rightNeighbour;

        /// <summary>
        /// Takes its neighbours from the cell and classifies all three edges at once; the Update
        /// methods dereference these neighbours without a null check, so the cell must have all
        /// three.
        /// </summary>
        public PossibleSlot(GridCell cell)
        {
            _topNeighbour = cell.TopNeighbor;
            _leftNeighbour = cell.IsRotated ? cell.RightNeighbor : cell.LeftNeighbor;
            _rightNeighbour = cell.IsRotated ? cell.LeftNeighbor : cell.RightNeighbor;
            Cell = cell;

            // Must run after the neighbour fields are set, because each Update method reads them.
            SetEdges();
        }

        private void SetEdges()
        {
            UpdateLeftEdge();
            UpdateRightEdge();
            UpdateTopEdge();
        }

        /// <summary>
        /// Classifies the left edge by asking whether the left neighbour's tile side still has an
        /// open right edge in some planetary or nebula area.
        /// </summary>
        public void UpdateLeftEdge()
        {
            var neighbour = _leftNeighbour;
            if (!neighbour.IsInUse)
            {
                ConnectionLeft = PossibleConnectionType.Any;
            }
            else
            {
                // The left neighbour touches this cell with its RIGHT edge, so the lookup pairs
                // that edge type with the neighbour's current tile side.
                var isPlanetary =
                    Board.AllPlanetaryAreas.Any(x =>
                        x.OpenConnections.Contains(new Areas.ConnectionPair{EdgeType=Tile.EdgeType.RIGHT,Side=neighbour.CurrentTileSide}));
                var isNebula =
                    Board.AllNebulaAreas.Any(x =>
                        x.OpenConnections.Contains(new Areas.ConnectionPair{EdgeType=Tile.EdgeType.RIGHT,Side=neighbour.CurrentTileSide}));

                // Planetary wins over nebula if both area lists hold the pair; when neither does,
                // the edge is treated as open Space.
                if (isPlanetary)
                {
                    ConnectionLeft = PossibleConnectionType.Planetary;
                }
                else if (isNebula)
                {
                    ConnectionLeft = PossibleConnectionType.Nebula;
                }
                else
                {
                    ConnectionLeft = PossibleConnectionType.Space;
                }
            }
        }

        /// <summary>
        /// Mirror of UpdateLeftEdge: the right neighbour touches this cell with its LEFT edge, and
        /// the same Planetary, Nebula, Space order applies.
        /// </summary>
        public void UpdateRightEdge()
        {
            var neighbour = _rightNeighbour;
            if (!neighbour.IsInUse)
            {
                ConnectionRight = PossibleConnectionType.Any;
            }
            else
            {
                var isPlanetary =
                    Board.AllPlanetaryAreas.Any(x =>
                        x.OpenConnections.Contains(new Areas.ConnectionPair{EdgeType=Tile.EdgeType.LEFT,Side=neighbour.CurrentTileSide}));
                var isNebula =
                    Board.AllNebulaAreas.Any(x =>
                        x.OpenConnections.Contains(new Areas.ConnectionPair{EdgeType=Tile.EdgeType.LEFT,Side=neighbour.CurrentTileSide}));

                if (isPlanetary)
                {
                    ConnectionRight = PossibleConnectionType.Planetary;
                }
                else if (isNebula)
                {
                    ConnectionRight = PossibleConnectionType.Nebula;
                }
                else
                {
                    ConnectionRight = PossibleConnectionType.Space;
                }
            }
        }

        /// <summary>
        /// Same classification for the top neighbour, looked up by the neighbour's TOP edge.
        /// </summary>
        public void UpdateTopEdge()
        {
            var neighbour = _topNeighbour;
            if (!neighbour.IsInUse)
            {
                ConnectionTop = PossibleConnectionType.Any;
            }
            else
            {
                var isPlanetary =
                    Board.AllPlanetaryAreas.Any(x =>
                        x.OpenConnections.Contains(new Areas.ConnectionPair{EdgeType=Tile.EdgeType.TOP,Side=neighbour.CurrentTileSide}));
                var isNebula =
                    Board.AllNebulaAreas.Any(x =>
                        x.OpenConnections.Contains(new Areas.ConnectionPair{EdgeType=Tile.EdgeType.TOP,Side=neighbour.CurrentTileSide}));

                if (isPlanetary)
                {
                    ConnectionTop = PossibleConnectionType.Planetary;
                }
                else if (isNebula)
                {
                    ConnectionTop = PossibleConnectionType.Nebula;
                }
                else
                {
                    ConnectionTop = PossibleConnectionType.Space;
                }
            }
        }

        /// <summary>
        /// Checks top, then right, then left, and returns true at the first in-use neighbour whose
        /// tile belongs to an area of the matching kind with exactly one open connection, since
        /// filling that last gap would close the area.
        /// </summary>
        public bool IsAnyNeighbourAreaPossibleToClose()
        {
            if (_topNeighbour != null &&
                _topNeighbour.IsInUse)
            {
                var tile = _topNeighbour.CurrentTileSide.Tile;
                if (ConnectionTop == PossibleConnectionType.Nebula)
                {
                    // An area with a single open connection has only this slot left to fill.
                    var items = Board.AllNebulaAreas.Where(y => y.OpenConnections.Count == 1);
                    if (items.Any(x => x.Tiles.Contains(tile)))
                    {
                        return true;
                    }
                }
                else if (ConnectionTop == PossibleConnectionType.Planetary)
                {
                    var items = Board.AllPlanetaryAreas.Where(y => y.OpenConnections.Count == 1);
                    if (items.Any(x => x.Tiles.Contains(tile)))
                    {
                        return true;
                    }
                }
                else if (ConnectionTop == PossibleConnectionType.Space)
                {
                    var items = Board.AllSpaceAreas.Where(y => y.OpenConnections.Count == 1);
                    if (items.Any(x => x.Tiles.Contains(tile)))
                    {
                        return true;
                    }
                }
            }

            if (_rightNeighbour != null &&
                _rightNeighbour.IsInUse)
            {
                var tile = _rightNeighbour.CurrentTileSide.Tile;
                if (ConnectionRight == PossibleConnectionType.Nebula)
                {
                    var items = Board.AllNebulaAreas.Where(y => y.OpenConnections.Count == 1);
                    if (items.Any(x => x.Tiles.Contains(tile)))
                    {
                        return true;
                    }
                }
                else if (ConnectionRight == PossibleConnectionType.Planetary)
                {
                    var items = Board.AllPlanetaryAreas.Where(y => y.OpenConnections.Count == 1);
                    if (items.Any(x => x.Tiles.Contains(tile)))
                    {
                        return true;
                    }
                }
                else
                {
                    // Any edge type other than Nebula or Planetary falls through to the space
                    // areas here, while the top check tests Space explicitly.
                    var items = Board.AllSpaceAreas.Where(y => y.OpenConnections.Count == 1);
                    if (items.Any(x => x.Tiles.Contains(tile)))
                    {
                        return true;
                    }
                }
            }

            if (_leftNeighbour != null &&
                _leftNeighbour.IsInUse)
            {
                var tile = _leftNeighbour.CurrentTileSide.Tile;
                if (ConnectionLeft == PossibleConnectionType.Nebula)
                {
                    var items = Board.AllNebulaAreas.Where(y => y.OpenConnections.Count == 1);
                    if (items.Any(x => x.Tiles.Contains(tile)))
                    {
                        return true;
                    }
                }
                else if (ConnectionLeft == PossibleConnectionType.Planetary)
                {
                    var items = Board.AllPlanetaryAreas.Where(y => y.OpenConnections.Count == 1);
                    if (items.Any(x => x.Tiles.Contains(tile)))
                    {
                        return true;
                    }
                }
                else
                {
                    var items = Board.AllSpaceAreas.Where(y => y.OpenConnections.Count == 1);
                    if (items.Any(x => x.Tiles.Contains(tile)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same test as IsAnyNeighbourAreaPossibleToClose, but gathers every matching area instead
        /// of stopping at the first.
        /// </summary>
        public System.Collections.Generic.List<Areas.IArea> GetNeighbourAreasPossibleToClose()
        {
            // Results are not de-duplicated: an area holding tiles of two neighbours, found
            // through both, is added twice.
            var result = new System.Collections.Generic.List<Areas.IArea>();

            if (_topNeighbour != null &&
                _topNeighbour.IsInUse)
            {
                var tile = _topNeighbour.CurrentTileSide.Tile;
                if (ConnectionTop == PossibleConnectionType.Nebula)
                {
                    result.AddRange(Board.AllNebulaAreas.Where(y => y.OpenConnections.Count == 1 && y.Tiles.Contains(tile)));
                }
                else if (ConnectionTop == PossibleConnectionType.Planetary)
                {
                    result.AddRange(Board.AllPlanetaryAreas.Where(y => y.OpenConnections.Count == 1 && y.Tiles.Contains(tile)));
                }
                else
                {
                    result.AddRange(Board.AllSpaceAreas.Where(y => y.OpenConnections.Count == 1 && y.Tiles.Contains(tile)));
                }
            }

            if (_rightNeighbour != null &&
                _rightNeighbour.IsInUse)
            {
                var tile = _rightNeighbour.CurrentTileSide.Tile;
                if (ConnectionRight == PossibleConnectionType.Nebula)
                {
                    result.AddRange(Board.AllNebulaAreas.Where(y => y.OpenConnections.Count == 1 && y.Tiles.Contains(tile)));
                }
                else if (ConnectionRight == PossibleConnectionType.Planetary)
                {
                    result.AddRange(Board.AllPlanetaryAreas.Where(y => y.OpenConnections.Count == 1 && y.Tiles.Contains(tile)));
                }
                else
                {
                    result.AddRange(Board.AllSpaceAreas.Where(y => y.OpenConnections.Count == 1 && y.Tiles.Contains(tile)));
                }
            }

            if (_leftNeighbour != null &&
                _leftNeighbour.IsInUse)
            {
                var tile = _leftNeighbour.CurrentTileSide.Tile;
                if (ConnectionLeft == PossibleConnectionType.Nebula)
                {
                    result.AddRange(Board.AllNebulaAreas.Where(y => y.OpenConnections.Count == 1 && y.Tiles.Contains(tile)));
                }
                else if (ConnectionLeft == PossibleConnectionType.Planetary)
                {
                    result.AddRange(Board.AllPlanetaryAreas.Where(y => y.OpenConnections.Count == 1 && y.Tiles.Contains(tile)));
                }
                else
                {
                    result.AddRange(Board.AllSpaceAreas.Where(y => y.OpenConnections.Count == 1 && y.Tiles.Contains(tile)));
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a move for this slot and tile side, recording each orientation (ORIGIN, LEFT,
        /// RIGHT) whose three edges all fit the neighbours.
        /// </summary>
        public PossibleMove GetMatchingMoves(Tile.TileSide tileSide)
        {
            var move = new PossibleMove
            {
                Cell = Cell,
                NewTile = tileSide,
                TopPositions = new System.Collections.Generic.List<Tile.TileTopPosition>()
            };

            CheckTopTilePosition(tileSide, move);
            CheckLeftTilePosition(tileSide, move);
            CheckRightTilePosition(tileSide, move);

            // No orientation fits, so the caller gets null rather than an empty move.
            if (move.TopPositions.Count == 0)
            {
                return null;
            }
            return move;
        }

        /// <summary>
        /// ORIGIN orientation: the tile's top edge faces the top neighbour and its side edges face
        /// the side neighbours.
        /// </summary>
        private void CheckTopTilePosition(Tile.TileSide tileSide, PossibleMove move)
        {
            const Tile.TileTopPosition position = Tile.TileTopPosition.ORIGIN;
            var isNebula = tileSide.TopNebula;
            var isConnection = tileSide.TopConnection;
            // A rotated cell mirrors the tile, so its left and right edge flags trade places just
            // as the neighbours did in the constructor.
            var isLeftNebula = Cell.IsRotated ? tileSide.RightNebula : tileSide.LeftNebula;
            var isRightNebula = Cell.IsRotated ? tileSide.LeftNebula : tileSide.RightNebula;
            var isLeftConnection = Cell.IsRotated ? tileSide.RightConnection : tileSide.LeftConnection;
            var isRightConnection = Cell.IsRotated ? tileSide.LeftConnection : tileSide.RightConnection;

            var result = CheckMatch(
                isLeftNebula, isRightNebula,
                isNebula,
                isConnection,
                isLeftConnection, isRightConnection);

            if (result)
            {
                move.TopPositions.Add(position);
            }
        }

        /// <summary>
        /// LEFT orientation: the tile's top edge faces the left neighbour, the right edge (left
        /// when rotated) faces the top neighbour, and the remaining side edge faces the right
        /// neighbour.
        /// </summary>
        private void CheckLeftTilePosition(Tile.TileSide tileSide, PossibleMove move)
        {
            const Tile.TileTopPosition position = Tile.TileTopPosition.LEFT;
            var isNebula = Cell.IsRotated ? tileSide.LeftNebula : tileSide.RightNebula;
            var isRightNebula = Cell.IsRotated ? tileSide.RightNebula : tileSide.LeftNebula;
            var isConnection = Cell.IsRotated ? tileSide.LeftConnection : tileSide.RightConnection;
            var isLeftNebula = tileSide.TopNebula;
            var isRightConnection = Cell.IsRotated ? tileSide.RightConnection : tileSide.LeftConnection;
            var isLeftConnection = tileSide.TopConnection;

            var result = CheckMatch(
                isLeftNebula, isRightNebula,
                isNebula,
                isConnection,
                isLeftConnection, isRightConnection);

            if (result)
            {
                move.TopPositions.Add(position);
            }
        }

        /// <summary>
        /// RIGHT orientation: the tile's top edge faces the right neighbour, the left edge (right
        /// when rotated) faces the top neighbour, and the other side edge faces the left neighbour.
        /// </summary>
        private void CheckRightTilePosition(Tile.TileSide tileSide, PossibleMove move)
        {
            const Tile.TileTopPosition position = Tile.TileTopPosition.RIGHT;
            var isConnection = Cell.IsRotated ? tileSide.RightConnection : tileSide.LeftConnection;
            var isLeftConnection = Cell.IsRotated ? tileSide.LeftConnection : tileSide.RightConnection;
            var isRightConnection = tileSide.TopConnection;
            var isLeftNebula = Cell.IsRotated ? tileSide.LeftNebula : tileSide.RightNebula;
            var isNebula = Cell.IsRotated ? tileSide.RightNebula : tileSide.LeftNebula;
            var isRightNebula = tileSide.TopNebula;

            var result = CheckMatch(
                isLeftNebula, isRightNebula,
                isNebula,
                isConnection,
                isLeftConnection, isRightConnection);

            if (result)
            {
                move.TopPositions.Add(position);
            }
        }

        /// <summary>
        /// Parameters name the edge of the slot each tile flag will face: left goes to
        /// ConnectionLeft, right to ConnectionRight, top to ConnectionTop.
        /// </summary>
        private bool CheckMatch(
            bool leftNebula,
            bool rightNebula,
            bool topNebula,
            bool topConnection,
            bool leftConnection,
            bool rightConnection)
        {
            // Each flag records one fitted edge, but left is set from ConnectionTop and top from
            // ConnectionLeft; since all three must be true, only each connection's pairing with
            // its parameters matters.
            var top = false;
            var right = false;
            var left = false;

            // An empty neighbour accepts anything, so its edge is satisfied before any tile flag
            // is looked at.
            if (ConnectionTop == PossibleConnectionType.Any)
            {
                left = true;
            }

            if (ConnectionLeft == PossibleConnectionType.Any)
            {
                top = true;
            }

            if (ConnectionRight == PossibleConnectionType.Any)
            {
                right = true;
            }


            // A nebula neighbour needs a nebula edge on the tile; a tile edge that lacks it leaves
            // the flag false.
            if (ConnectionLeft == PossibleConnectionType.Nebula)
            {
                if (leftNebula)
                {
                    top = true;
                }
            }

            if (ConnectionRight == PossibleConnectionType.Nebula)
            {
                if (rightNebula)
                {
                    right = true;
                }
            }

            if (ConnectionTop == PossibleConnectionType.Nebula)
            {
                if (topNebula)
                {
                    left = true;
                }
            }

            // A planetary neighbour needs the tile's connection flag on that edge; the nebula flag
            // is not checked here.
            if (ConnectionTop == PossibleConnectionType.Planetary)
            {
                if (topConnection)
                {
                    left = true;
                }
            }

            if (ConnectionLeft == PossibleConnectionType.Planetary)
            {
                if (leftConnection)
                {
                    top = true;
                }
            }

            if (ConnectionRight == PossibleConnectionType.Planetary)
            {
                if (rightConnection)
                {
                    right = true;
                }
            }
            // A space neighbour needs an edge that is neither a connection nor a nebula.
            if (ConnectionTop == PossibleConnectionType.Space)
            {
                if (!topConnection && !topNebula)
                {
                    left = true;
                }
            }

            if (ConnectionLeft == PossibleConnectionType.Space)
            {
                if (!leftConnection && !leftNebula)
                {
                    top = true;
                }
            }

            if (ConnectionRight == PossibleConnectionType.Space)
            {
                if (!rightConnection && !rightNebula)
                {
                    right = true;
                }
            }
            // Example with an unrotated cell: top empty, left Nebula, right Space, and a tile with
            // only LeftNebula set. ORIGIN passes because the left edge is a nebula and the right
            // edge is plain. LEFT fails because TopNebula faces the nebula neighbour, and RIGHT
            // fails because RightNebula faces it, so TopPositions holds only ORIGIN.
            return left && top && right;
        }
    }
}
