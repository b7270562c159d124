/*
 * Models one empty-space area as a set of tiles plus linked area elements, kept in the shared
 * Board.AllSpaceAreas list. When a tile's element is linked to the facing elements of neighbouring
 * tiles, the areas touching it are folded into one new area. The source areas are stored under the
 * tile's side so RemoveConnections can put them back. Closure is checked after each merge: a
 * closed area joins the board's closed list and is scored. Ids come from a static counter shared
 * by all instances.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Extensions;
using GameBoard.Logic.Decks.Tile;
using System.Linq;
using Tools;
using UnityEngine;

namespace GameBoard.Logic.Areas
{
    public class EmptySpaceArea : Area<EmptySpaceArea>
    {
        /// <summary>
        /// The id is the next counter value plus stepAddition. Example: with the counter at 5 and
        /// stepAddition 2, the id is 7 and the counter moves to 6.
        /// </summary>
        public EmptySpaceArea(int stepAddition = 0) : base(NewSpaceAreaInternalId() + stepAddition)
        {
            AreaType = global::AreaType.OuterSpace;
            Tiles = new List<Tile>();
            if (Debug.isDebugBuild)
                GoTrianLog.Log("[EmptySpaceArea][NewArea][Logic]: created new empty space area");
        }

        public bool IsClosed
        {
            get
            {
                // Closed when every tile's board side is closed for gas against the sides of all
                // tiles in the area; with no tiles, All yields true.
                return Tiles.All(i => i.CurrentSideOnBoard.IsEmptySpaceClosedForGas(Tiles.Select(x => x.CurrentSideOnBoard).ToList()));
            }
        }

        /// <summary>
        /// Empty space has no emissaries or stations, so these members return null or zero. Only
        /// ScoreValue grows, by the per-tile base value for each tile.
        /// </summary>
        public override List<Emissary> EmissaryOnArea { get { return null; } }
        public override int ScoreValue { get { return Tiles.Count * GameMechanics.DarkSpaceBaseValuePerTile; } }
        public override int InfrastructureScoreValue { get { return 0; } }
        public override int SpaceStationInAreaCount { get { return 0; } }
        public override int ResearchStationInAreaCount { get { return 0; } }
        public override int EmissaryInAreaCount { get { return 0; } }

        /// <summary>
        /// Empty space has no behaviour on close, on returning emissaries or on refreshing control.
        /// </summary>
        protected override void ActionAfterCloseArea()
        {
        }

        protected override void EmissariesReturnToLoosersAction()
        {
        }

        public override void RefreshControlled()
        {
        }

        protected override void SetAreaElementConnections(Tile tile)
        {
            // First throws if the tile has no element in this area, so the element must exist
            // before this runs.
            var element = AreaElements.First(x => x.ActualTile == tile);

            var topNeighbour = tile.Cell.TopNeighbor.CurrentTileSide;
            // On a rotated cell the left and right neighbours swap sides.
            var leftNeighbour = tile.Cell.IsRotated ? tile.Cell.RightNeighbor.CurrentTileSide : tile.Cell.LeftNeighbor.CurrentTileSide;
            var rightNeighbour = tile.Cell.IsRotated ? tile.Cell.LeftNeighbor.CurrentTileSide : tile.Cell.RightNeighbor.CurrentTileSide;

            // Try merge tops
            if (element.ConnectionTop && topNeighbour != null)
            {
                // Every space area holding the top neighbour's tile is searched for that tile's
                // element with a top connection, because this tile's top edge pairs with the
                // neighbour's top edge.
                var neighbourAreas = Board.AllSpaceAreas.Where(x => x.Tiles.Contains(topNeighbour.Tile)).ToList();

                for (int i = 0; i < neighbourAreas.Count; i++)
                {
                    var area = neighbourAreas[i];

                    var neighbourElement = area.AreaElements.FirstOrDefault(x => x.ActualTile == topNeighbour.Tile && x.ConnectionTop);

                    if (neighbourElement != null)
                    {
                        neighbourElement.ConnectTop(element);
                    }
                }
            }

            // Try merge lefts
            if (element.ConnectionLeft && leftNeighbour != null)
            {
                // This tile's left edge pairs with the neighbour's right edge, and the neighbour
                // element links back through ConnectRight.
                List<EmptySpaceArea> neighbourAreas = Board.AllSpaceAreas.Where(x => x.Tiles.Contains(leftNeighbour.Tile)).ToList();

                for (int i = 0; i < neighbourAreas.Count; i++)
                {
                    var area = neighbourAreas[i];

                    var neighbourElement = area.AreaElements.FirstOrDefault(x => x.ActualTile == leftNeighbour.Tile && x.ConnectionRight);

                    if (neighbourElement != null)
                    {
                        neighbourElement.ConnectRight(element);
                    }
                }
            }

            // Try merge rights
            if (element.ConnectionRight && rightNeighbour != null)
            {
                // This tile's right edge pairs with the neighbour's left edge, and the link is
                // made through ConnectLeft.
                List<EmptySpaceArea> neighbourAreas = Board.AllSpaceAreas.Where(x => x.Tiles.Contains(rightNeighbour.Tile)).ToList();

                for (int i = 0; i < neighbourAreas.Count; i++)
                {
                    var area = neighbourAreas[i];

                    var neighbourElement = area.AreaElements.FirstOrDefault(x => x.ActualTile == rightNeighbour.Tile && x.ConnectionLeft);

                    if (neighbourElement != null)
                    {
                        neighbourElement.ConnectLeft(element);
                    }
                }
            }

            // Here all the connections must be updated for element and other neighbour areas.
            MergeAreasForElement(element);
        }

        /// <summary>
        /// Returns null when no area on the board contains the element.
        /// </summary>
        public static EmptySpaceArea GetSpaceAreaForElement(AreaElement element)
        {
            return Board.AllSpaceAreas.FirstOrDefault(x => x.AreaElements.Contains(element));
        }

        public override void RemoveConnections(Tile tile)
        {
            // The area leaves the board list first. If it was closed, it also leaves every
            // player's closed list, the current player's list and the board's closed list.
            if (Board.AllSpaceAreas.Contains(this))
                Board.AllSpaceAreas.Remove(this);

            if (Board.ClosedArea.ClosedEmptySpaces.Contains(this))
            {
                foreach (Player player in Singleton<GameWorkflow>.Instance.Players)
                {
                    player.ClosedAreas.Remove(this);
                }

                Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.ClosedAreas.Remove(this);
                Board.ClosedArea.ClosedEmptySpaces.Remove(this);
            }

            RemoveElementConnections(tile);

            // Looks up the areas merged at this tile's side. Those containing the removed tile are
            // dropped and the rest go back on the board, which undoes the merge.
            List<EmptySpaceArea> tilesBefore = InternalConnectors.FirstOrDefault(x => x.Key.Equals(tile.CurrentSideOnBoard)).Value;

            if (tilesBefore != null && tilesBefore.Any(x => x.Tiles.Contains(tile)))
            {
                tilesBefore.RemoveAll(x => x.Tiles.Contains(tile));
            }

            if (tilesBefore != null)
                Board.AllSpaceAreas.AddRangeDistinct(tilesBefore);
        }

        /// <summary>
        /// Shared by every instance and not reset here, so ids keep rising from area to area.
        /// </summary>
        private static int _idCounter;

        private static int NewSpaceAreaInternalId()
        {
            return _idCounter++;
        }

        private static void MergeAreasForElement(AreaElement element)
        {

            // Gathers the element's own area plus the areas of its linked top, right and left
            // elements.
            var mergeables = new List<EmptySpaceArea>();
            mergeables.Add(GetSpaceAreaForElement(element));

            if (element.Top != null)
                mergeables.Add(GetSpaceAreaForElement(element.Top));
            if (element.Right != null)
                mergeables.Add(GetSpaceAreaForElement(element.Right));
            if (element.Left != null)
                mergeables.Add(GetSpaceAreaForElement(element.Left));

            // Fewer than two areas means there is nothing to merge.
            if (mergeables.Count < 2)
                return;

            // The merged area draws its own id from the counter in the constructor.
            var mergedArea = new EmptySpaceArea();

            foreach (EmptySpaceArea area in mergeables)
            {
                // Tiles, open connections and elements are joined without repeats, and each source
                // area loses its own stored merge history.
                mergedArea.Tiles.AddRangeDistinct(area.Tiles);

                area.InternalConnectors.Clear();

                mergedArea.OpenConnections.AddRangeDistinct(area.OpenConnections);
                mergedArea.AreaElements.AddRangeDistinct(area.AreaElements);

                // Source areas leave the board, so only the merged area remains in their place.
                Board.AllSpaceAreas.Remove(area);
            }

            // Sources are stored under the tile's side so RemoveConnections can restore them if
            // the tile is taken back.
            mergedArea.InternalConnectors.Add(element.ActualTile.CurrentSideOnBoard, mergeables);

            Board.AllSpaceAreas.Add(mergedArea);

            // Open connections are updated for the new tile, and its element's fresh edges are
            // added before the closure check.
            mergedArea.UpdateOpenConnections(element.ActualTile);
            mergedArea.AddNewOpenConnections(element);

            mergedArea.CheckIsClosed();
        }

        /// <summary>
        /// Returns at once while the area is open or already listed as closed; otherwise it adds
        /// itself to the closed list, credits the closing player and is recorded as a
        /// latest-created area.
        /// </summary>
        public override void CheckIsClosed()
        {
            if (!IsClosed || Board.ClosedArea.ClosedEmptySpaces.Contains(this))
                return;

            Board.ClosedArea.ClosedEmptySpaces.AddDistinct(this);

            // The closing player is taken from the current turn, before the winner is calculated.
            PlayerClosedAreaId = Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId;

            CalculateWinnerInArea(false);

            ActionAfterCloseArea();

            // Recorded so that ClearLatestAreasCreated can later take it back out of
            // ClosedEmptySpaces.
            Board.ClosedArea.LatestAreaCreated.AddDistinct(this);
        }
    }
}
