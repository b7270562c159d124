/*
 * Plays a tutorial opponent with no strategy. Each tile step draws from a random non-empty stack
 * and puts a random side on a random legal cell in the board preview. Each board action is
 * research with 0, so its own turns never place or upgrade emissaries.
 */
using GameBoard.Logic;
using GameBoard.Logic.Decks.Tile;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Player.Ai.Behaviours.Tutorial
{
    public class Tutorial1AIBehaviour : AiBehaviour
    {
        #region Constructors

        public Tutorial1AIBehaviour(global::Player player) : base(player)
        {

        }

        #endregion

        public override void PlayTileFromStacks()
        {
            Tile nextTile;


            // Random.Range(0, 2) yields 0 or 1, so each stack is picked half the time when both
            // have tiles; otherwise the first stack is used if it has any.
            if (Board.Stack.FirstStackAvailableCount > 0 && Board.Stack.SecoundStackAvailableCount > 0)
            {
                int randomPlayTile = Random.Range(0, 2);
                nextTile = randomPlayTile == 0 ? Board.Stack.GetNextFromFirstStack() : Board.Stack.GetNextFromSecoundStack();
            }
            else
            {
                nextTile = Board.Stack.FirstStackAvailableCount > 0 ? Board.Stack.GetNextFromFirstStack() : Board.Stack.GetNextFromSecoundStack();
            }

            // Nothing could be drawn, so no tile is placed.
            if (nextTile == null)
            {
                return;
            }

            var possibleMove = GetPossbibleMoveOnTile(nextTile);

            PutTileOnBoard(possibleMove);
        }

        public override void MakeActionOnBoard()
        {
            Board.FollowResearch(0);
        }

        public override string GetAvatarId()
        {
            return "AIAvatar_008";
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
            // If the randomly chosen side fits nowhere, the other side is tried once; with three
            // legal cells the index drawn is 0, 1 or 2.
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
            // With no top positions only the slot position is passed. With one, it is used
            // directly; with several, one is drawn uniformly.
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
