/*
 * Holds a saved game as plain serializable fields and turns it back into a running game in two
 * steps. CreateGamePlayConfiguration builds the player setup from the stored players, parsing each
 * color text and AI type name, and keeps a reference to this save on the configuration.
 * ReadAndExecuteAllMoves then replays the stored moves in array order against
 * GameWorkflow.Instance and Board, making each move's owner the current player first. Order
 * matters, because area-closing moves act on whatever area contains Board.LatestTile at that
 * point.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using System.Linq;
using UnityEngine;

using GameBoard.Logic.Areas;

namespace GameBoard.Logic.LoadAndSave 
{
    /// <summary>
    /// The constructor starts every array empty, so on a fresh instance the loops in both methods
    /// run zero times instead of meeting null.
    /// </summary>
    [System.Serializable]
    public class SaveDataTemplate
    {
        public string JSON = string.Empty;

        /// <summary>
        /// Evaluated once, when the object is created. It is true only when a challenge manager
        /// exists and has a current challenge.
        /// </summary>
        public bool IsAsyncGameMode = GOTNetworkManager.ChallangeManager != null && GOTNetworkManager.ChallangeManager.CurrentChallange != null;
        public bool IsGameFinished;

        public string BackgroundId = string.Empty;
        public string TimeStemp = string.Empty;
        public string TurnState = string.Empty;

        public int CurrentPlayerTurn = 1;

        public int PlayersCount;
        public SavePlayerDataTemplate[] Players;

        public SaveMoveDataTemplate[] Moves;

        public string ShuffleDecks = string.Empty;

        public string[] DlcAvailable;

        public string GameVersion = string.Empty;

        public int Mission = -1;
        public int Campaign = -1;

        public SaveDataTemplate()
        {
            Players = new SavePlayerDataTemplate[0];
            
            Moves = new SaveMoveDataTemplate[0];

            DlcAvailable = new string[0];
        }

        /// <summary>
        /// Returns null when PlayersCount is 0, so callers must check for it. Otherwise it adds one
        /// PlayerTemplate per entry of Players, and the loop runs over that array's own length, not
        /// PlayersCount.
        /// </summary>
        public GamePlayConfiguration CreateGamePlayConfiguration()
        {
            GamePlayConfiguration playConfig = new GamePlayConfiguration();
            playConfig.Players = new List<PlayerTemplate>();

            if (this.PlayersCount == 0)
            {
                return null;
            }

            for (int i = 0; i < this.Players.Length; i++)
            {
                SavePlayerDataTemplate t = this.Players[i];

                // For text like "RGBA(1.000, 0.500, 0.000, 1.000)", Split gives four parts.
                // Substring(5) strips the five-character "RGBA(" to leave "1.000", and the last
                // part loses its spaces and ")". Text with fewer than four comma-separated parts
                // throws.
                string[] rgba = t.Color.Split(',');
                rgba[0] = rgba[0].Substring(5);

                rgba[1] = rgba[1].Trim();
                rgba[2] = rgba[2].Trim();
                rgba[3] = rgba[3].Trim();

                rgba[3] = rgba[3].TrimEnd(')');

                // The text has a decimal point whatever the current culture.
                Color color = new Color(float.Parse(rgba[0], CultureInfo.InvariantCulture), float.Parse(rgba[1], CultureInfo.InvariantCulture), float.Parse(rgba[2], CultureInfo.InvariantCulture), float.Parse(rgba[3], CultureInfo.InvariantCulture));

                // AiType is parsed only for AI players; a name not in the enum throws. Human
                // players get None, which marks a seat as human.
                playConfig.Players.Add(new PlayerTemplate { AiType = t.IsAi ? (AiType)Enum.Parse(typeof(AiType), t.AiType) : AiType.None, PlayerColor = color, PlayerId = t.PlayerId, AvatarId = t.AvatarId }); 
            }

            playConfig.Excludes = new List<ExcludeType>();
            // The stored DLC names are appended to the configuration's existing list rather than
            // replacing it.
            playConfig.DlcAvailable.AddRange(this.DlcAvailable);
            playConfig.SaveData = this;

            return playConfig;
        }

        /// <summary>
        /// Every lookup by PlayerId, TileKey or EmissaryInternalId searches objects that already
        /// exist, so players and decks must be set up before this runs.
        /// </summary>
        public void ReadAndExecuteAllMoves()
        {
            for (int i = 0; i < this.Moves.Length; i++)
            {
                SaveMoveDataTemplate move = this.Moves[i];
                // Set before the switch because the CollectMinerals case credits
                // GameWorkflow.Instance.CurrentPlayerTurn instead of looking the player up again.
                GameWorkflow.Instance.CurrentPlayerTurn = GameWorkflow.Instance.Players.Find(j => j.PlayerId == move.PlayerId);
                
                // MoveType holds an enum name; a name not in the enum throws, and enum values with
                // no case here are skipped.
                switch ((MoveType)Enum.Parse(typeof(MoveType), move.MoveType))
                {
                    case MoveType.NewTileOnBoard:
                        Vector2 position = new Vector2(move.CellPositionX, move.CellPositionY);
                        Decks.Tile.TileSide side = Board.TilesInDecks.Find(j => j.HaveKey(move.TileKey)).GetSide(move.TileKey);
                        Decks.Tile.TileTopPosition rotation = (Decks.Tile.TileTopPosition)Enum.Parse(typeof(Decks.Tile.TileTopPosition), move.TileTopRotation);
                        Board.PutTileInPreviewOnBoard(position, side, rotation, move.PlayerId);
                        break;
                    case MoveType.Teleport:
                        Decks.Tile.TileSide sideTp = Board.TilesInDecks.Find(j => j.HaveKey(move.TileKey)).GetSide(move.TileKey);
                        Player tpPlayer = GameWorkflow.Instance.Players.Find(j => j.PlayerId == move.PlayerId);
                        Emissary tpEmissary = tpPlayer.Emissares.FirstOrDefault(j => j.InternalId == move.EmissaryInternalId);
                        TileSlotType tpSlotType = (TileSlotType)Enum.Parse(typeof(TileSlotType), move.TileSlotType);
                        Board.PutEmissaryOnBoardFromTeleport(tpEmissary, sideTp.Tile, tpSlotType, tpPlayer);
                        // Closed areas are recalculated after this move rather than once at the
                        // end, so each following move in the list sees the updated areas.
                        Board.CalculateClosedAreas();
                        break;
                    case MoveType.NewEmissaryOnBoard:
                        Decks.Tile.TileSide sideEmissary = Board.TilesInDecks.Find(j => j.HaveKey(move.TileKey)).GetSide(move.TileKey);
                        TileSlotType slotTypeEmessary = (TileSlotType)Enum.Parse(typeof(TileSlotType), move.TileSlotType);
                        Player player = GameWorkflow.Instance.Players.Find(j => j.PlayerId == move.PlayerId);
                        Emissary emissary = player.Emissares.FirstOrDefault(j => j.InternalId == move.EmissaryInternalId);
                        Board.PutEmissaryOnBoard(emissary, sideEmissary.Tile, slotTypeEmessary, move.PlayerId);
                        Board.CalculateClosedAreas();
                        break;
                    case MoveType.UpgradeEmissaryToResearchStation:
                    // Both upgrade kinds make the same call; only the stored
                    // UpgradeFromTradeOutpost flag is passed, not the move type.
                    case MoveType.UpgradeResearchStationToSpaceStation:
                        Player playerUpgrade = GameWorkflow.Instance.Players.Find(j => j.PlayerId == move.PlayerId);
                        Emissary emissaryUpgrade = playerUpgrade.Emissares.FirstOrDefault(j => j.InternalId == move.EmissaryInternalId);
                        Board.UpgradeEmissaryOnBoard(emissaryUpgrade, move.PlayerId, move.UpgradeFromTradeOutpost);
                        break;
                    case MoveType.Research:
                        Board.FollowResearch(move.ResearchScore, move.PlayerId);
                        Board.CalculateClosedAreas();
                        break;    
                    case MoveType.AreaCloseScore:
                        // AreaType holds the enum name MoveData wrote, so "Nebula" picks nebula
                        // areas and any other value is treated as planetary. The saved id is
                        // written onto the area containing Board.LatestTile, so later moves can
                        // find that area by it.
                        if(move.AreaType.Equals("Nebula"))
                            Board.AllNebulaAreas.FirstOrDefault(x => x.Tiles.Contains(Board.LatestTile)).InternalId = move.AreaInternalId;
                        else
                        {
                            PlanetaryArea area = Board.AllPlanetaryAreas.FirstOrDefault(x => x.Tiles.Contains(Board.LatestTile));
                            if (area != null)
                                area.InternalId = move.AreaInternalId;
                        }
                        break;
                    case MoveType.CollectMinerals:
                        // The nebula is found among the closed areas by the AreaInternalId saved
                        // with the move.
                        NebulaArea nebulaArea = Board.ClosedArea.NebulaAreas.FirstOrDefault(j => j.InternalId == move.AreaInternalId);
                        GameWorkflow.Instance.CurrentPlayerTurn.CollectMinerals(Board.ExtractMinerals(nebulaArea, move.PlayerId));
                        break;
                    case MoveType.ReturnEmissary:
                        Player playerReturn = GameWorkflow.Instance.Players.Find(j => j.PlayerId == move.PlayerId);
                        Emissary emissaryReturn = playerReturn.Emissares.FirstOrDefault(j => j.InternalId == move.EmissaryInternalId);
                        Board.ReturnEmissaryToPlayer(emissaryReturn, false);
                        break;
                }
            }
        }

    }
}
