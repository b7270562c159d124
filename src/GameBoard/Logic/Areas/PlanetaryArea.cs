/*
 * Keeps track of a connected group of planetary tile elements. It merges groups as tiles join,
 * scores them, closes them and splits them again when a tile is removed. When a tile is placed,
 * SetAreaElementConnections links its element to matching neighbour elements in every area listed
 * in Board.AllPlanetaryAreas. MergeAreasForElement then replaces all touched areas with one new
 * area and records the absorbed areas under the tile side in InternalConnectors. CheckIsClosed
 * registers a finished area, picks a winner and adds minerals. RemoveConnections reverses a merge
 * by putting the recorded areas back on the board.
 */
using GameBoard.Logic.Areas;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Assets.Scripts;
using Assets.Scripts.Extensions;

using GameBoard.Logic.Decks.Tile;

using Tools;

using UnityEngine;
using UnityEngine.Analytics;


namespace GameBoard.Logic.Areas {
    [Serializable]
    public class PlanetaryArea : Area<PlanetaryArea> {
        // Serializar
        public List<Mineral> Minerals;

        /// <summary>
        /// The id is the next counter value plus additionalId. For example, with the counter at 4
        /// and additionalId 100, the id is 104 and the counter moves to 5.
        /// </summary>
        public PlanetaryArea(int additionalId = 0) : base(NewPlanetaryInternalId() + additionalId) {
            AreaType = AreaType.Planetary;
            Minerals = new List<Mineral>();
        }

        /// <summary>
        /// Shared by every instance and only incremented, never reset in this class, so each new
        /// area, including merged ones, takes a fresh counter value.
        /// </summary>
        static int _idCounter = 0;

        /// <summary>
        /// Only emissaries sitting on a planet slot count, and only if that slot is connected
        /// inside this area rather than to another area crossing the same tile.
        /// </summary>
        public override List<Emissary> EmissaryOnArea {
            get {
                var emissaries = Tiles
                    .Select(i => i.CurrentSideOnBoard.EmissarySlot)
                    .Where(i => i.Emissary != null && i.IsOnPlanet)
                    .Select(i => i.Emissary)
                    .ToList();

                // Unconnected emissaries are collected first and removed in a second loop, so the
                // list is never changed while it is being indexed.
                var emissariesForRemove = new List<Emissary>();
                for (var i = 0; i < emissaries.Count; i++) {
                    var tileSide = emissaries[i].CurrentTile.CurrentSideOnBoard;
                    if (!tileSide.IsPlanetSlotInAreaConnected(tileSide.EmissarySlot.TileSlot, this))
                        emissariesForRemove.Add(emissaries[i]);
                }
                for (var i = 0; i < emissariesForRemove.Count; i++) {
                    emissaries.Remove(emissariesForRemove[i]);
                }

                return emissaries;
            }
        }

        public override int EmissaryInAreaCount => TilesWithEmissaryOnLevel1.Count();
        public override int ResearchStationInAreaCount => TilesWithEmissaryOnLevel2.Count();

        /// <summary>
        /// Scores a flat value per tile. For example, 3 tiles give 3 times
        /// PlanetarySystemBaseValuePerTile.
        /// </summary>
        public override int ScoreValue => Tiles.Count * Assets.Scripts.GameMechanics.PlanetarySystemBaseValuePerTile;

        /// <summary>
        /// Planets, emissaries and suns are summed. The sum is multiplied by the space-station
        /// factor if any space station exists, otherwise by the research-station factor, otherwise
        /// it scores 0. For example, 2 planets, 1 emissary and 1 sun with a space station give 4
        /// times SpaceStationOnPlanetBaseValue, even when research stations are also present.
        /// </summary>
        public override int InfrastructureScoreValue {
            get {
                var baseValue = PlanetsCount + EmissaryInAreaCount + SunsCount;

                if (SpaceStationInAreaCount > 0)
                    return baseValue * Assets.Scripts.GameMechanics.SpaceStationOnPlanetBaseValue;
                if (ResearchStationInAreaCount > 0)
                    return baseValue * Assets.Scripts.GameMechanics.ResearchStationOnPlanetBaseValue;

                return 0;
            }
        }

