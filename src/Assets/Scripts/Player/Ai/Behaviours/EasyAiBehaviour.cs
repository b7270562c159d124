/*
 * Drives a computer player that decides by chance alone. PlayTileFromStacks draws from a randomly
 * chosen non-empty stack, then GetPossbibleMoveOnTile and PutTileOnBoard pick a random side, cell
 * and top position. MakeActionOnBoard afterwards places an emissary on the tile just laid or
 * follows research.
 */
using System;
using Assets.Scripts.Workflow.Actions;
using GameBoard.Logic;
using GameBoard.Logic.Decks.Tile;

namespace Assets.Scripts.Player.Ai.Behaviours
{
    public class EasyAiBehaviour : AiBehaviour
    {
        public EasyAiBehaviour(global::Player player) : base(player)
        {
        }

        public override void PlayTileFromStacks()
        {
            Tile nextTile;
            // With tiles on both stacks one is chosen evenly; otherwise the first stack is used if
            // it has tiles, else the second.
            if (Board.Stack.FirstStackAvailableCount > 0 && Board.Stack.SecoundStackAvailableCount > 0)
            {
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
            // Nothing drawn ends the turn without a placement.
            if (nextTile == null)
                return;
            PossibleMove move = GetPossbibleMoveOnTile(nextTile);
            PutTileOnBoard(move);
        }

        public override void MakeActionOnBoard()
        {
            TileSide tileSide = Board.LatestTileInPreview.CurrentSideOnBoard;
            // An emissary is considered only when the new side has a slot, the player has an
            // emissary left, and the side is neither a trade outpost nor IsInExmiterRange.
            if (tileSide.GetEmissarySlots.Count > 0 && Player.GetAvailableEmissary > 0 && !tileSide.TradeOutpost &&
                !tileSide.IsInExmiterRange)
            {
                // Range(0, 100) yields 0 to 99, so values 0 to 40 (41 of 100) choose research and
                // the rest place an emissary.
                int chance = UnityEngine.Random.Range(0, 100);
                if (chance <= 40)
                {
                    FollowResearch();
                    return;
                }
                PutEmissaryOnTile(tileSide);
            }
            else
            {
                FollowResearch();
            }
        }

        public override string GetAvatarId()
        {
            return "AIAvatar_004";
        }

        /// <summary>
        /// Puts the first emissary not yet on board into a random slot; MakeActionOnBoard has
        /// already checked that a slot exists.
        /// </summary>
        protected override void PutEmissaryOnTile(TileSide tileSide)
        {
            TileSlotType slot =
                tileSide.GetEmissarySlots[
                    UnityEngine.Random.Range(0, tileSide.GetEmissarySlots.Count)];
            Board.PutEmissaryOnBoard(Player.Emissares.Find(i => !i.IsOnBoard), tileSide.Tile, slot);
        }

        /// <summary>
        /// Uses a random side, switching to the other when it has no legal cell, then a random
        /// cell; if neither side has one, cells[0] throws.
        /// </summary>
        protected override PossibleMove GetPossbibleMoveOnTile(Tile tile)
        {
            int sideIndex = UnityEngine.Random.Range(0, 2);
            TileSide side = sideIndex == 0 ? tile.GetSide(TileSideType.Side_A) : tile.GetSide(TileSideType.Side_B);
            var cells = Board.GetPossibleCellsToPut(side);

            if (cells.Count == 0)
            {
                side = tile.GetSide(side.Side == 0 ? TileSideType.Side_B : TileSideType.Side_A);
                cells = Board.GetPossibleCellsToPut(side);
            }

            return cells.Count > 1 ? cells[UnityEngine.Random.Range(0, cells.Count)] : cells[0];
        }

        /// <summary>
        /// Places without a top position when the move offers none, else with the single one or a
        /// random one.
        /// </summary>
        protected override void PutTileOnBoard(PossibleMove possibleMove)
        {
            if (possibleMove.TopPositions.Count == 0)
            {
                Board.PutTileInPreviewOnBoard(possibleMove.Cell.SlotPosition, possibleMove.NewTile);
                return;
            }

            TileTopPosition position = possibleMove.TopPositions.Count == 1
                ? possibleMove.TopPositions[0]
                : possibleMove.TopPositions[UnityEngine.Random.Range(0, possibleMove.TopPositions.Count)];

            Board.PutTileInPreviewOnBoard(possibleMove.Cell.SlotPosition, possibleMove.NewTile, position);
        }
    }
}
