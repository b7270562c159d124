/*
 * Plays one opponent's turn through the neighbour-based helpers of the base class. The tile step
 * drains the first stack before touching the second and skips placement when the draw or the
 * chosen move is null. The board step falls back to research whenever the latest tile takes no
 * emissary.
 */
using GameBoard.Logic;
using GameBoard.Logic.Decks.Tile;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Player.Ai.Behaviours
{
    /// <summary>
    /// Opponent that spreads out: it plays its tile on the legal cell touching the fewest placed
    /// tiles and puts an emissary on every tile it can, researching only when it cannot.
    /// </summary>
    public class OverExpansiveAIBehaviour : AiBehaviour
    {
        #region Constructors

        public OverExpansiveAIBehaviour(global::Player player) : base(player)
        {

        }

        #endregion

        public override void PlayTileFromStacks()
        {
            var nextTile = Board.Stack.FirstStackAvailableCount > 0
                ? Board.Stack.GetNextFromFirstStack(true)
                : Board.Stack.GetNextFromSecoundStack(true);
            if (nextTile == null)
            {
                return;
            }

            var move = GetPossbibleMoveOnTile(nextTile);
            if (move != null)
            {
                PutTileOnBoard(move);
            }
        }

        public override void MakeActionOnBoard()
        {
            if (!TryPutEmissaryOnLatestTile())
            {
                FollowResearch();
            }
        }

        public override string GetAvatarId()
        {
            return "AIAvatar_006";
        }

        protected override void PutEmissaryOnTile(TileSide tileSide)
        {
            // Each emissary slot of the side is equally likely.
            var slot = tileSide.GetEmissarySlots[Random.Range(0, tileSide.GetEmissarySlots.Count)];
            Board.PutEmissaryOnBoard(Player.Emissares.Find(i => !i.IsOnBoard), tileSide.Tile, slot);
        }

        protected override PossibleMove GetPossbibleMoveOnTile(Tile tile)
        {
            return MoveByNeighbours(tile, true);
        }

        protected override void PutTileOnBoard(PossibleMove possibleMove)
        {
            // The top-position index is uniform over the list: with four positions Random.Range(0,
            // 4) yields 0 to 3.
            PutMoveInPreview(possibleMove, Random.Range(0, possibleMove.TopPositions.Count));
        }
    }
}