        public override int SpaceStationInAreaCount => TilesWithEmissaryOnLevel3.Count();

        public int PlanetsCount =>
            Tiles.Count(tile => tile.CurrentSideOnBoard.HavePlanets);

        public int SunsCount =>
            Tiles.Count(tile => tile.CurrentSideOnBoard.Sun);

        public int ClosePlanets =>
            Tiles.FindAll(tile => tile.CurrentSideOnBoard.IsPlanetaryConnectionClosedTile).Count;

        /// <summary>
        /// Retorna la zona a partir del elemento dado.
        /// </summary>
        /// <param name="element">Elemento del area.</param>
        /// <returns>Zona encontrada.</returns>
        public static PlanetaryArea GetPlanetaryAreaForElement(AreaElement element) {
            // Returns null when no area on the board holds the element.
            return Board.AllPlanetaryAreas.FirstOrDefault(x => x.AreaElements.Contains(element));
        }

        static int NewPlanetaryInternalId() {
            return _idCounter++;
        }

        protected override void SetAreaElementConnections(Tile tile) {
            // First throws if this area has no element for the tile, so the tile must already be
            // part of this area.
            var currentElement = AreaElements.First(x => x.ActualTile == tile);
            var topNeighbour = tile.Cell.TopNeighbor.CurrentTileSide;
            // On a rotated cell the left and right neighbours swap, so the element's left side
            // faces the cell's right neighbour.
            var leftNeighbour = tile.Cell.IsRotated ? tile.Cell.RightNeighbor.CurrentTileSide : tile.Cell.LeftNeighbor.CurrentTileSide;
            var rightNeighbour = tile.Cell.IsRotated ? tile.Cell.LeftNeighbor.CurrentTileSide : tile.Cell.RightNeighbor.CurrentTileSide;

            if (currentElement.ConnectionTop && topNeighbour != null) {
                // A neighbour tile can belong to several areas, so every area holding it is
                // searched for a matching element.
                var topAreasContainingTile = Board.AllPlanetaryAreas.Where(x => x.Tiles.Contains(topNeighbour.Tile)).ToList();

                for (var i = 0; i < topAreasContainingTile.Count; i++) {
                    var topArea = topAreasContainingTile[i];
                    // A top link pairs with a neighbour element that also exposes a top
                    // connection, while left and right links pair opposite sides.
                    var topElement = topArea.AreaElements.FirstOrDefault(x => x.ActualTile == topNeighbour.Tile && x.ConnectionTop);
                    topElement?.ConnectTop(currentElement);
                }
            }

            if (currentElement.ConnectionLeft && leftNeighbour != null) {
                var leftAreasContainingTile = Board.AllPlanetaryAreas.Where(x => x.Tiles.Contains(leftNeighbour.Tile)).ToList();

                for (var i = 0; i < leftAreasContainingTile.Count; i++) {
                    var leftArea = leftAreasContainingTile[i];
                    var leftElement = leftArea.AreaElements.FirstOrDefault(x => x.ActualTile == leftNeighbour.Tile && x.ConnectionRight);
                    leftElement?.ConnectRight(currentElement);
                }
            }

            if (currentElement.ConnectionRight && rightNeighbour != null) {
                var rightAreasContainingTile = Board.AllPlanetaryAreas.Where(x => x.Tiles.Contains(rightNeighbour.Tile)).ToList();

                for (var i = 0; i < rightAreasContainingTile.Count; i++) {
                    var rightArea = rightAreasContainingTile[i];
                    var rightElement = rightArea.AreaElements.FirstOrDefault(x => x.ActualTile == rightNeighbour.Tile && x.ConnectionLeft);
                    rightElement?.ConnectLeft(currentElement);
                }
            }

            // Merging runs only after the links are set, because it finds the areas to merge
            // through the element's Top, Right and Left references.
            MergeAreasForElement(currentElement);
        }

