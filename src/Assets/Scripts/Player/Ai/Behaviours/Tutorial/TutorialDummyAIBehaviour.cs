/*
 * Drives a tutorial AI opponent that makes nearly every choice at random. PlayTileFromStacks draws
 * a tile from one of two stacks, lets GetPossbibleMoveOnTile pick a side and a cell, and hands
 * that move to PutTileOnBoard, which picks a rotation. MakeActionOnBoard then acts on the tile
 * just placed. It may put an emissary there; if not, it upgrades an emissary to a research station
 * in a closed nebula, then in a closed planetary area, unless the current mission excludes that.
 * Failing both, it falls back to FollowResearch.
 */
using System;
using System.Linq;
using Assets.Scripts.Extensions;
using Assets.Scripts.Workflow.Actions;
using Campaign.Logic;
using GameBoard.Logic;
using GameBoard.Logic.Decks.Tile;

namespace Assets.Scripts.Player.Ai.Behaviours.Tutorial
{
    public class TutorialDummyAIBehaviour : AiBehaviour
    {
        public TutorialDummyAIBehaviour(global::Player player)
            : base(player)
        {

        }

        public override void PlayTileFromStacks()
        {
            Tile tile = null;
            // When both stacks hold tiles a coin flip picks one; Random.Range with int bounds
            // excludes the upper bound, so index is 0 or 1.
            if (Board.Stack.FirstStackAvailableCount > 0 && Board.Stack.SecoundStackAvailableCount > 0)
            {
                int index = UnityEngine.Random.Range(0, 2);
                tile = index == 0
                    ? Board.Stack.GetNextFromFirstStack(true)
                    : Board.Stack.GetNextFromSecoundStack(true);
            }
            else
            {
                // Otherwise the first stack is used if it has tiles, else the second.
                tile = Board.Stack.FirstStackAvailableCount > 0 ? Board.Stack.GetNextFromFirstStack(true) : Board.Stack.GetNextFromSecoundStack(true);
            }

            // With no tile drawn, nothing is placed this turn.
            if (tile == null)
                return;

            PossibleMove possibleMove = GetPossbibleMoveOnTile(tile);

            PutTileOnBoard(possibleMove);
        }

        public override void MakeActionOnBoard()
        {
            TileSide latestTileSide = Board.LatestTileInPreview.CurrentSideOnBoard;

            // Emissaries go only on tiles that allow one and are not trade outposts.
            if (Board.IsLatestTilePossibleForEmissary() && !latestTileSide.TradeOutpost)
            {
                float randomValue = UnityEngine.Random.Range(0f, 1f);
                // Range(0f, 1f) is a float draw, so values above 0.4 give roughly a 60% chance of
                // placing an emissary; otherwise the upgrades below are tried.
                if (randomValue > 0.4f)
                {
                    PutEmissaryOnTile(latestTileSide);
                    return;
                }
            }

            // Nebula upgrades are tried first and are skipped when the mission excludes
            // ResearchStationOnNebula.
            if (!Campaign.Logic.CampaignManager.CurrentCampaign.CurrentMission.Excludes.Any(x => x == ExcludeType.ResearchStationOnNebula))
            {
                var posibleTilestoUpgrades = Board.GetPossibleTilesToUpgradeEmissary(UpgradeLevel.ResearchStation, Player.PlayerId);

                // Turned into an array so a random index can address it.
                var nebulaTiles = posibleTilestoUpgrades.Where(x => x.IsInClosedNebulaArea).ToArray();

                if (nebulaTiles.Any())
                {
                    int index = UnityEngine.Random.Range(0, nebulaTiles.Count());
                    var tile = nebulaTiles[index];

                    Board.UpgradeEmissaryOnBoard(tile.CurrentSideOnBoard.EmissarySlot.Emissary);
                    return;
                }
            }

            if (!Campaign.Logic.CampaignManager.CurrentCampaign.CurrentMission.Excludes.Any(x => x == ExcludeType.ResearchStationOnPlanet))
            {
                var posibleTilestoUpgrades = Board.GetPossibleTilesToUpgradeEmissary(UpgradeLevel.ResearchStation, Player.PlayerId);
                var planetaryTiles = posibleTilestoUpgrades.Where(x => x.IsInClosedPlanetaryArea);

                // Reuses the sequence if it is already an array, else copies it, so it is
                // enumerated once.
                var planetaryTileArray = planetaryTiles as Tile[] ?? planetaryTiles.ToArray();
                if (planetaryTileArray.Any())
                {
                    int index = UnityEngine.Random.Range(0, planetaryTileArray.Count());
                    var tile = planetaryTileArray[index];

                    Board.UpgradeEmissaryOnBoard(tile.CurrentSideOnBoard.EmissarySlot.Emissary);
                    return;
                }
            }

            // Reached only when no emissary was placed and no upgrade was made.
            FollowResearch();
        }

        public override string GetAvatarId()
        {
            return "AIAvatar_009";
        }

        protected override void PutEmissaryOnTile(TileSide tileSide)
        {
            PutEmissaryOnTileRandomly(tileSide);
        }


        private void PutEmissaryOnTileRandomly(TileSide tileSide)
        {
            // Picks one of the side's emissary slots uniformly at random.
            TileSlotType type = tileSide.GetEmissarySlots[UnityEngine.Random.Range(0, tileSide.GetEmissarySlots.Count)];
            // Uses the first of the player's emissaries that is not on the board.
            Board.PutEmissaryOnBoard(Player.Emissares.Find(i => i.IsOnBoard == false), tileSide.Tile, type);
        }


        protected override PossibleMove GetPossbibleMoveOnTile(Tile tile)
        {
            int sideTypeIndex = UnityEngine.Random.Range(0, 2);

            var tileSide = sideTypeIndex == 0 ? tile.GetSide(TileSideType.Side_A) : tile.GetSide(TileSideType.Side_B);

            var possibleMoves = Board.GetPossibleCellsToPut(tileSide);

            // If the randomly chosen side fits nowhere, the other side is tried.
            if (possibleMoves.Count == 0)
            {
                tileSide = tile.GetSide(tileSide.Side == TileSideType.Side_A ? TileSideType.Side_B : TileSideType.Side_A);
                possibleMoves = Board.GetPossibleCellsToPut(tileSide);
            }

            // With several moves one is picked at random; a single move is taken as is.
            return possibleMoves.Count > 1 ? possibleMoves[UnityEngine.Random.Range(0, possibleMoves.Count)] : possibleMoves[0];
        }

        protected override void PutTileOnBoard(PossibleMove possibleMove)
        {
            // With no rotation choices the tile is placed in its default rotation.
            if (possibleMove.TopPositions.Count == 0)
            {
                Board.PutTileInPreviewOnBoard(possibleMove.Cell.SlotPosition, possibleMove.NewTile, TileTopPosition.ORIGIN);
                return;
            }

            // Random rotation among the allowed ones, e.g. with 4 choices Range(0, 4) yields 0 to
            // 3.
            var topPosition = possibleMove.TopPositions.Count == 1 ? possibleMove.TopPositions[0] : possibleMove.TopPositions[UnityEngine.Random.Range(0, possibleMove.TopPositions.Count)];
            Board.PutTileInPreviewOnBoard(possibleMove.Cell.SlotPosition, possibleMove.NewTile, topPosition);
        }
    }
}
