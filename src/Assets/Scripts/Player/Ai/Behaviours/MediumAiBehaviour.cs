/*
 * Runs one computer opponent's turn in two calls. The tile step draws from a stack chosen by coin
 * flip when both have tiles, puts a random side on a random legal cell and hands the move to the
 * board preview. The board action reads the latest previewed tile and, about 60% of the time when
 * it may take an emissary and is no trade outpost, places one there. Otherwise an emissary on a
 * research-station candidate is upgraded, closed nebula areas before closed planetary ones, and
 * research follows when neither has a candidate.
 */
using System;
using System.Linq;
using GameBoard.Logic;
using GameBoard.Logic.Decks.Tile;
using Tools;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Player.Ai.Behaviours
{
   public class MediumAiBehaviour : AiBehaviour
    {

      #region Constructors

      public MediumAiBehaviour(global::Player player) : base(player)
         {

      }

      #endregion

      public override void PlayTileFromStacks()
      {
            Tile nextTile;

      // Both stacks non-empty: Random.Range(0, 2) gives 0 or 1, picking the first or second stack
      // with equal odds.
      if (Board.Stack.FirstStackAvailableCount > 0 && Board.Stack.SecoundStackAvailableCount > 0)
         {
            int randomPlayTile = Random.Range(0, 2);
               nextTile = randomPlayTile == 0 ? Board.Stack.GetNextFromFirstStack() : Board.Stack.GetNextFromSecoundStack();
      }
      else
     {
         // Otherwise the first stack is preferred while it has tiles.
         nextTile = Board.Stack.FirstStackAvailableCount > 0 ? Board.Stack.GetNextFromFirstStack() : Board.Stack.GetNextFromSecoundStack();
      }

          // No tile could be drawn, so nothing is placed this turn.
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

               // The draw lies in [0, 1] inclusive; only values above 0.4 place the emissary,
               // about 60% of turns.
               var putEmissaryChance = UnityEngine.Random.Range(0f, 1f);

               if (putEmissaryChance > 0.4f)
               {
                    PutEmissaryOnTile(latestTileSide);
                   GoTrianLog.Log("AI Made Action On Board");

                    return;
               }
      }

      // Upgrade candidates are tried in a fixed order: closed nebula areas first, then closed
      // planetary areas below.
      var possibleTiles = Board.GetPossibleTilesToUpgradeEmissary(Assets.Scripts.Workflow.Actions.UpgradeLevel.ResearchStation, this.Player.PlayerId);

      var filteredTiles = possibleTiles.Where(x => x.IsInClosedNebulaArea);

      // The lazy Where result is turned into an array once, so the count and the indexed read
      // agree.
      var tilesMatchingCondition = filteredTiles as Tile[] ?? filteredTiles.ToArray();

            if (tilesMatchingCondition.Any())
            {
                  // With two candidates Random.Range(0, 2) yields index 0 or 1.
                  var tileIndex = Random.Range(0, tilesMatchingCondition.Count());

                  var currentTile = tilesMatchingCondition[tileIndex];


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

            // Research is the fallback when no emissary was placed and no upgrade candidate
            // matched either filter.
            Board.FollowResearch(GameMechanics.ResarchBaseValue);

      GoTrianLog.Log("AI Made Action On Board");
      }

      public override string GetAvatarId()
      {
          return "AIAvatar_001";
      }

       protected override void PutEmissaryOnTile(TileSide tileSide)
       {
           PutEmissaryOnTileRandomly(tileSide);
       }

      private void PutEmissaryOnTileRandomly(TileSide tileSide)
      {
            // Slots are chosen uniformly; the emissary is the first one in the player's list not
            // yet on the board.
            var randomSlot = tileSide.GetEmissarySlots[Random.Range(0, tileSide.GetEmissarySlots.Count)];

            Board.PutEmissaryOnBoard(this.Player.Emissares.Find(i => !i.IsOnBoard), tileSide.Tile, randomSlot);

      }

      protected override PossibleMove GetPossbibleMoveOnTile(Tile tile)
       {
          // A coin flip picks the side; when it has no legal cell, the other side is tried once.
          var randomSide = Random.Range(0, 2);
            TileSide tileSide = randomSide == 0 ? tile.GetSide(TileSideType.Side_A) : tile.GetSide(TileSideType.Side_B);

      var possibleToPutSlots = Board.GetPossibleCellsToPut(tileSide);

      if (possibleToPutSlots.Count == 0)
                {
                    tileSide = tile.GetSide(tileSide.Side == TileSideType.Side_A ? TileSideType.Side_B : TileSideType.Side_A);
                    possibleToPutSlots = Board.GetPossibleCellsToPut(tileSide);
                }

           // A random cell among several, or the only one when a single cell is listed.
           return possibleToPutSlots.Count > 1 ? possibleToPutSlots[Random.Range(0, possibleToPutSlots.Count)] : possibleToPutSlots[0];
      }

       protected override void PutTileOnBoard(PossibleMove possibleMove)
       {
           // With no top positions only the slot position is passed; otherwise the single top
           // position, or a random one, goes with it.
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
