/*
 * Drives a computer player that prefers tile placements which close areas on the board.
 * PlayTileFromStacks resets the shared best-move state and scores both sides of the tile
 * CheckTileOnStack returns for each non-empty stack. CheckIfBestValueForClosingArea does the
 * scoring: it builds candidate moves with GetClosedPlanetaryAreaForTileSide and rates them with
 * CalculateMoveValue. The highest positive score wins; with none, a random stack, side and cell
 * are used. MakeActionOnBoard then places an emissary at random, upgrades an emissary in a closed
 * nebula or planetary area, or follows research, in that order of preference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Workflow.Actions;
using GameBoard.Logic;
using GameBoard.Logic.Areas;
using GameBoard.Logic.Decks.Tile;
using GameBoard.Logic.PossibleMoves;
using Tools;
using UnityEngine;

namespace Assets.Scripts.Player.Ai.Behaviours
{
    public class AlwaysCloseScoringAreaAIBehaviour : AiBehaviour
    {
        public AlwaysCloseScoringAreaAIBehaviour(global::Player player) : base(player)
        {
        }

        protected bool _forceEmissaryPlacement;
        /// <summary>
        /// Best move found so far this turn and its score. CheckIfBestValueForClosingArea replaces
        /// them only on a strictly higher score, and PlayTileFromStacks resets them to null and 0
        /// first, so a move needs a score above 0 to be kept.
        /// </summary>
        protected PossibleMove bestPossibleMove;
        protected int bestClosingScore;

        protected List<PossibleMove> PossibleMoves;

        /// <summary>
        /// Maps each placement of tileSide that closes at least one neighbouring area to the areas
        /// it closes. A slot counts only if some neighbour area can be closed there and tileSide
        /// has a legal move into the same cell. An area closes only when the side has exactly one
        /// connection of that area's type, so a side with PlanetaryConnectionCount 2 closes no
        /// planetary area. The key is the first possible move found for the slot's cell.
        /// </summary>
        protected Dictionary<PossibleMove, List<IArea>> GetClosedPlanetaryAreaForTileSide(TileSide tileSide)
        {
            var toRet = new Dictionary<PossibleMove, List<IArea>>();
            var slots =
                PossibleMovesManager.Instance.GetAllPossibleSlots()
                    .Where(x => x.IsAnyNeighbourAreaPossibleToClose())
                    .ToArray();
            var possibleCells = slots.Select(x => x.Cell).ToList();
            var possibleMoves = PossibleMovesManager.Instance.GetPossibleCellsToPut(tileSide)
                .Where(x => possibleCells.Contains(x.Cell)).ToArray();
            var cellsForPossibleMoves = possibleMoves.Select(x => x.Cell).ToList();
            var plCells = slots.Where(x => cellsForPossibleMoves.Contains(x.Cell));
            foreach (var cell in plCells)
            {
                var areas = cell.GetNeighbourAreasPossibleToClose();
                var areasToClose = new List<IArea>();

                foreach (var area in areas)
                {
                    switch (area.AreaType)
                    {
                        case AreaType.Planetary:
                            if (tileSide.PlanetaryConnectionCount == 1)
                                areasToClose.Add(area);
                            break;
                        case AreaType.Nebula:
                            if (tileSide.NebulaConnectionsCount == 1)
                                areasToClose.Add(area);
                            break;
                        case AreaType.OuterSpace:
                            if (tileSide.EmptySpaceConnectionRealCount == 1)
                                areasToClose.Add(area);
                            break;
                        default:
                            // An area type other than the three handled ones throws instead of
                            // being ignored.
                            throw new ArgumentOutOfRangeException();
                    }
                }
                // Slots where this side closes nothing are left out of the result.
                if (areasToClose.Count <= 0)
                    continue;
                var move = possibleMoves.FirstOrDefault(x => x.Cell.Equals(cell.Cell));
                toRet.Add(move, areasToClose);
            }
            return toRet;
        }

        /// <summary>
        /// Scores every closing move of tileSide and records the best across all calls of the turn
        /// in the shared fields. Returns the highest score for this side alone, or 0 when it closes
        /// nothing. Ties keep the earlier move because the comparison is strict.
        /// </summary>
        protected int CheckIfBestValueForClosingArea(TileSide tileSide)
        {
            Dictionary<PossibleMove, List<IArea>> foundAreasToClose = GetClosedPlanetaryAreaForTileSide(tileSide);
            var dic = new Dictionary<PossibleMove, int>();
            foreach (var area in foundAreasToClose)
            {
                var res = CalculateMoveValue(area.Key, area.Value);
                if (res > bestClosingScore)
                {
                    bestClosingScore = res;
                    bestPossibleMove = area.Key;
                }
                dic.Add(area.Key, res);
            }
            if (dic.Count > 0)
            {
                int max = dic.Max(x => x.Value);
                GoTrianLog.Log(max);
            }
            return dic.Count > 0 ? dic.Max(x => x.Value) : 0;
        }

        /// <summary>
        /// Sums a value per closed area; outer space adds its score plus the dark-space base. Other
        /// areas compare the current turn player's emissary count with the highest count among
        /// non-AI players. A human lead of two or more adds nothing, a lead of one or an empty area
        /// adds the base value, and otherwise a bonus scaled by the tile count plus one is added.
        /// </summary>
        private int CalculateMoveValue(PossibleMove move, List<IArea> areas)
        {
            int result = 0;
            foreach (var area in areas)
            {
                if (area.AreaType == AreaType.OuterSpace)
                {
                    result += area.ScoreValue + GameMechanics.DarkSpaceBaseValuePerTile;
                    continue;
                }
                // Counts emissaries per player id on the area; Add throws if two players share an
                // id.
                var emissaryByPlayers = new Dictionary<int, int>();

                foreach (var player in Singleton<GameWorkflow>.Instance.Players)
                {
                    emissaryByPlayers.Add(player.PlayerId,
                        area.EmissaryOnArea.Count(x => x.Player.PlayerId.Equals(player.PlayerId)));
                }
                // Without a non-AI player the human count is 0.
                var maxValue = emissaryByPlayers.Where(x => !Singleton<GameWorkflow>.Instance.Players.FirstOrDefault(y => y.PlayerId == x.Key).IsAi)
                    .Select(t => t.Value).DefaultIfEmpty().Max();
                // Count of the player whose turn it is, or 0 if that id is absent.
                var aiValue = emissaryByPlayers.Where(x => x.Key == Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId)
                    .Select(t => t.Value)
                    .FirstOrDefault();
                // Example: humans 3 and AI 1 gives 3 > 2, so the area is skipped.
                if (maxValue > aiValue + 1)
                    continue;
                // Humans 2 and AI 1, or nobody on the area, earns only the score and base value.
                if (maxValue == (aiValue + 1) || (maxValue ==0 && aiValue==0))
                {
                    if (area.AreaType == AreaType.Nebula)
                        result += area.ScoreValue + GameMechanics.NebulaBaseValuePerTile;
                    else
                        result += area.ScoreValue + GameMechanics.PlanetarySystemBaseValuePerTile;
                }
                else
                {
                    // Reached when the AI ties or leads, e.g. humans 1 and AI 2. A nebula with 3
                    // tiles then adds ScoreValue + NebulaBaseValuePerTile + 4 × MineralBaseValue +
                    // 4 × 2 × 2, so 16 for the emissary term.
                    if (area.AreaType == AreaType.Nebula)
                    {
                        result += area.ScoreValue + GameMechanics.NebulaBaseValuePerTile +
                                  (area.Tiles.Count + 1) * GameMechanics.MineralBaseValue +
                                  (area.Tiles.Count + 1) * aiValue * 2;
                    }
                    else
                    {
                        // For a planetary system with 3 tiles and AI count 2 the multiplier is 3 +
                        // 1 + 2 = 6 times ResearchStationOnPlanetBaseValue.
                        result += area.ScoreValue + GameMechanics.PlanetarySystemBaseValuePerTile +
                              (area.Tiles.Count + 1 + aiValue) * GameMechanics.ResearchStationOnPlanetBaseValue;
                    }
                }
            }
            return result;
        }

        public override void PlayTileFromStacks()
        {
            base.PlayTileFromStacks();

            // The reset must come before scoring, because the scoring only overwrites these fields
            // when it beats the stored score.
            _forceEmissaryPlacement = false;
            bestClosingScore = 0;
            bestPossibleMove = null;

            var results = new int[4];
            // A stack is scored only while it has tiles left, with both sides of its tile
            // considered.
            if (Board.Stack.FirstStackAvailableCount > 0)
            {
                results[0] = CheckIfBestValueForClosingArea(CheckTileOnStack(1).Sides[0]);
                results[1] = CheckIfBestValueForClosingArea(CheckTileOnStack(1).Sides[1]);
            }
            if (Board.Stack.SecoundStackAvailableCount > 0)
            {
                results[2] = CheckIfBestValueForClosingArea(CheckTileOnStack(2).Sides[0]);
                results[3] = CheckIfBestValueForClosingArea(CheckTileOnStack(2).Sides[1]);
            }
            Tile nextTile;
            PossibleMove move = bestPossibleMove;
            // No side of either tile closes an area with a positive score, so fall back to a
            // random stack, chosen evenly when both have tiles.
            if (move == null)
            {
                if (Board.Stack.FirstStackAvailableCount > 0 && Board.Stack.SecoundStackAvailableCount > 0)
                {

                    // Int Random.Range excludes the upper bound, so this yields 0 or 1.
                    int random = UnityEngine.Random.Range(0, 2);
                    nextTile = random == 0
                        ? Board.Stack.GetNextFromFirstStack()
                        : Board.Stack.GetNextFromSecoundStack();
                }
                else
                {
                    nextTile = Board.Stack.FirstStackAvailableCount > 0
                        ? Board.Stack.GetNextFromFirstStack()
                        : Board.Stack.GetNextFromSecoundStack();
                }
                // An empty draw ends the turn without placing a tile.
                if (nextTile == null)
                    return;
                move = GetPossbibleMoveOnTile(nextTile);
            }
            PutTileOnBoard(move);
        }

        /// <summary>
        /// Chooses one board action in falling priority: an emissary on the tile just laid, then an
        /// upgrade in a closed nebula area, then one in a closed planetary area, else research.
        /// </summary>
        public override void MakeActionOnBoard()
        {
            GoTrianLog.Log("AI Making Action On Board");
            TileSide tileSide = Board.LatestTileInPreview.CurrentSideOnBoard;
            if (Board.IsLatestTilePossibleForEmissary() && !tileSide.TradeOutpost)
            {
                float chanceToPlace = UnityEngine.Random.Range(0f, 1f);
                // Float Random.Range can return 0 and 1, so placement happens for values above
                // 0.4, about 60 percent of the time; otherwise the upgrades are tried.
                if (chanceToPlace> 0.4f)
                {
                    PutEmissaryOnTile(tileSide);
                    GoTrianLog.Log("AI Made Action On Board");
                    return;
                }
            }

            List<Tile> possibleTiles = Board.GetPossibleTilesToUpgradeEmissary(UpgradeLevel.ResearchStation, Player.PlayerId);
            IEnumerable<Tile> closedNebulaAreaTiles = possibleTiles.Where(x => x.IsInClosedNebulaArea);
            // Reuses the sequence if it is already an array, else materializes it once so Any,
            // Count and indexing do not rerun the filter.
            Tile[] allNebulas = closedNebulaAreaTiles as Tile[] ?? closedNebulaAreaTiles.ToArray();
            if (allNebulas.Any())
            {
                // Picks one eligible tile uniformly; the index stays below the length since the
                // upper bound is exclusive.
                int random = UnityEngine.Random.Range(0, allNebulas.Count());
                Tile tile = allNebulas[random];
                Board.UpgradeEmissaryOnBoard(tile.CurrentSideOnBoard.EmissarySlot.Emissary);
                GoTrianLog.Log("AI Made Action On Board");
                return;
            }
            possibleTiles = Board.GetPossibleTilesToUpgradeEmissary(UpgradeLevel.ResearchStation, Player.PlayerId);
            IEnumerable<Tile> closedPlanetaryAreaTiles = possibleTiles.Where(x => x.IsInClosedPlanetaryArea);
            Tile[] allPlanectary = closedPlanetaryAreaTiles as Tile[] ?? closedPlanetaryAreaTiles.ToArray();
            if (allPlanectary.Any())
            {
                int random = UnityEngine.Random.Range(0, allPlanectary.Count());
                Tile tile = allPlanectary[random];
                Board.UpgradeEmissaryOnBoard(tile.CurrentSideOnBoard.EmissarySlot.Emissary);
                GoTrianLog.Log("AI Made Action On Board");
                return;
            }
            Board.FollowResearch(GameMechanics.ResarchBaseValue);
            GoTrianLog.Log("AI Made Action On Board");
        }

        public override string GetAvatarId()
        {
            return "AIAvatar_003";
        }

        protected override void PutEmissaryOnTile(TileSide tileSide)
        {
            PutEmissaryOnTileRandomly(tileSide);
        }

        /// <summary>
        /// Places the first of the player's emissaries not yet on board into a random slot; the
        /// side must offer a slot or the indexing throws.
        /// </summary>
        protected void PutEmissaryOnTileRandomly(TileSide tileSide)
        {
            TileSlotType slot = tileSide.GetEmissarySlots[UnityEngine.Random.Range(0, tileSide.GetEmissarySlots.Count)];
            Board.PutEmissaryOnBoard(Player.Emissares.Find(i => !i.IsOnBoard), tileSide.Tile, slot);
        }

        /// <summary>
        /// Tries a random side first and turns to the other when it has no legal cell, then picks a
        /// random cell or the only one. If neither side has a cell, cells[0] throws.
        /// </summary>
        protected override PossibleMove GetPossbibleMoveOnTile(Tile tile)
        {
            int sideIndex = UnityEngine.Random.Range(0, 2);
            TileSide side = sideIndex == 0 ? tile.GetSide(TileSideType.Side_A) : tile.GetSide(TileSideType.Side_B);
            var cells = Board.GetPossibleCellsToPut(side);

            if (cells.Count == 0)
            {
                // The check treats a Side value of 0 as side A, so the other side is B.
                side = tile.GetSide(side.Side == 0 ? TileSideType.Side_B : TileSideType.Side_A);
                cells = Board.GetPossibleCellsToPut(side);
            }

            return cells.Count > 1 ? cells[UnityEngine.Random.Range(0, cells.Count)] : cells[0];
        }

        /// <summary>
        /// Places the move's tile on its cell: without a top position when the move has none, with
        /// the only one when there is one, otherwise with a random one.
        /// </summary>
        protected override void PutTileOnBoard(PossibleMove possibleMove)
        {
            if (possibleMove.TopPositions.Count == 0)
            {
                Board.PutTileInPreviewOnBoard(possibleMove.Cell.SlotPosition, possibleMove.NewTile);
                GoTrianLog.Log("AI put tile on board");
                return;
            }

            TileTopPosition position = possibleMove.TopPositions.Count == 1
                ? possibleMove.TopPositions.First()
                : possibleMove.TopPositions[UnityEngine.Random.Range(0, possibleMove.TopPositions.Count)];

            Board.PutTileInPreviewOnBoard(possibleMove.Cell.SlotPosition, possibleMove.NewTile, position);
            GoTrianLog.Log("AI put tile on board");
        }
    }
}
