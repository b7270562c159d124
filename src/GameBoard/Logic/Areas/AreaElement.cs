/*
 * Models one placed tile as a node of an area graph. Each element links to up to three neighbours
 * (left, right, top) and keeps three flags saying whether the area carries on across each of those
 * sides. The Connect methods wire neighbours in both directions. The Set methods fill the flags
 * from the tile's current side, turning the side's own top, left and right edges into board-facing
 * directions by the tile's TopRotation and its cell's IsRotated flag. Every Set method overwrites
 * the same three flags, so read them after the Set method for the area kind being traced and
 * before calling another one.
 */
namespace GameBoard.Logic.Areas
{
    using GameBoard.Logic.Decks.Tile;

    /// <summary>
    /// Has exactly three sides, left, right and top; there is no bottom link or flag anywhere in
    /// the class.
    /// </summary>
    public class AreaElement
    {
        /// <summary>
        /// Neighbour across the left side. ConnectLeft and ConnectRight keep it paired with that
        /// neighbour's Right field.
        /// </summary>
        public AreaElement Left;

        public AreaElement Right;

        /// <summary>
        /// Top neighbours point at each other through Top on both ends, because ConnectTop sets the
        /// same field on both elements.
        /// </summary>
        public AreaElement Top;

        /// <summary>
        /// The side flags are written only by the Set methods below. Until one of them runs, they
        /// keep the default false.
        /// </summary>
        public bool ConnectionLeft;

        public bool ConnectionRight;

        public bool ConnectionTop;
        /// <summary>
        /// Source of the side data and rotation read by every Set method. It and its Cell must be
        /// assigned before any of them is called, since each one dereferences both straight away.
        /// </summary>
        public Tile ActualTile;
        public AreaElementType ElementType;

        /// <summary>
        /// Sets Top on both elements, so A.ConnectTop(B) and B.ConnectTop(A) leave the same links.
        /// </summary>
        public void ConnectTop(AreaElement element)
        {
            element.Top = this;
            this.Top = element;
        }

        /// <summary>
        /// Makes element the left neighbour of this one and this the right neighbour of element, so
        /// the pair reads consistently from either end.
        /// </summary>
        public void ConnectLeft(AreaElement element)
        {
            element.Right = this;
            this.Left = element;
        }

        /// <summary>
        /// Mirror of ConnectLeft: a.ConnectRight(b) leaves the same links as b.ConnectLeft(a).
        /// </summary>
        public void ConnectRight(AreaElement element)
        {
            element.Left = this;
            this.Right = element;
        }

        /// <summary>
        /// Copies the side's nebula edges into the board-facing flags, so a flag is true where
        /// nebula touches that side. A TopRotation other than the three handled values leaves the
        /// flags as they were.
        /// </summary>
        public void SetElementsNebulaConnectionsFields()
        {
            var tile = this.ActualTile;

            // The rotated mapping equals the unrotated one below with the side's left and right
            // edges swapped. For example, ORIGIN here sends LeftNebula to ConnectionRight and
            // RightNebula to ConnectionLeft.
            if (tile.Cell.IsRotated)
            {
                if (tile.TopRotation == TileTopPosition.ORIGIN)
                {
                    this.ConnectionTop = tile.CurrentSideOnBoard.TopNebula;
                    this.ConnectionRight = tile.CurrentSideOnBoard.LeftNebula;
                    this.ConnectionLeft = tile.CurrentSideOnBoard.RightNebula;
                }

                if (tile.TopRotation == TileTopPosition.LEFT)
                {
                    this.ConnectionTop = tile.CurrentSideOnBoard.LeftNebula;
                    this.ConnectionRight = tile.CurrentSideOnBoard.RightNebula;
                    this.ConnectionLeft = tile.CurrentSideOnBoard.TopNebula;
                }

                if (tile.TopRotation == TileTopPosition.RIGHT)
                {
                    this.ConnectionTop = tile.CurrentSideOnBoard.RightNebula;
                    this.ConnectionRight = tile.CurrentSideOnBoard.TopNebula;
                    this.ConnectionLeft = tile.CurrentSideOnBoard.LeftNebula;
                }

            }
            else
            {
                // Unrotated cells turn the edges cyclically. ORIGIN is the identity, LEFT moves
                // each edge one step one way and RIGHT moves it the other way.
                if (tile.TopRotation == TileTopPosition.ORIGIN)
                {
                    this.ConnectionTop = tile.CurrentSideOnBoard.TopNebula;
                    this.ConnectionRight = tile.CurrentSideOnBoard.RightNebula;
                    this.ConnectionLeft = tile.CurrentSideOnBoard.LeftNebula;
                }

                // Example: with only RightNebula true and TopRotation LEFT, the result is
                // ConnectionTop true while ConnectionRight and ConnectionLeft are false.
                if (tile.TopRotation == TileTopPosition.LEFT)
                {
                    this.ConnectionTop = tile.CurrentSideOnBoard.RightNebula;
                    this.ConnectionRight = tile.CurrentSideOnBoard.LeftNebula;
                    this.ConnectionLeft = tile.CurrentSideOnBoard.TopNebula;
                }

                if (tile.TopRotation == TileTopPosition.RIGHT)
                {
                    this.ConnectionTop = tile.CurrentSideOnBoard.LeftNebula;
                    this.ConnectionRight = tile.CurrentSideOnBoard.TopNebula;
                    this.ConnectionLeft = tile.CurrentSideOnBoard.RightNebula;
                }
            }
        }

