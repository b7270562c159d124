/*
 * Scripts the first four tile placements of a tutorial opponent and plays randomly after that. A
 * counter picks the step. Steps 0 and 1 put side B of the first stack's next tile on the first
 * legal cell, step 2 puts side A on the first cell with exactly one top position, and step 3 puts
 * side A next to a placed tile with a fixed side key. Later tiles come from a random stack and
 * land on a random side and cell. The board action is always research with 0.
 */
using GameBoard.Logic;
using GameBoard.Logic.Decks.Tile;
using System.Linq;
using Tools;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Player.Ai.Behaviours.Tutorial
{
    public class Tutorial0AIBehaviour : AiBehaviour
    {
        /// <summary>
        /// It advances only at the end of PlayTileFromStacks, so a step that returns early is
        /// played again on the next call.
        /// </summary>
        private int _moveCounter;

        #region Constructors

        public Tutorial0AIBehaviour(global::Player player) : base(player)
        {
            this._moveCounter = 0;
        }

        #endregion

        public override void PlayTileFromStacks()
        {
            Tile nextTile;

            if (this._moveCounter == 0)
            {
                // Scripted steps draw from the first stack and take the first cell the board
                // lists, so the result follows the board's ordering of moves.
                nextTile = Board.Stack.GetNextFromFirstStack(false);
                var possibleMoves = Board.GetPossibleCellsToPut(nextTile.GetSide(TileSideType.Side_B));
                PutTileOnBoard(possibleMoves[0]);
            }
            else if (this._moveCounter == 1)
            {
                nextTile = Board.Stack.GetNextFromFirstStack(false);
                var possibleMoves = Board.GetPossibleCellsToPut(nextTile.GetSide(TileSideType.Side_B));
                PutTileOnBoard(possibleMoves[0]);
            }
            else if (this._moveCounter == 2)
            {
                nextTile = Board.Stack.GetNextFromFirstStack(false);
                var possibleMoves = Board.GetPossibleCellsToPut(nextTile.GetSide(TileSideType.Side_A));
                // Only cells with exactly one top position qualify, so placement needs no random
                // top-position choice.
                var possibleMove = possibleMoves.FirstOrDefault(x => x.TopPositions.Count == 1);
                PutTileOnBoard(possibleMove);
            }
            else if (this._moveCounter == 3)
            {
                nextTile = Board.Stack.GetNextFromFirstStack(false);
                var possibleMoves = Board.GetPossibleCellsToPut(nextTile.GetSide(TileSideType.Side_A));
                PossibleMove possibleMove = null;
                // Moves are checked in list order, and within each move the top, right and left
                // neighbours in turn; the first move next to a used cell whose side key matches
                // wins. The bottom neighbour is not checked.
                foreach (var move in possibleMoves)
                {
                    if (move.Cell.TopNeighbor.IsInUse && move.Cell.TopNeighbor.CurrentTileSide.Key == "GoT#57A")
                    {
                        possibleMove = move;
                        break;
                    }
                    if (move.Cell.RightNeighbor.IsInUse && move.Cell.RightNeighbor.CurrentTileSide.Key == "GoT#57A")
                    {
                        possibleMove = move;
                        break;
                    }
                    if (move.Cell.LeftNeighbor.IsInUse && move.Cell.LeftNeighbor.CurrentTileSide.Key == "GoT#57A")
                    {
                        possibleMove = move;
                        break;
                    }
                }

                // Without a match the step logs an error and returns before the counter moves, so
                // the next call retries step 3.
                if (possibleMove == null)
                {
                    GoTrianLog.LogError("Tutorial move #3 not found");
                    return;
                }

                PutTileOnBoard(possibleMove);
            }
            else
            {
                // Step 4 onwards: a coin flip between stacks when both have tiles, else the first
                // non-empty one.
                if (Board.Stack.FirstStackAvailableCount > 0 && Board.Stack.SecoundStackAvailableCount > 0)
                {
                    int randomPlayTile = Random.Range(0, 2);
                    nextTile = randomPlayTile == 0 ? Board.Stack.GetNextFromFirstStack() : Board.Stack.GetNextFromSecoundStack();
                }
                else
                {
                    nextTile = Board.Stack.FirstStackAvailableCount > 0 ? Board.Stack.GetNextFromFirstStack() : Board.Stack.GetNextFromSecoundStack();
                }

                if (nextTile == null)
                {
                    return;
                }

                var possibleMove = GetPossbibleMoveOnTile(nextTile);

                PutTileOnBoard(possibleMove);
            }
            this._moveCounter++;
        }

        public override void MakeActionOnBoard()
        {
            Board.FollowResearch(0);
        }

        public override string GetAvatarId()
        {
            return "AIAvatar_007";
        }

        /// <summary>
        /// Not used by this opponent's own turns; places the first free emissary on the first slot.
        /// </summary>
        protected override void PutEmissaryOnTile(TileSide tileSide)
        {
            Board.PutEmissaryOnBoard(Player.Emissares.Find(i => !i.IsOnBoard), tileSide.Tile, tileSide.GetEmissarySlots[0]);
        }

        protected override PossibleMove GetPossbibleMoveOnTile(Tile tile)
        {
            // A coin flip picks the side, and the other side is tried once if it fits nowhere;
            // several cells mean a uniform draw.
            var randomSide = Random.Range(0, 2);
            TileSide tileSide = randomSide == 0 ? tile.GetSide(TileSideType.Side_A) : tile.GetSide(TileSideType.Side_B);

            var possibleToPutSlots = Board.GetPossibleCellsToPut(tileSide);

            if (possibleToPutSlots.Count == 0)
            {
                tileSide = tile.GetSide(tileSide.Side == TileSideType.Side_A ? TileSideType.Side_B : TileSideType.Side_A);
                possibleToPutSlots = Board.GetPossibleCellsToPut(tileSide);
            }

            return possibleToPutSlots.Count > 1 ? possibleToPutSlots[Random.Range(0, possibleToPutSlots.Count)] : possibleToPutSlots[0];
        }

        protected override void PutTileOnBoard(PossibleMove possibleMove)
        {
            // No top positions: the tile is placed by slot position only.
            if (possibleMove.TopPositions.Count == 0)
            {
                Board.PutTileInPreviewOnBoard(possibleMove.Cell.SlotPosition, possibleMove.NewTile);

                return;
            }

            var topPosition = possibleMove.TopPositions.Count == 1 ? possibleMove.TopPositions[0] : possibleMove.TopPositions[Random.Range(0, possibleMove.TopPositions.Count)];

            Board.PutTileInPreviewOnBoard(possibleMove.Cell.SlotPosition, possibleMove.NewTile, topPosition);
        }
    }
}
