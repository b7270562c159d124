/*
 * Tracks a nebula region built from placed tiles. When a tile is placed, SetAreaElementConnections
 * links its element to the matching edges of neighbouring areas, and MergeAreasForElement folds
 * the touching areas into a new area, which then tests whether it has closed. Closing lists the
 * area in Board.ClosedArea, records the closing player, calculates the winner and seeds minerals.
 * RefreshControlled decides the controller, which gates extraction, and CollectRandomMinerals
 * draws minerals and clears the matching previews from the board view. RemoveConnections undoes a
 * merge, and a static counter shared by every instance supplies the ids.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Extensions;
using GameBoard.Logic.Decks.Tile;
using System.Linq;
using Tools;
using UnityEngine;
using UnityEngine.Analytics;

// ReSharper disable once CheckNamespace
namespace GameBoard.Logic.Areas
{
    [Serializable]
    public class NebulaArea : Area<NebulaArea>
    {
        /// <summary>
        /// The id is the shared counter plus stepAddition, and the counter always advances by one.
        /// For example, with the counter at 4 and stepAddition 10, the id is 14 and the counter
        /// becomes 5.
        /// </summary>
        public NebulaArea(int stepAddition = 0) : base(NewNebulaAreaInternalId() + stepAddition)
        {
            AreaType = AreaType.Nebula;
            Minerals = new List<Mineral>();
            if (Debug.isDebugBuild) GoTrianLog.Log("[NebulaArea][NewConnection][Logic]: created new nebula area");
        }

        /// <summary>
        /// Closed when each tile side's nebula connection count is fully used by other tiles in the
        /// area. For example, a side with 2 connections and only one connected tile leaves 1, so
        /// the area is open; an area with no tiles counts as closed.
        /// </summary>
        public bool IsClosed
        {
            get
            {
                foreach (var tileSide in Tiles.Select(i => i.CurrentSideOnBoard))
                {
                    var connectionsLeft = tileSide.NebulaConnectionsCount;
                    foreach (var otherSide in Tiles.Select(i => i.CurrentSideOnBoard))
                    {
                        if (tileSide == otherSide) continue;
                        if (tileSide.IsNebulaConnected(otherSide.Tile))
                            connectionsLeft--;
                    }

                    if (connectionsLeft > 0) return false;
                }

                return true;
            }
        }

        public override List<Emissary> EmissaryOnArea
        {
            get
            {
                // Emissaries standing on planets or trade outposts do not count as being in the
                // nebula.
                return Tiles.Select(i => i.CurrentSideOnBoard.EmissarySlot)
                    .Where(i => i.Emissary != null && !i.IsOnPlanet && !i.IsOnTradeOutpost)
                    .Select(i => i.Emissary)
                    .ToList();
            }
        }

        public override int EmissaryInAreaCount
        {
            get { return TilesWithEmissaryOnLevel1.Count(); }
        }

        public override int ResearchStationInAreaCount
        {
            get { return TilesWithEmissaryOnLevel2.Count(); }
        }

        public override int ScoreValue
        {
            // Base score grows linearly with size; for example, 3 tiles give 3 ×
            // NebulaBaseValuePerTile.
            get { return Tiles.Count*GameMechanics.NebulaBaseValuePerTile; }
        }

        public override int InfrastructureScoreValue
        {
            get
            {
                int result = 0;
                result += Extractors * GameMechanics.ExtractorBaseValue;
                result += ResearchStationInAreaCount*GameMechanics.ResearchStationOnNebulaBaseValue;
                result += SpaceStationInAreaCount*GameMechanics.SpaceStationOnNebulaBaseValue;
                // The infrastructure sum is multiplied by the tile count. For example, 2
                // extractors and 1 research station on 4 tiles give (2·ExtractorBaseValue +
                // ResearchStationOnNebulaBaseValue) × 4.
                return result * Tiles.Count;
            }
        }

        public override int SpaceStationInAreaCount
        {
            get { return TilesWithEmissaryOnLevel3.Count(); }
        }

        protected override void ActionAfterCloseArea()
        {
            // When the game excludes minerals, closing seeds no minerals at all.
            if (GameWorkflow.Excludes.Exists(i => i == ExcludeType.Minerals)) return;
            GenerateMinerals();
            GenerateBigMinerals();
        }

        #region Minerals

        /// <summary>
        /// Adds one big mineral for each tile whose current side shows a crystal, on top of the
        /// normal minerals.
        /// </summary>
        private void GenerateBigMinerals()
        {
            var tilesWithCrystal = Tiles.FindAll(i => i.CurrentSideOnBoard.Crystal);
            for (int i = 0; i < tilesWithCrystal.Count; i++)
            {
                var mineral = new Mineral(InternalId, true, AreaType.Nebula);
                Minerals.Add(mineral);
            }
        }

        /// <summary>
        /// Created empty in the constructor; the setter is only reachable from this class and
        /// subclasses.
        /// </summary>
        public List<Mineral> Minerals
        {
            get;
            protected set;
        }

        public int MineralsCount
        {
            get { return Minerals.Count; }
        }

        public int Extractors
        {
            get { return Tiles.FindAll(i => i.CurrentSideOnBoard.TrianExtractor).Count; }
        }

        private void GenerateMinerals()
        {
            var countOfTiles = Tiles.Count;
            var extractorsCount = Extractors;
            // One normal mineral per tile plus one per extractor; for example, 5 tiles with 2
            // extractors yield 7.
            var mineralCount = countOfTiles + extractorsCount;
            AddMinerals(mineralCount);
            if (Debug.isDebugBuild)
                GoTrianLog.Log("[NebulaArea][GenerateMinerals][Logic]: Generate " + mineralCount + " from closed nebula");
        }

        /// <summary>
        /// No duplicate check is made, so adding an instance already in the list stores it twice.
        /// </summary>
        public void AddMineral(Mineral mineral)
        {
            Minerals.Add(mineral);
        }

        public void AddMinerals(int count, bool isBig = false)
        {
            for (int i = 0; i < count; i++)
            {
                var mineral = new Mineral(InternalId, isBig, AreaType.Nebula);
                Minerals.Add(mineral);
            }
        }

        public void RemoveMineral(Mineral mineral)
        {
            Minerals.Remove(mineral);
        }

        public int GetExtractionLevel
        {
            get
            {
                // Counts tiles holding an off-planet level-3 emissary of the controlling player.
                // Any match gives 2, otherwise 1, and this is the number of draws
                // CollectRandomMinerals makes.
                var result = Tiles.Count(i => i.CurrentSideOnBoard.EmissarySlot.Emissary != null && !i.CurrentSideOnBoard.EmissarySlot.IsOnPlanet && i.CurrentSideOnBoard.EmissarySlot.Emissary.Player.PlayerId == PlayerControlledId && i.CurrentSideOnBoard.EmissarySlot.Emissary.CurrentLevel == 3);
                return result > 0 ? 2 : 1;
            }
        }

        public bool CanBeExtracted
        {
            get
            {
                // Extraction needs at least one mineral. It also needs either an extractor in a
                // controlled area or an off-planet emissary of the controller above level 1.
                if (MineralsCount <= 0) return false;
                if (Extractors > 0 && PlayerControlledId != 0) return true;
                var result = Tiles.Count(i => i.CurrentSideOnBoard.EmissarySlot.Emissary != null && !i.CurrentSideOnBoard.EmissarySlot.IsOnPlanet && i.CurrentSideOnBoard.EmissarySlot.Emissary.Player.PlayerId == PlayerControlledId && i.CurrentSideOnBoard.EmissarySlot.Emissary.CurrentLevel > 1);
                return result > 0;
            }
        }

        #endregion

        protected override void EmissariesReturnToLoosersAction()
        {
            List<EmissarySlot> emissaries;
            // Sends home off-planet emissaries of every player except the controller; with no
            // controller (id 0), all of them return.
            if (PlayerControlledId != 0)
                emissaries =
                    Tiles.Select(i => i.CurrentSideOnBoard.EmissarySlot)
                        .Where(i => (i.Emissary != null && !i.IsOnPlanet && !(i.Emissary.Player.PlayerId == PlayerControlledId))).ToList();
            else
                emissaries =
                    Tiles.Select(i => i.CurrentSideOnBoard.EmissarySlot).Where(i => i.Emissary != null && !i.IsOnPlanet)
                        .ToList();

            foreach (var emissarySlot in emissaries)
            {
                emissarySlot.ReturnEmissary();
            }
        }

        public List<Mineral> CollectRandomMinerals()
        {
            var result = new List<Mineral>();
            // Any exception is only logged; the minerals already drawn have been removed from the
            // list and are still returned.
            try
            {
                if (MineralsCount == 0)
                    return result;
                // GetExtractionLevel is re-read on every pass, and the loop stops early once the
                // list runs out.
                for (int i = 0; i < GetExtractionLevel; i++)
                {
                    if (MineralsCount == 0)
                        break;
                    // Random.Range(int, int) excludes the upper bound, so the index always lies
                    // within the list.
                    var mineral = Minerals[UnityEngine.Random.Range(0, Minerals.Count)];
                    result.Add(mineral);
                    Minerals.Remove(mineral);
                    // Each drawn mineral removes one preview from the first tile whose preview
                    // still shows any, keeping the board view in step with the list.
                    var mineralPreview =
                        Tiles.Select(t => Singleton<BoardView>.Instance.CellsLocation[t.Cell.SlotPosition].MineralPreview)
                            .FirstOrDefault(x => x.HowManyIsShowed() > 0);
                    mineralPreview.RemoveOne();
                }
            }
            catch (Exception ex)
            {
                GoTrianLog.LogError(ex.Message);
            }
            return result;
        }

        public override void RefreshControlled()
        {
            try
            {
                // Control is only recomputed for closed areas, so an open area keeps its previous
                // PlayerControlledId.
                if (IsClosed)
                {
                    if (Tiles.Any(i => i.CurrentSideOnBoard.EmissarySlot.Emissary != null && !i.CurrentSideOnBoard.EmissarySlot.IsOnPlanet))
                    {
                        // The controller is the owner of the first off-planet emissary in tile
                        // order.
                        PlayerControlledId =
                            Tiles.Where(i => i.CurrentSideOnBoard.EmissarySlot.Emissary != null && !i.CurrentSideOnBoard.EmissarySlot.IsOnPlanet)
                                .Select(i => i.CurrentSideOnBoard.EmissarySlot.Emissary).FirstOrDefault().Player.PlayerId;
                    }
                    else
                    {
                        PlayerControlledId = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                GoTrianLog.LogError(ex.Message);
                Analytics.CustomEvent(ex.Message, null);
            }
        }

        public override void RemoveConnections(Tile tile)
        {
            // The area is taken off the board list and, if it had closed, out of every player's
            // closed areas and the closed list.
            if (Board.AllNebulaAreas.Contains(this))
                Board.AllNebulaAreas.Remove(this);
            if (Board.ClosedArea.NebulaAreas.Contains(this))
            {
                foreach (var player in Singleton<GameWorkflow>.Instance.Players)
                {
                    player.ClosedAreas.Remove(this);
                }
                Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.ClosedAreas.Remove(this);
                Board.ClosedArea.NebulaAreas.Remove(this);
            }
            RemoveElementConnections(tile);
            // FirstOrDefault on the dictionary yields a default pair when no key matches, so
            // forDeletion is null in that case. Otherwise it holds the areas that were merged
            // under this tile's side.
            var forDeletion = InternalConnectors.FirstOrDefault(x => x.Key.Equals(tile.CurrentSideOnBoard)).Value;

            // Areas that contained the removed tile are dropped, and the rest are put back as
            // separate areas on the board.
            if (forDeletion != null && forDeletion.Any(x => x.Tiles.Contains(tile)))
            {
                forDeletion.RemoveAll(x => x.Tiles.Contains(tile));
            }
            if (forDeletion != null)
                Board.AllNebulaAreas.AddRangeDistinct(forDeletion);

        }

        public override void CheckIsClosed()
        {
            // A re-check of an area already listed as closed changes nothing.
            if (IsClosed && !Board.ClosedArea.NebulaAreas.Contains(this))
            {
                // The area is listed as closed and the closing player recorded before the winner
                // is calculated and minerals are seeded.
                Board.ClosedArea.NebulaAreas.AddDistinct(this);
                PlayerClosedAreaId = Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId;
                CalculateWinnerInArea(false);
                ActionAfterCloseArea();
                Board.ClosedArea.LatestAreaCreated.AddDistinct<IArea>(this);
            }
        }

        public static NebulaArea GetNebulaAreaForElement(AreaElement element)
        {
            // Returns null when no area on the board owns the element.
            return Board.AllNebulaAreas.FirstOrDefault(x => x.AreaElements.Contains(element));
        }

        protected override void SetAreaElementConnections(Tile tile)
        {
            AreaElement actualAdded = AreaElements.First(x => x.ActualTile == tile);
            TileSide topNeighbour = tile.Cell.TopNeighbor.CurrentTileSide;

            // On a rotated cell the left and right neighbours swap, so edges match the tile's
            // orientation.
            TileSide leftNeighbour = tile.Cell.IsRotated ? tile.Cell.RightNeighbor.CurrentTileSide : tile.Cell.LeftNeighbor.CurrentTileSide;

            TileSide rightNeighbour = tile.Cell.IsRotated ? tile.Cell.LeftNeighbor.CurrentTileSide : tile.Cell.RightNeighbor.CurrentTileSide;

            // A neighbour element is linked only through the mirrored edge: top to top, left to
            // the neighbour's right, and right to the neighbour's left.
            if (actualAdded.ConnectionTop && topNeighbour != null)
            {
                // A neighbour tile can belong to several nebula areas, so each of them is searched
                // for a matching element.
                var allNeighbourAreas = Board.AllNebulaAreas.Where(x => x.Tiles.Contains(topNeighbour.Tile)).ToList();
                for (int i = 0; i < allNeighbourAreas.Count; i++)
                {
                    var neighbourArea = allNeighbourAreas[i];
                    var neighbour = neighbourArea.AreaElements.FirstOrDefault(x => x.ActualTile == topNeighbour.Tile && x.ConnectionTop);

                    if (neighbour != null)
                    {
                        neighbour.ConnectTop(actualAdded);
                    }
                }
            }

            if (actualAdded.ConnectionLeft && leftNeighbour != null)
            {
                var allNeighbourAreas = Board.AllNebulaAreas.Where(x => x.Tiles.Contains(leftNeighbour.Tile)).ToList();
                for (int i = 0; i < allNeighbourAreas.Count; i++)
                {
                    var neighbourArea = allNeighbourAreas[i];
                    var neighbour = neighbourArea.AreaElements.FirstOrDefault(x => x.ActualTile == leftNeighbour.Tile && x.ConnectionRight);

                    if (neighbour != null)
                    {
                        neighbour.ConnectRight(actualAdded);
                    }
                }
            }

            if (actualAdded.ConnectionRight && rightNeighbour != null)
            {
                var allNeighbourAreas = Board.AllNebulaAreas.Where(x => x.Tiles.Contains(rightNeighbour.Tile)).ToList();
                for (int i = 0; i < allNeighbourAreas.Count; i++)
                {
                    var neighbourArea = allNeighbourAreas[i];
                    var neighbour = neighbourArea.AreaElements.FirstOrDefault(x => x.ActualTile == rightNeighbour.Tile && x.ConnectionLeft);

                    if (neighbour != null)
                    {
                        neighbour.ConnectLeft(actualAdded);
                    }
                }
            }
            // Merging runs after all edges are linked, because it follows the element's Top, Left
            // and Right links to find the areas.
            MergeAreasForElement(actualAdded);
        }

        private static void MergeAreasForElement(AreaElement element)
        {
            var areasForElement = new List<NebulaArea>();
            // The list holds the element's own area plus one entry per linked neighbour. With no
            // links it has one entry and nothing changes.
            areasForElement.Add(GetNebulaAreaForElement(element));
            if (element.Top != null) areasForElement.Add(GetNebulaAreaForElement(element.Top));
            if (element.Right != null) areasForElement.Add(GetNebulaAreaForElement(element.Right));
            if (element.Left != null) areasForElement.Add(GetNebulaAreaForElement(element.Left));

            if (areasForElement.Count < 2)
                return;

            // The merged area draws its own id from the counter, as every new area does.
            NebulaArea mergedArea = new NebulaArea();
            foreach (NebulaArea area in areasForElement)
            {
                mergedArea.Tiles.AddRangeDistinct(area.Tiles);
                // The old areas' connector maps are cleared, and the merged area records them
                // under this tile's side so RemoveConnections can restore them.
                area.InternalConnectors.Clear();
                mergedArea.OpenConnections.AddRangeDistinct(area.OpenConnections);
                mergedArea.AreaElements.AddRangeDistinct(area.AreaElements);
                Board.AllNebulaAreas.Remove(area);
            }

            //nova oblast nahrazuje stare oblasti v connectorech
            mergedArea.InternalConnectors.Add(element.ActualTile.CurrentSideOnBoard, areasForElement);
            Board.AllNebulaAreas.Add(mergedArea);
            // Open connections are updated for the new tile before its own openings are added, and
            // only then is closure tested.
            mergedArea.UpdateOpenConnections(element.ActualTile);
            mergedArea.AddNewOpenConnections(element);
            mergedArea.CheckIsClosed();
        }

        /// <summary>
        /// Shared by every nebula area and never reset in this class, so ids keep rising.
        /// </summary>
        private static int _idCounter = 0;

        private static int NewNebulaAreaInternalId()
        {
            // Post-increment returns the current value, so the first id drawn is 0.
            return _idCounter++;
        }
    }
}
