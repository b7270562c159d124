/*
 * Runs one computer opponent's turn in two calls. PlayTileFromStacks lets the base step and an
 * exmitter attempt act first. Failing that, it draws a tile from a stack chosen by coin flip when
 * both have tiles, puts a random side on a random legal cell and sends the move to the board
 * preview. MakeActionOnBoard reads the latest previewed tile and, about 60% of the time when that
 * tile may take an emissary and is no trade outpost, places one. Otherwise it upgrades an emissary
 * on a research-station candidate, trying closed nebula areas before closed planetary ones, and
 * follows research when neither has a candidate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameBoard.Logic;
using GameBoard.Logic.Decks.Tile;
using Tools;
using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

namespace Assets.Scripts.Player.Ai.Behaviours
{
   public class ExmitterOveruserSimpleAiBehaviour : AiBehaviour
    {
       private Tile currentTile;
        private PossibleMove currentPlanetMove;
     private int currentPLayingStack;

        #region Constructors

      public ExmitterOveruserSimpleAiBehaviour(global::Player player) : base(player)
        {

      }

        #endregion

      public override void PlayTileFromStacks()
      {
          base.PlayTileFromStacks();

          // A successful exmitter play ends the tile step, so no tile is drawn from the stacks.
          if (TryPlayingExmitter())
        {
                return;
      }
        Tile nextTile;


      // With both stacks non-empty the choice is a coin flip: the int overload of Random.Range
      // excludes its upper bound, so it yields 0 (first stack) or 1 (second).
      if (Board.Stack.FirstStackAvailableCount > 0 && Board.Stack.SecoundStackAvailableCount > 0)
         {
         int randomPlayTile = Random.Range(0, 2);
               nextTile = randomPlayTile == 0 ? Board.Stack.GetNextFromFirstStack() : Board.Stack.GetNextFromSecoundStack();
      }
      else
     {
               // With at most one stack non-empty, the first is used if it has tiles, otherwise
               // the second.
               nextTile = Board.Stack.FirstStackAvailableCount > 0 ? Board.Stack.GetNextFromFirstStack() : Board.Stack.GetNextFromSecoundStack();
      }

          // Nothing could be drawn, so the turn places no tile.
          if (nextTile == null)
         {
               return;
      }

        var possibleMove = GetPossbibleMoveOnTile(nextTile);

          PutTileOnBoard(possibleMove);
      }

      public override void MakeActionOnBoard()
      {
            GoTrianLog.Log("AI Making Action On Board");

      var latestTileSide = Board.LatestTileInPreview.CurrentSideOnBoard;
          if (Board.IsLatestTilePossibleForEmissary() && !latestTileSide.TradeOutpost)
         {

               // The float overload includes both ends, and only values above 0.4 place an
               // emissary, which gives roughly 60%; the remaining draws fall through to the
               // upgrade checks.
               var putEmissaryChance = UnityEngine.Random.Range(0f, 1f);

               if (putEmissaryChance > 0.4f)
               {
                    PutEmissaryOnTile(latestTileSide);
                   GoTrianLog.Log("AI Made Action On Board");

                    return;
               }
      }

      var possibleTiles = Board.GetPossibleTilesToUpgradeEmissary(Assets.Scripts.Workflow.Actions.UpgradeLevel.ResearchStation, this.Player.PlayerId);

      var filteredTiles = possibleTiles.Where(x => x.IsInClosedNebulaArea);

      // Where yields a lazy sequence, so it is materialised once and Any, Count and the index all
      // see the same elements.
      var tilesMatchingCondition = filteredTiles as Tile[] ?? filteredTiles.ToArray();

            if (tilesMatchingCondition.Any())
            {
                  // Random.Range(0, n) returns 0 to n-1, so with three candidates the index is 0,
                  // 1 or 2, each equally likely.
                  var tileIndex = Random.Range(0, tilesMatchingCondition.Count());

                  var currentTile = tilesMatchingCondition[tileIndex];


                  // The upgrade acts on the emissary held in the emissary slot of the tile's
                  // current side.
                  Board.UpgradeEmissaryOnBoard(currentTile.CurrentSideOnBoard.EmissarySlot.Emissary);

                  GoTrianLog.Log("AI Made Action On Board");

                  return;
            }


      possibleTiles = Board.GetPossibleTilesToUpgradeEmissary(Assets.Scripts.Workflow.Actions.UpgradeLevel.ResearchStation, this.Player.PlayerId);

      var filteredTilesPlanetary = possibleTiles.Where(x => x.IsInClosedPlanetaryArea);

      var tilesMatchingCondition2 = filteredTilesPlanetary as Tile[] ?? filteredTilesPlanetary.ToArray();

            if (tilesMatchingCondition2.Any())
            {
                  var tileIndex = Random.Range(0, tilesMatchingCondition2.Count());

                  var currentTile = tilesMatchingCondition2[tileIndex];


                  Board.UpgradeEmissaryOnBoard(currentTile.CurrentSideOnBoard.EmissarySlot.Emissary);

                  GoTrianLog.Log("AI Made Action On Board");

                  return;
            }

            // Reached only when no emissary was placed and neither area filter found a candidate.
            Board.FollowResearch(GameMechanics.ResarchBaseValue);

      GoTrianLog.Log("AI Made Action On Board");
      }

      public override string GetAvatarId()
      {
          return "AIAvatar_002";
      }

       protected override void PutEmissaryOnTile(TileSide tileSide)
       {
           PutEmissaryOnTileRandomly(tileSide);
       }

      private void PutEmissaryOnTileRandomly(TileSide tileSide)
      {
            // Every slot of the side is equally likely; the emissary used is the first in the
            // player's list that is not yet on the board.
            var randomSlot = tileSide.GetEmissarySlots[Random.Range(0, tileSide.GetEmissarySlots.Count)];

            Board.PutEmissaryOnBoard(this.Player.Emissares.Find(i => !i.IsOnBoard), tileSide.Tile, randomSlot);

      }

      protected override PossibleMove GetPossbibleMoveOnTile(Tile tile)
       {
          // The starting side is a coin flip. If that side fits nowhere, the other side is tried
          // once and its list is used as it is.
          var randomSide = Random.Range(0, 2);
            TileSide tileSide = randomSide == 0 ? tile.GetSide(TileSideType.Side_A) : tile.GetSide(TileSideType.Side_B);

      var possibleToPutSlots = Board.GetPossibleCellsToPut(tileSide);

      if (possibleToPutSlots.Count == 0)
                {
                    tileSide = tile.GetSide(tileSide.Side == TileSideType.Side_A ? TileSideType.Side_B : TileSideType.Side_A);
                    possibleToPutSlots = Board.GetPossibleCellsToPut(tileSide);
                }

           // A single option is taken directly; with several, one is drawn uniformly.
           return possibleToPutSlots.Count > 1 ? possibleToPutSlots[Random.Range(0, possibleToPutSlots.Count)] : possibleToPutSlots[0];
      }

       protected override void PutTileOnBoard(PossibleMove possibleMove)
       {
           // A move without top positions is placed by slot position alone. Otherwise a top
           // position is passed as well: the only one, or a random one when there are several.
           if (possibleMove.TopPositions.Count == 0)
            {
        Board.PutTileInPreviewOnBoard(possibleMove.Cell.SlotPosition, possibleMove.NewTile);
                GoTrianLog.Log("AI put tile on board");

return;
}

        var topPosition = possibleMove.TopPositions.Count == 1 ? possibleMove.TopPositions[0] : possibleMove.TopPositions[Random.Range(0, possibleMove.TopPositions.Count)];

        Board.PutTileInPreviewOnBoard(possibleMove.Cell.SlotPosition, possibleMove.NewTile, topPosition);
            GoTrianLog.Log("AI put tile on board");
        }
    }
}
