/*
 * Keeps the board's closed planetary, nebula and empty-space areas in three lists and answers
 * queries on them by tile or by controlling player. Closing code also records newly closed areas
 * in LatestAreaCreated, and ClearLatestAreasCreated uses that record to take them back out of the
 * three lists. CalculateClosedArea and RefreshAreaControlledPlayers walk the lists to settle
 * winners and controllers. The private recalculation methods gather connected tile sides by a
 * recursive depth-first walk from a new side, using the result list as the visited set, and then
 * build a NebulaArea or EmptySpaceArea from the sides they found.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using GameBoard.Logic.Decks.Tile;
using System.Linq;

namespace GameBoard.Logic.Areas
{
    /// <summary>
    /// Helper class that holds data about Areas that are closed and balanced
    /// </summary>
    public class ClosedArea
    {
        public ClosedArea()
        {
            // Each list starts empty, so queries on a fresh instance give empty lists, or null
            // from GetNebulaArea, rather than failing.
            PlanetaryAreas = new List<PlanetaryArea>();
            NebulaAreas = new List<NebulaArea>();
            ClosedEmptySpaces = new List<EmptySpaceArea>();
            LatestAreaCreated = new List<IArea>();
        }

        /// <summary>
        /// Contains all about Planetary connection areas that are closed.
        /// </summary>
        public List<PlanetaryArea> PlanetaryAreas { get;  private set; }
        /// <summary>
        /// Contains all about Nebula areas that are closed.
        /// </summary>
        public List<NebulaArea> NebulaAreas { get;  private set; }
        /// <summary>
        /// Contains all about Empty Space areas that are closed.
        /// </summary>
        public List<EmptySpaceArea> ClosedEmptySpaces { get; private set; }

        /// <summary>
        /// Areas closed since the last clear. ClearLatestAreasCreated removes each entry from its
        /// typed list by runtime type, so an entry that is no longer there is harmless because
        /// Remove just returns false.
        /// </summary>
        public List<IArea> LatestAreaCreated { get; set; }

        public void ClearLatestAreasCreated()
        {
            foreach (IArea area in LatestAreaCreated)
            {
                // Anything that is neither planetary nor nebula is treated as empty space; for any
                // other IArea the as cast yields null and the removal finds nothing.
                if (area is PlanetaryArea)
                    PlanetaryAreas.Remove(area as PlanetaryArea);
                else if (area is NebulaArea)
                    NebulaAreas.Remove(area as NebulaArea);
                else 
                    ClosedEmptySpaces.Remove(area as EmptySpaceArea);
            }
            // The list is cleared after the loop rather than inside it, because changing a list
            // during foreach throws.
            LatestAreaCreated.Clear();
        }

        /// <summary>
        /// Recalculate connections of all tiles in the board, based on most recent added.
        /// </summary>
        /// <param name="tileSide">The most recent added tile to the board.</param>
        public void RecalculateBoard(TileSide tileSide)
        {
            // Delegates entirely to the static Area<IArea>.AddElement; none of this instance's
            // lists is touched here.
            Area<IArea>.AddElement(tileSide);
        }

        /// <summary>
        /// Only areas whose IsClosed is true get a winner calculation. Planetary areas go first,
        /// then nebula, then empty space, and each receives the same sendToBoard flag.
        /// </summary>
        public void CalculateClosedArea(bool sendToBoard = true)
        {
            foreach (
                var areaTile in
                    PlanetaryAreas
                    .Where(i => i.IsClosed))
                areaTile.CalculateWinnerInArea(sendToBoard);
            foreach (
                var areaTile in
                    NebulaAreas
                        .Where(i => i.IsClosed))
                areaTile.CalculateWinnerInArea(sendToBoard);
            foreach (
                var areaTile in
                    ClosedEmptySpaces
                        .Where(i => i.IsClosed))
                areaTile.CalculateWinnerInArea(sendToBoard);
        }

        /// <summary>
        /// Get all areas that recently had tile added into it.
        /// </summary>
        /// <param name="tile">The tile that was added to the board.</param>
        public List<IArea> GetAreas(Tile tile)
        {
            // Reads the shared Board.ClosedArea instance, not this one. The result lists planetary
            // matches before nebula matches, never includes empty-space areas, and counts an area
            // only if Exist reports the tile.
            var planets =
                Board.ClosedArea.PlanetaryAreas
                    .Where(i => i.Exist(tile)).ToList();
            var nebulas =
                Board.ClosedArea.NebulaAreas
                    .Where(i => i.Exist(tile)).ToList();

            var result = planets.Select(t => t as IArea).ToList();
            result.AddRange(nebulas.Select(t => t as IArea));
            
            return result;
        }

        public List<PlanetaryArea> GetPlanetaryAreas(Tile tile)
        {
            return PlanetaryAreas
                .Where(i => i.Exist(tile)).ToList();
        }

        /// <summary>
        /// Gets an area in areas list containing a tile.
        /// </summary>
        /// <param name="tile">The tile to search for.</param>
        public NebulaArea GetNebulaArea(Tile tile)
        {
            return NebulaAreas.Find(i => i.Exist(tile));
        }

        /// <summary>
        /// Gets all nebula areas that are closed and controlled by player.
        /// </summary>
        public List<NebulaArea> GetControlledNebulasByPlayer(int playerId)
        {
            // Both conditions are required, so an open area held by the player is excluded.
            return NebulaAreas.FindAll(i => i.IsClosed && i.PlayerControlledId == playerId);
        }

        /// <summary>
        /// Gets all planetary connection areas that are closed and controlled by player.
        /// </summary>
        public List<PlanetaryArea> GetControlledPlanetaryConnectionByPlayer(int playerId)
        {
            // As with nebulas, an area must be both closed and held by the player to be returned.
            return PlanetaryAreas.FindAll(i => i.IsClosed && i.PlayerControlledId == playerId);
        }

        

        /// <summary>
        /// Refreshes the controllers of every nebula and planetary area, closed or not; empty-space
        /// areas are not visited.
        /// </summary>
        public void RefreshAreaControlledPlayers()
        {
            foreach (var nebulaArea in NebulaAreas)
            {
                nebulaArea.RefreshControlled();
            }
            foreach (var planetaryArea in PlanetaryAreas)
            {
                planetaryArea.RefreshControlled();
            }
        }

        private void RecalculatePlanetaryConnection(TileSide newTileSide)
        {
            var tilesInConnection = new List<TileSide>();
            // Collects every side reachable through planetary connections from the new side.
            CalculatePlanetaryConnectionNaighbors(tilesInConnection, newTileSide);

            if (tilesInConnection.Count < 2) return;
        }

        /// <summary>
        /// Depth-first walk in which resultList is both the output and the visited set, so each
        /// side is added once and cycles end. A neighbour is walked through only if it has a
        /// planetary connection and at most one planet; otherwise the current side is added as a
        /// boundary. Example: A's neighbour B has two planets, so B and then A are added, and the
        /// walk stops at B.
        /// </summary>
        private static void CalculatePlanetaryConnectionNaighbors(List<TileSide> resultList, TileSide currentSide)
        {
            var neighborsList = currentSide.GetMyNeighborsBasedOnPlanetaryConnection.Select(i => i.CurrentTileSide).ToList();

            foreach (var neighbor in neighborsList)
            {
                if (!resultList.Exists(i => i == neighbor))
                {
                    resultList.Add(neighbor);
                    if (neighbor.HaveConnectionPlanetary && neighbor.PlanetsCount <= 1)
                        CalculatePlanetaryConnectionNaighbors(resultList, neighbor);
                    else if (!resultList.Exists(i => i == currentSide))
                        resultList.Add(currentSide);
                }
            }
        }

        private void RecalculateNeublaConnections(TileSide newTileSide)
        {
            var tilesInConnection = new List<TileSide>();
            CalculateNebulaNaighbors(tilesInConnection, newTileSide);

            if (tilesInConnection.Count < 2) return;

            // The new area is constructed with the current nebula-area count.
            var nArea = new NebulaArea(NebulaAreas.Count);
            nArea.AddConnections(tilesInConnection.Select(i => i.Tile).ToList());

            // Only a closed result is stored. An open one is still scored below with sendToBoard
            // false and then goes out of scope.
            if (nArea.IsClosed)
                NebulaAreas.Add(nArea);

            nArea.CalculateWinnerInArea(false);
        }

        /// <summary>
        /// Same depth-first walk as the planetary one, except that any neighbour with a nebula
        /// connection is walked through, with no planet limit.
        /// </summary>
        private static void CalculateNebulaNaighbors(List<TileSide> resultList, TileSide currentSide)
        {
            var neighborsList = currentSide.GetMyNeighborsBasedOnNebulaConnection.Select(i => i.CurrentTileSide).ToList();
            
            foreach (var neighbor in neighborsList)
            {
                if (!resultList.Exists(i => i == neighbor))
                {
                    resultList.Add(neighbor);
                    if (neighbor.HaveConnectionNebula)
                        CalculateNebulaNaighbors(resultList, neighbor);
                    else if(!resultList.Exists(i => i == currentSide))
                            resultList.Add(currentSide);
                }
            }
        }

        private void RecalculateEmptySpaceConnections(TileSide newTileSide)
        {
            var tilesInConnection = new List<TileSide>();
            CalculateEmptySpaceNaighbors(tilesInConnection, newTileSide);

            // The start side is added if the walk never reached back to it, so a lone side counts
            // once toward the two-side minimum.
            if (!tilesInConnection.Exists(i => i == newTileSide))
                tilesInConnection.Add(newTileSide);

            if(tilesInConnection.Count < 2) return;

            // Every collected side must be closed for gas relative to the whole set; a single open
            // side ends the method without creating an area.
            if (tilesInConnection.Any(i => !i.IsEmptySpaceClosedForGas(tilesInConnection))) return;

            var emptySpaceArea = new EmptySpaceArea(ClosedEmptySpaces.Count);
            emptySpaceArea.Tiles.AddRange(tilesInConnection.Select(i => i.Tile));
            // Runs after the tiles are added, because IsClosed is judged from Tiles.
            emptySpaceArea.CheckIsClosed();

            ClosedEmptySpaces.Add(emptySpaceArea);

            emptySpaceArea.CalculateWinnerInArea(false);
        }

        /// <summary>
        /// Depth-first walk over empty-space links, with extra stop rules at gas and nebula
        /// centres; resultList again serves as the visited set.
        /// </summary>
        private static void CalculateEmptySpaceNaighbors(List<TileSide> resultList, TileSide currentSide)
        {
            var neighborsList = currentSide.GetMyNeighborsBasedOEmptySpaceConnection.Select(i => i.CurrentTileSide).ToList();

            // On a side with exactly one gas element that was reached from another side
            // (resultList not empty), the neighbour on the gas edge is dropped so the walk cannot
            // cross it. Top is checked first, then right, then left, and only the first gas edge
            // found is handled.
            if (currentSide.GasElementsCount == 1)
                if (resultList.Count > 0)
                {
                    if (currentSide.TopGas)
                    {
                        var neighbor = currentSide.GetMyTopNeighborsBasedOnEmptySpaceConnection();

                        if (neighborsList.Exists(i => i == neighbor))
                            neighborsList.Remove(neighbor);
                    }
                    else if (currentSide.RightGas)
                    {
                        var neighbor = currentSide.GetMyRightNeighborsBasedOnEmptySpaceConnection();

                        if (neighborsList.Exists(i => i == neighbor))
                            neighborsList.Remove(neighbor);
                    }
                    else if (currentSide.LeftGas)
                    {
                        var neighbor = currentSide.GetMyLeftNeighborsBasedOnEmptySpaceConnection();

                        if (neighborsList.Exists(i => i == neighbor))
                            neighborsList.Remove(neighbor);
                    }
                }

            foreach (var neighbor in neighborsList)
            {
                if (!resultList.Exists(i => i == neighbor))
                {
                    resultList.Add(neighbor);
                    // A nebula centre is recorded but never walked past.
                    if (neighbor.NebulaCentral)
                    {
                        continue;
                    }
                    else if (neighbor.IsGasCentral && currentSide.IsGasCentral || neighbor.IsGasCentral && currentSide.NebulaCentral || currentSide.IsGasCentral && neighbor.NebulaCentral)
                    {
                        if (!resultList.Exists(i => i == currentSide))
                            resultList.Add(currentSide);
                        return;
                    }
                    else if(!currentSide.HaveConnectionGas && neighbor.IsGasCentral)
                    {
                        continue;
                    }
                    else if (neighbor.HaveEmptySpace || (neighbor.HaveConnectionPlanetary) && !neighbor.TrianExtractor && !neighbor.NebulaCentral)
                    {
                        // If the neighbour's own gas edge points back at the current side, that
                        // crossing is skipped, so gas edges are not walked through from either
                        // side.
                        if (neighbor.HaveConnectionGas)
                        {
                            if(neighbor.TopGas && currentSide == neighbor.GetMyTopNeighborsBasedOnEmptySpaceConnection()) continue;
                            if(neighbor.RightGas && currentSide == neighbor.GetMyRightNeighborsBasedOnEmptySpaceConnection()) continue;
                            if (neighbor.LeftGas && currentSide == neighbor.GetMyLeftNeighborsBasedOnEmptySpaceConnection()) continue;
                        }

                        CalculateEmptySpaceNaighbors(resultList, neighbor);
                    }
                    else if (!resultList.Exists(i => i == currentSide))
                        resultList.Add(currentSide);
                }
            }
        }
    }
}