        static void MergeAreasForElement(AreaElement element) {
            var elementAreasForMerge = new List<PlanetaryArea>();
            // The element's own area is always the first entry.
            elementAreasForMerge.Add(GetPlanetaryAreaForElement(element));

            if (element.Top != null)
                elementAreasForMerge.Add(GetPlanetaryAreaForElement(element.Top));
            if (element.Right != null)
                elementAreasForMerge.Add(GetPlanetaryAreaForElement(element.Right));
            if (element.Left != null)
                elementAreasForMerge.Add(GetPlanetaryAreaForElement(element.Left));

            // The list is not deduplicated. If the element's own area and a neighbour's area are
            // the same, the count still reaches 2 and a merge runs, and AddRangeDistinct keeps
            // tiles and elements from doubling.
            if (elementAreasForMerge.Count < 2)
                return;

            // The merged area draws its own id from the counter, so merged areas never reuse the
            // ids of the areas they absorb.
            var mergedArea = new PlanetaryArea();

            foreach (var area in elementAreasForMerge) {
                mergedArea.Tiles.AddRangeDistinct(area.Tiles);
                // Each absorbed area loses its own connector history; only the merged area keeps
                // the record added below.
                area.InternalConnectors.Clear();
                mergedArea.OpenConnections.AddRangeDistinct(area.OpenConnections);
                mergedArea.AreaElements.AddRangeDistinct(area.AreaElements);
                mergedArea.Minerals.AddRangeDistinct(area.Minerals);
                Board.AllPlanetaryAreas.Remove(area);
            }

            // Stores the absorbed areas under the placed tile's side, so RemoveConnections can
            // restore them when that tile is taken away.
            mergedArea.InternalConnectors.Add(element.ActualTile.CurrentSideOnBoard, elementAreasForMerge);

            Board.AllPlanetaryAreas.Add(mergedArea);

            // Open connections are refreshed for the placed tile before the element's new openings
            // are added; CheckIsClosed then depends on both.
            mergedArea.UpdateOpenConnections(element.ActualTile);
            mergedArea.AddNewOpenConnections(element);

            mergedArea.CheckIsClosed();
        }

        /// <summary>
        /// Does nothing until the area is closed, nor again once it is listed as closed. The closing
        /// player is recorded before the winner is calculated and minerals are added.
        /// </summary>
        public override void CheckIsClosed() {
            if (!IsClosed || Board.ClosedArea.PlanetaryAreas.Contains(this))
                return;

            Board.ClosedArea.PlanetaryAreas.AddDistinct(this);
            // The closing player is whoever holds the current turn.
            PlayerClosedAreaId = GameWorkflow.Instance.CurrentPlayerTurn.PlayerId;

            CalculateWinnerInArea(false);

            ActionAfterCloseArea();
            // Listed in LatestAreaCreated only after the winner and minerals have been handled.
            Board.ClosedArea.LatestAreaCreated.AddDistinct(this);
        }

        /// <summary>
        /// Takes this area off the board and, if it was closed, out of the closed list and every
        /// player's closed areas, before the element links are undone.
        /// </summary>
        public override void RemoveConnections(Tile tile) {
            if (Board.AllPlanetaryAreas.Contains(this))
                Board.AllPlanetaryAreas.Remove(this);

            if (Board.ClosedArea.PlanetaryAreas.Contains(this)) {
                foreach (var player in GameWorkflow.Instance.Players) {
                    player.ClosedAreas.Remove(this);
                }
                GameWorkflow.Instance.CurrentPlayerTurn.ClosedAreas.Remove(this);
                Board.ClosedArea.PlanetaryAreas.Remove(this);
            }

            RemoveElementConnections(tile);

            // The default entry of a missing key has a null Value, so nothing is restored when
            // this tile side started no merge.
            var areasContainingTile = InternalConnectors.FirstOrDefault(x => x.Key.Equals(tile.CurrentSideOnBoard)).Value;
            if (areasContainingTile != null && areasContainingTile.Any(x => x.Tiles.Contains(tile))) {
                // Absorbed areas that contain the removed tile are dropped. For example, if the
                // merge absorbed A, B and C and only A held the tile, B and C go back to the
                // board.
                areasContainingTile.RemoveAll(x => x.Tiles.Contains(tile));
            }

            if (areasContainingTile != null)
                Board.AllPlanetaryAreas.AddRangeDistinct(areasContainingTile);
        }