        /// <summary>
        /// Uses the same edge mapping as the nebula method but negates every value. Open space
        /// therefore connects exactly across the sides where nebula does not, and an edge with
        /// nebula blocks the space area there.
        /// </summary>
        public void SetElementsSpaceConnectionsFieldsByNebulaDivide()
        {
            var tile = this.ActualTile;

            if (tile.Cell.IsRotated)
            {
                if (tile.TopRotation == TileTopPosition.ORIGIN)
                {
                    this.ConnectionTop = !tile.CurrentSideOnBoard.TopNebula;
                    this.ConnectionRight = !tile.CurrentSideOnBoard.LeftNebula;
                    this.ConnectionLeft = !tile.CurrentSideOnBoard.RightNebula;
                }

                if (tile.TopRotation == TileTopPosition.LEFT)
                {
                    this.ConnectionTop = !tile.CurrentSideOnBoard.LeftNebula;
                    this.ConnectionRight = !tile.CurrentSideOnBoard.RightNebula;
                    this.ConnectionLeft = !tile.CurrentSideOnBoard.TopNebula;
                }

                if (tile.TopRotation == TileTopPosition.RIGHT)
                {
                    this.ConnectionTop = !tile.CurrentSideOnBoard.RightNebula;
                    this.ConnectionRight = !tile.CurrentSideOnBoard.TopNebula;
                    this.ConnectionLeft = !tile.CurrentSideOnBoard.LeftNebula;
                }

            }
            else
            {
                if (tile.TopRotation == TileTopPosition.ORIGIN)
                {
                    this.ConnectionTop = !tile.CurrentSideOnBoard.TopNebula;
                    this.ConnectionRight = !tile.CurrentSideOnBoard.RightNebula;
                    this.ConnectionLeft = !tile.CurrentSideOnBoard.LeftNebula;
                }

                if (tile.TopRotation == TileTopPosition.LEFT)
                {
                    this.ConnectionTop = !tile.CurrentSideOnBoard.RightNebula;
                    this.ConnectionRight = !tile.CurrentSideOnBoard.LeftNebula;
                    this.ConnectionLeft = !tile.CurrentSideOnBoard.TopNebula;
                }

                if (tile.TopRotation == TileTopPosition.RIGHT)
                {
                    this.ConnectionTop = !tile.CurrentSideOnBoard.LeftNebula;
                    this.ConnectionRight = !tile.CurrentSideOnBoard.TopNebula;
                    this.ConnectionLeft = !tile.CurrentSideOnBoard.RightNebula;
                }
            }
        }

