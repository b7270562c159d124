using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Workflow.Actions;
using GameBoard.Logic;
using GameBoard.Logic.Decks.Tile;

namespace Assets.Scripts.Player.Ai.Behaviours
{
    /// <summary>
    /// Strongest opponent: attacks with an exmitter when that returns human emissaries, otherwise
    /// plays the side and cell of either stack's tile that touches the most placed tiles, so areas
    /// close; then builds stations before placing emissaries, and researches last.
    /// </summary>
    public class HardAiBehaviour : AiBehaviour
    {
        #region Constructors

        public HardAiBehaviour(global::Player player) : base(player)
        {

        }

        #endregion

        public override void PlayTileFromStacks()
        {
            base.PlayTileFromStacks();
            if (TryPlayingExmitter())
            {
                return;
            }

            var moves = new List<PossibleMove>();
            foreach (var tile in new[] { tileOnStack1, tileOnStack2 }.Where(t => t != null))
            {
                var move = GetPossbibleMoveOnTile(tile);
                if (move != null)
                {
                    moves.Add(move);
                }
            }

            if (moves.Count == 0)
            {
                return;
            }

            PutTileOnBoard(moves.OrderByDescending(m => UsedNeighbours(m.Cell)).First());
        }

        public override void MakeActionOnBoard()
        {
            foreach (var level in new[] { UpgradeLevel.SpaceStation, UpgradeLevel.ResearchStation })
            {
                // The offer can hold another player's station, which this opponent leaves alone.
                var tile = Board.GetPossibleTilesToUpgradeEmissary(level, Player.PlayerId).FirstOrDefault(t => t.CurrentSideOnBoard.EmissarySlot.Emissary.Player == Player);
                if (tile != null)
                {
                    Board.UpgradeEmissaryOnBoard(tile.CurrentSideOnBoard.EmissarySlot.Emissary);
                    return;
                }
            }

            if (!TryPutEmissaryOnLatestTile())
            {
                FollowResearch();
            }
        }

        public override string GetAvatarId()
        {
            return "AIAvatar_005";
        }

        protected override void PutEmissaryOnTile(TileSide tileSide)
        {
            Board.PutEmissaryOnBoard(Player.Emissares.Find(i => !i.IsOnBoard), tileSide.Tile, tileSide.GetEmissarySlots[0]);
        }

        protected override PossibleMove GetPossbibleMoveOnTile(Tile tile)
        {
            return MoveByNeighbours(tile, false);
        }

        protected override void PutTileOnBoard(PossibleMove possibleMove)
        {
            PutMoveInPreview(possibleMove, 0);
        }
    }
}
