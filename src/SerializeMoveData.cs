/*
 * Turns the running game into a SaveDataTemplate and stores or reloads it. SerializeGame fills the
 * shared static JsonSaveData in a fixed order: timestamp and background, then the turn and session
 * state, then the players, then the recorded moves. SaveGame sends the result to the campaign,
 * challenge or local store, and Load either parses JSON into JsonSaveData or returns the stored
 * local save. A template is reused across calls until the constructor or Load replaces it, so
 * fields that a call does not set keep their earlier values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using GameBoard.Logic;
using Campaign.Logic;
using GameBoard.Logic.LoadAndSave;
using SaveData;
using Tools;
using UnityEngine;
public class SerializeMoveData
{
    /// <summary>
    /// The raw values that the constructor received.
    /// </summary>
    public Dictionary<string, object> Dictionary { get; private set; }

    /// <summary>
    /// Holds the same keys as Dictionary, with each value turned into its string form.
    /// </summary>
    public Hashtable Data { get; private set; }

    /// <summary>
    /// Shared by every static method; SerializeGame fills this same instance and returns it, so
    /// every caller gets the same object.
    /// </summary>
    [field: SerializeField]
    public static SaveDataTemplate JsonSaveData { get; private set; } = new SaveDataTemplate();

    public SerializeMoveData(Dictionary<string, object> dictionary)
    {
        // Each new instance resets the shared template.
        JsonSaveData = new SaveDataTemplate();

        Dictionary = dictionary;

        GenerateHashtable();
    }

    private void GenerateHashtable()
    {
        Data = new Hashtable();
        foreach (var keyValue in Dictionary)
        {
            // Every value must be non-null, because ToString is called on it.
            Data.Add(keyValue.Key, keyValue.Value.ToString());
        }
    }

    private static void SerializePlayers()
    {
        // The array is sized by PlayerCount but filled from Configuration.Players, so there must
        // be no more configured players than PlayerCount.
        JsonSaveData.Players = new SavePlayerDataTemplate[GameWorkflow.Instance.PlayerCount];

        for (int i = 0; i < GameWorkflow.Configuration.Players.Count; i++)
        {
            PlayerTemplate player = GameWorkflow.Configuration.Players[i];

            JsonSaveData.Players[i] = new SavePlayerDataTemplate();

            SavePlayerDataTemplate savedPlayer = JsonSaveData.Players[i];

            savedPlayer.PlayerId = player.PlayerId;
            savedPlayer.IsAi = player.IsAi;
            savedPlayer.AiType = player.AiType.ToString();
            savedPlayer.Color = player.PlayerColor.ToString();
            // Players that are not on the network are stored with an empty identifier.
            savedPlayer.PlayFabId = player.IsNetworkPlayer ? player.PlayerNetwork.PlayFabId : string.Empty;
            savedPlayer.AvatarId = player.AvatarId ?? string.Empty;
        }
    }

    private static void SerializeGameState(bool getNextPlayerTurn = false)
    {
        var turn = GameWorkflow.Instance.TurnState;

        // With getNextPlayerTurn, the saved turn belongs to the player who comes after the current
        // one.
        var currentPlayer = getNextPlayerTurn
            ? GameWorkflow.Instance.GetNextPlayerTurn().PlayerId
            : GameWorkflow.Instance.CurrentPlayerTurn.PlayerId;

        JsonSaveData.TurnState = turn.ToString();
        JsonSaveData.CurrentPlayerTurn = currentPlayer;
        JsonSaveData.IsGameFinished = GameWorkflow.Instance.IsGameFinished;
        JsonSaveData.PlayersCount = GameWorkflow.Instance.PlayerCount;
        JsonSaveData.ShuffleDecks = Board.GetShuffleDecksForNetworkHost(false);
        JsonSaveData.GameVersion = GameConfiguration.Instance.GameVersionNumber.ToString(CultureInfo.InvariantCulture);
        JsonSaveData.DlcAvailable = GameWorkflow.Configuration.DlcAvailable.ToArray();

        // Outside a campaign, Campaign and Mission are left as the template already held them.
        if (CampaignManager.IsCampaignGame)
        {
            JsonSaveData.Campaign = CampaignManager.CurrentCampaign.CampaignId;
            JsonSaveData.Mission = CampaignManager.CurrentCampaign.CurrentMission.MissionIndex;
        }
    }

    private static void SerializeMovesData()
    {
        // Preview moves are left out. The count and FindAll use the same predicate, so moves and
        // the array have the same length and index.
        JsonSaveData.Moves = new SaveMoveDataTemplate[Board.Moves.Count(i => i.MoveType != GameBoard.Logic.MoveType.NewTileInPreviewOnBoard)];

        var moves = Board.Moves.FindAll(i => i.MoveType != GameBoard.Logic.MoveType.NewTileInPreviewOnBoard);

        for (int i = 0; i < JsonSaveData.Moves.Length; i++)
        {
            MoveData move = moves[i];

            JsonSaveData.Moves[i] = new SaveMoveDataTemplate();

            SaveMoveDataTemplate savedMove = JsonSaveData.Moves[i];

            // Each move type copies only its own fields. TradeOutpost leaves a template with
            // default values in its slot, and any other unlisted type throws.
            switch (move.MoveType)
            {
                case GameBoard.Logic.MoveType.NewTileOnBoard:
                    savedMove.PlayerId = move.PlayerId;
                    savedMove.CellPositionX = move.CellPosition.x;
                    savedMove.CellPositionY = move.CellPosition.y;
                    savedMove.TileKey = move.TileSide.Key;
                    savedMove.TileTopRotation = move.TileTopRotation.ToString();
                    savedMove.MoveType = move.MoveType.ToString();
                    savedMove.MessageType = "NewMove";
                    break;
                case GameBoard.Logic.MoveType.NewEmissaryOnBoard:
                case GameBoard.Logic.MoveType.Teleport:
                    savedMove.PlayerId = move.PlayerId;
                    savedMove.TileKey = move.TileSide.Key;
                    savedMove.MoveType = move.MoveType.ToString();
                    savedMove.CellPositionX = move.CellPosition.x;
                    savedMove.CellPositionY = move.CellPosition.y;
                    savedMove.TileSlotType = move.TileSlotType.ToString();
                    savedMove.EmissaryInternalId = move.Emissary.InternalId;
                    savedMove.IsTeleport = move.MoveType == GameBoard.Logic.MoveType.Teleport;
                    savedMove.MessageType = "NewMove";
                    break;
                case GameBoard.Logic.MoveType.UpgradeEmissaryToResearchStation:
                case GameBoard.Logic.MoveType.UpgradeResearchStationToSpaceStation:
                    savedMove.PlayerId = move.PlayerId;
                    savedMove.MoveType = move.MoveType.ToString();
                    savedMove.CellPositionX = move.CellPosition.x;
                    savedMove.CellPositionY = move.CellPosition.y;
                    savedMove.EmissaryInternalId = move.Emissary.InternalId;
                    savedMove.UpgradeFromTradeOutpost = move.UpgradeFromTradeOutpost;
                    savedMove.MessageType = "NewMove";
                    break;
                case GameBoard.Logic.MoveType.Research:
                    savedMove.PlayerId = move.PlayerId;
                    savedMove.MoveType = move.MoveType.ToString();
                    savedMove.ResearchScore = move.ResearchScore;
                    savedMove.MessageType = "NewMove";
                    break;
                case GameBoard.Logic.MoveType.CollectMinerals:
                    savedMove.PlayerId = move.PlayerId;
                    savedMove.MoveType = move.MoveType.ToString();
                    savedMove.MineralsCount = move.MineralsCount;
                    savedMove.AreaInternalId = move.ClosedArea.InternalId;
                    savedMove.MessageType = "NewMove";
                    break;
                case GameBoard.Logic.MoveType.AreaCloseScore:
                    savedMove.PlayerId = move.PlayerId;
                    savedMove.MoveType = move.MoveType.ToString();
                    savedMove.ResearchScore = move.ResearchScore;
                    savedMove.AreaInternalId = move.ClosedArea.InternalId;
                    savedMove.AreaType = move.AreaType.ToString();
                    savedMove.MessageType = "NewMove";
                    break;
                case GameBoard.Logic.MoveType.ReturnEmissary:
                    savedMove.PlayerId = move.PlayerId;
                    savedMove.MoveType = move.MoveType.ToString();
                    savedMove.EmissaryInternalId = move.Emissary.InternalId;
                    savedMove.IsExmiterAction = move.IsExmiterAction;
                    savedMove.MessageType = "NewMove";
                    break;
                case GameBoard.Logic.MoveType.TradeOutpost:
                    break;
                case GameBoard.Logic.MoveType.NewTileInPreviewOnBoard:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Serializes the board state without saving it
    /// </summary>
    public static SaveDataTemplate SerializeGame(bool getNextPlayerTurn = false)
    {
        // Invariant culture with its default format, unlike GameOptions' configured format.
        JsonSaveData.TimeStemp = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);

        // Challenge games keep whatever BackgroundId the template already held.
        if (!GameWorkflow.Configuration.IsChallangeGame)
        {
            JsonSaveData.BackgroundId = GameWorkflow.Configuration.BackgroundId;
        }

        SerializeGameState(getNextPlayerTurn);

        SerializePlayers();

        // Runs last, after the turn state and the players are written.
        SerializeMovesData();

        return JsonSaveData;
    }


    /// <summary>
    /// Serializes the game and saves it as a campaign,
    /// challenge or local game
    /// </summary>
    public static SaveDataTemplate SaveGame()
    {
        JsonSaveData = SerializeGame();

        // Campaign saves take precedence; otherwise a current challenge goes to the challenge
        // manager, and in any other case the game is saved locally.
        if (CampaignManager.IsCampaignGame)
        {
            JsonSaveData = SerializeGame();
            SaveDataManager.SaveBoard(SaveType.CampaignGame, JsonSaveData);


            return JsonSaveData;
        }

        if (GOTNetworkManager.ChallangeManager != null && GOTNetworkManager.ChallangeManager.CurrentChallange != null)
        {
            GOTNetworkManager.ChallangeManager.SaveChallange(JsonSaveData);
        }
        else
        {
            SaveDataManager.SaveBoard(SaveType.LocalGame, JsonSaveData);
        }

        return JsonSaveData;
    }


    /// <summary>
    /// Load only save game json data
    /// without loading the game.
    /// Return null if no is a save data;
    /// </summary>
    public static SaveDataTemplate GetSaveGameData()
    {
        // Check the file to serialize the data with has to exist
        var folder = Application.persistentDataPath;
        var path = System.IO.Path.Combine(folder, "saveData.json");

        // The file only has to exist. Load() with no argument returns the local save held by
        // SaveDataManager and does not read this file.
        return System.IO.File.Exists(path) ? Load() : null;
    }

    /// <summary>
    /// Get a save data if corresponding to a game campaña
    /// </summary>
    public static SaveDataTemplate GetSaveCampaignMovesData()
    {
        // Expects SaveDataManager.Saves to hold a campaign entry.
        return SaveDataManager.Saves.Find(i => i.Type == SaveType.CampaignGame).LocalSaveData;
    }

    /// <summary>
    /// Load a game by a board system data
    /// </summary>
    /// <param name="jsonString"> can be a ' ' empty</param>
    /// <returns></returns>
    public static SaveDataTemplate Load(string jsonString = "")
    {
        // Parsed JSON replaces the shared template, while the empty default returns the LocalGame
        // entry and leaves JsonSaveData as it was.
        if (jsonString != string.Empty)
        {
            JsonSaveData = JsonUtility.FromJson<SaveDataTemplate>(jsonString);

            return JsonSaveData;
        }


        return SaveDataManager.Saves.Find(i => i.Type == SaveType.LocalGame).LocalSaveData;
    }

}