        /// <summary>
        /// Uses the same mapping on the gas edges, negated, so space connects where there is no
        /// gas. The rotated branch again equals the unrotated one with left and right swapped.
        /// </summary>
        public void SetElementsSpaceConnectionsFieldsByGasDivide(bool terminal = false)
        {
            var tile = this.ActualTile;

            if (tile.Cell.IsRotated)
            {
                if (tile.TopRotation == TileTopPosition.ORIGIN)
                {
                    this.ConnectionTop = !tile.CurrentSideOnBoard.TopGas;
                    this.ConnectionRight = !tile.CurrentSideOnBoard.LeftGas;
                    this.ConnectionLeft = !tile.CurrentSideOnBoard.RightGas;
                }

                if (tile.TopRotation == TileTopPosition.LEFT)
                {
                    this.ConnectionTop = !tile.CurrentSideOnBoard.LeftGas;
                    this.ConnectionRight = !tile.CurrentSideOnBoard.RightGas;
                    this.ConnectionLeft = !tile.CurrentSideOnBoard.TopGas;
                }

                if (tile.TopRotation == TileTopPosition.RIGHT)
                {
                    this.ConnectionTop = !tile.CurrentSideOnBoard.RightGas;
                    this.ConnectionRight = !tile.CurrentSideOnBoard.TopGas;
                    this.ConnectionLeft = !tile.CurrentSideOnBoard.LeftGas;
                }
            }
            else
            {
                if (tile.TopRotation == TileTopPosition.ORIGIN)
                {
                    this.ConnectionTop = !tile.CurrentSideOnBoard.TopGas;
                    this.ConnectionRight = !tile.CurrentSideOnBoard.RightGas;
                    this.ConnectionLeft = !tile.CurrentSideOnBoard.LeftGas;
                }

                if (tile.TopRotation == TileTopPosition.LEFT)
                {
                    this.ConnectionTop = !tile.CurrentSideOnBoard.RightGas;
                    this.ConnectionRight = !tile.CurrentSideOnBoard.LeftGas;
                    this.ConnectionLeft = !tile.CurrentSideOnBoard.TopGas;
                }

                if (tile.TopRotation == TileTopPosition.RIGHT)
                {
                    this.ConnectionTop = !tile.CurrentSideOnBoard.LeftGas;
                    this.ConnectionRight = !tile.CurrentSideOnBoard.TopGas;
                    this.ConnectionLeft = !tile.CurrentSideOnBoard.RightGas;
                }
            }

            // Terminal undoes the negation, so the flags equal the mapped gas edges themselves.
            // Example: unrotated ORIGIN with TopGas true first gives ConnectionTop false, and
            // terminal turns it back to true.
            if (terminal)
            {
                this.ConnectionTop = !this.ConnectionTop;
                this.ConnectionLeft = !this.ConnectionLeft;
                this.ConnectionRight = !this.ConnectionRight;
            }
        }

        /// <summary>
        /// Copies the side's planetary edge connections unchanged, through the same rotation
        /// mapping as the nebula method.
        /// </summary>
        public void SetElementsPlanetaryConnectionFields()
        {
            var tile = this.ActualTile;

            if (tile.Cell.IsRotated)
            {
                if (tile.TopRotation == TileTopPosition.ORIGIN)
                {
                    this.ConnectionTop = tile.CurrentSideOnBoard.TopConnection;
                    this.ConnectionRight = tile.CurrentSideOnBoard.LeftConnection;
                    this.ConnectionLeft = tile.CurrentSideOnBoard.RightConnection;
                }

                if (tile.TopRotation == TileTopPosition.LEFT)
                {
                    this.ConnectionTop = tile.CurrentSideOnBoard.LeftConnection;
                    this.ConnectionRight = tile.CurrentSideOnBoard.RightConnection;
                    this.ConnectionLeft = tile.CurrentSideOnBoard.TopConnection;
                }

                if (tile.TopRotation == TileTopPosition.RIGHT)
                {
                    this.ConnectionTop = tile.CurrentSideOnBoard.RightConnection;
                    this.ConnectionRight = tile.CurrentSideOnBoard.TopConnection;
                    this.ConnectionLeft = tile.CurrentSideOnBoard.LeftConnection;
                }
            }
            else
            {
                if (tile.TopRotation == TileTopPosition.ORIGIN)
                {
                    this.ConnectionTop = tile.CurrentSideOnBoard.TopConnection;
                    this.ConnectionRight = tile.CurrentSideOnBoard.RightConnection;
                    this.ConnectionLeft = tile.CurrentSideOnBoard.LeftConnection;
                }

                if (tile.TopRotation == TileTopPosition.LEFT)
                {
                    this.ConnectionTop = tile.CurrentSideOnBoard.RightConnection;
                    this.ConnectionRight = tile.CurrentSideOnBoard.LeftConnection;
                    this.ConnectionLeft = tile.CurrentSideOnBoard.TopConnection;
                }

                if (tile.TopRotation == TileTopPosition.RIGHT)
                {
                    this.ConnectionTop = tile.CurrentSideOnBoard.LeftConnection;
                    this.ConnectionRight = tile.CurrentSideOnBoard.TopConnection;
                    this.ConnectionLeft = tile.CurrentSideOnBoard.RightConnection;
                }
            }
        }