        /// <summary>
        /// Minerals are skipped entirely when the game excludes them.
        /// </summary>
        protected override void ActionAfterCloseArea() {
            // AGREGAR LOS MINERALES
            if (GameWorkflow.Excludes.Exists(i => i == ExcludeType.Minerals))
                return;

            GenerateBigMinerals();
        }

        /// <summary>
        /// Adds one big mineral tagged with this area's id per sun tile. For example, 2 sun tiles
        /// give 2 minerals. CheckIsClosed's guard limits this to once per closure.
        /// </summary>
        void GenerateBigMinerals() {
            var sunsContained = Tiles.FindAll(i => i.CurrentSideOnBoard.Sun);
            for (var i = 0; i < sunsContained.Count; i++) {
                var mineral = new Mineral(InternalId, true, AreaType.Planetary);
                Minerals.Add(mineral);
            }
        }

        protected override void EmissariesReturnToLoosersAction() {
            List<EmissarySlot> emissarySlots;

            // A PlayerControlledId of 0 means no controller, so every planet emissary is returned;
            // otherwise the controller's emissaries stay.
            if (PlayerControlledId != 0) {
                emissarySlots = Tiles
                    .Select(i => i.CurrentSideOnBoard.EmissarySlot)
                    .Where(
                        i =>
                            i.Emissary != null && i.IsOnPlanet
                            && !(i.Emissary.Player.PlayerId == PlayerControlledId))
                    .ToList();
            } else {
                emissarySlots = Tiles
                    .Select(i => i.CurrentSideOnBoard.EmissarySlot)
                    .Where(i => i.Emissary != null && i.IsOnPlanet)
                    .ToList();
            }

            // As in EmissaryOnArea, slots not connected inside this area are left alone.
            var emissarySlotsForRemove = new List<EmissarySlot>();
            for (var i = 0; i < emissarySlots.Count; i++) {
                if (!emissarySlots[i].TileSide.IsPlanetSlotInAreaConnected(emissarySlots[i].TileSlot, this))
                    emissarySlotsForRemove.Add(emissarySlots[i]);
            }
            for (var i = 0; i < emissarySlotsForRemove.Count; i++) {
                emissarySlots.Remove(emissarySlotsForRemove[i]);
            }

            foreach (var emissarySlot in emissarySlots) {
                emissarySlot.ReturnEmissary();
            }
        }

        /// <summary>
        /// Only closed areas are refreshed. The controller is the player of the first planet
        /// emissary in tile order, and 0 means no emissary.
        /// </summary>
        public override void RefreshControlled() {
            try {
                if (IsClosed == false)
                    return;

                if (Tiles.Any(i => i.CurrentSideOnBoard.EmissarySlot.Emissary != null && i.CurrentSideOnBoard.EmissarySlot.IsOnPlanet)) {
                    PlayerControlledId = Tiles.Where(
                        i => i.CurrentSideOnBoard.EmissarySlot.Emissary != null && i.CurrentSideOnBoard.EmissarySlot.IsOnPlanet)
                        .Select(i => i.CurrentSideOnBoard.EmissarySlot.Emissary).FirstOrDefault()
                        .Player.PlayerId;
                } else {
                    PlayerControlledId = 0;
                }
            } catch (Exception ex) {
                GoTrianLog.LogError(ex.Message);
                Analytics.CustomEvent(ex.Message, null);
            }
        }
    }
}