        /// <summary>
        /// For sides that describe connections between pairs of edges rather than single edges. An
        /// edge counts as connected when any pair using it is set, and the result then goes through
        /// the usual rotation mapping.
        /// </summary>
        public void SetElementsPlanetaryConnectionFieldsForPlanetWithExtension(bool planet = false)
        {
            var tile = this.ActualTile;

            if (tile.Cell.IsRotated)
            {
                if (tile.TopRotation == TileTopPosition.ORIGIN)
                {
                    this.ConnectionTop = this.IsTopConnection(tile);
                    this.ConnectionRight = this.IsLeftConnection(tile);
                    this.ConnectionLeft = this.IsRightConnection(tile);
                }

                if (tile.TopRotation == TileTopPosition.LEFT)
                {
                    this.ConnectionTop = this.IsLeftConnection(tile);
                    this.ConnectionRight = this.IsRightConnection(tile);
                    this.ConnectionLeft = this.IsTopConnection(tile);
                }

                if (tile.TopRotation == TileTopPosition.RIGHT)
                {
                    this.ConnectionTop = this.IsRightConnection(tile);
                    this.ConnectionRight = this.IsTopConnection(tile);
                    this.ConnectionLeft = this.IsLeftConnection(tile);
                }
            }
            else
            {
                if (tile.TopRotation == TileTopPosition.ORIGIN)
                {
                    this.ConnectionTop = this.IsTopConnection(tile);
                    this.ConnectionRight = this.IsRightConnection(tile);
                    this.ConnectionLeft = this.IsLeftConnection(tile);
                }

                if (tile.TopRotation == TileTopPosition.LEFT)
                {
                    this.ConnectionTop = this.IsRightConnection(tile);
                    this.ConnectionRight = this.IsLeftConnection(tile);
                    this.ConnectionLeft = this.IsTopConnection(tile);
                }

                if (tile.TopRotation == TileTopPosition.RIGHT)
                {
                    this.ConnectionTop = this.IsLeftConnection(tile);
                    this.ConnectionRight = this.IsTopConnection(tile);
                    this.ConnectionLeft = this.IsRightConnection(tile);
                }
            }

            // Planet inverts all three flags after the mapping. Example: only ConnectionTopRight
            // set on an unrotated ORIGIN tile gives top true, right true and left false; with
            // planet it gives top false, right false and left true.
            if (planet)
            {
                this.ConnectionTop = !this.ConnectionTop;
                this.ConnectionLeft = !this.ConnectionLeft;
                this.ConnectionRight = !this.ConnectionRight;
            }
        }

        /// <summary>
        /// The top edge is in use when the pair joining it to either the right or the left edge is
        /// set.
        /// </summary>
        private bool IsTopConnection(Tile tile)
        {
            var actualTileSide = tile.CurrentSideOnBoard;

            return actualTileSide.ConnectionTopRight || actualTileSide.ConnectionTopleft;
        }

        /// <summary>
        /// The right edge is in use when its pair with the top or with the left edge is set.
        /// </summary>
        private bool IsRightConnection(Tile tile)
        {
            var actualTileSide = tile.CurrentSideOnBoard;

            return actualTileSide.ConnectionTopRight || actualTileSide.ConnectionLeftRight;
        }

        /// <summary>
        /// The left edge is in use when its pair with the right or with the top edge is set. If all
        /// three pair flags are false, all three helpers return false.
        /// </summary>
        private bool IsLeftConnection(Tile tile)
        {
            var actualTileSide = tile.CurrentSideOnBoard;

            return actualTileSide.ConnectionLeftRight || actualTileSide.ConnectionTopleft;
        }
    }
}
