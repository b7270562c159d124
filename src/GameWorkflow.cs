/*
 * Runs one game session as a turn state machine, from setup or save replay through each player's
 * turn to game over and restart. InitGamePlay seats the players, builds or replays the board and,
 * one second later, DelayGameStart sets the first state. Board moves arrive through MessageKit and
 * Workflow, which calls SwitchToNextState. That method checks the expected source state before
 * moving on and starts the matching coroutine for minerals, scoring or turn end. Each TurnState
 * assignment is broadcast, and AI players skip the checked steps by jumping straight to score
 * counting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameBoard.Logic;
using GameBoard.Logic.Areas;
using System.Linq;
using Prime31.MessageKit;
using UI.ModalWindows;
using UI.ModalWindows.CloseArea;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Color = UnityEngine.Color;

public class GameWorkflow : Singleton<GameWorkflow>
{
    /// <summary>
    /// Backing field for TurnState; SwitchToNextState's error log reads it directly.
    /// </summary>
    private TurnState _turnState;
    /// <summary>
    /// Holds the running CountScore coroutine so PrepreationToCountingScore can stop it before
    /// starting another; FinishPlayerTurn sets it to null once a turn's scoring has ended.
    /// </summary>
    public Coroutine CountingScoreCoroutine;
    public bool IsGameFinished;
    public bool IsInitialized;
    /// <summary>
    /// Set in the inspector; copied into the default configuration only when no configuration
    /// exists and this list is non-empty.
    /// </summary>
    public List<ExcludeType> PreExcludes;
    /// <summary>
    /// Serialized save text; a non-empty value makes Start load the game from it instead of
    /// starting a new one.
    /// </summary>
    [Multiline]
    public string SaveFile;

    public GameWorkflow()
    {
    }

    /// <summary>
    /// Static, so it keeps the last exclusion list built by InitGamePlay; when the configuration
    /// has none it starts as an empty list.
    /// </summary>
    public static List<ExcludeType> Excludes { get; private set; }

    public int PlayerCount { get; protected set; }

    public Player CurrentPlayerTurn { get; set; }

    public static GamePlayConfiguration Configuration { get; set; }

    public Player MyPlayer
    {
        // Picks the first player that is neither remote nor AI, and gives null when every seat is
        // remote or AI.
        get { return Players.Find(i => !i.IsNetworkPlayer && !i.IsAi); }
    }

    public List<Player> Players { get; protected set; }

    public TurnState TurnState
    {
        get { return _turnState; }
        // Every assignment is logged in debug builds and posted as OnTurnStateChanged, even when
        // the new value equals the old one, so observers must accept repeated states.
        private set
        {
            if (Debug.isDebugBuild)
                Tools.GoTrianLog.Log("[GameWorkflow][StateChanged][Logic]: " + _turnState + " => " + value);
            _turnState = value;
            MessageKit<TurnState>.post(MessageTypes.OnTurnStateChanged, _turnState);
        }
    }

    protected override void Start()
    {
        if (Configuration != null)
            print("# Players in game holder: " + Configuration.Players.Count);
        // A save string set in the inspector takes priority over any configuration carried in the
        // static Configuration.
        if (SaveFile != string.Empty)
        {
            LoadGameFromEditor();
        }
        else
        {
            InitGamePlay();
        }
    }

    private void LoadGameFromEditor()
    {
        var save = SerializeMoveData.Load(SaveFile);
        Configuration = save.CreateGamePlayConfiguration();
        // The state is set before InitGamePlay, so observers see AddTileToBoard while the saved
        // moves are being replayed.
        Instance.TurnState = TurnState.AddTileToBoard;

        InitGamePlay(Configuration);
    }

    /// <summary>
    /// Invoked by name one second after InitGamePlay, so renaming this method breaks game start
    /// without a compile error. The timeout observers are added only here, once the delay has
    /// passed.
    /// </summary>
    private void DelayGameStart()
    {
        MessageKit.post(MessageTypes.OnRunGameCounter);
        MessageKit<Player>.post(MessageTypes.OnNextPlayerTurn, CurrentPlayerTurn);
        MessageKit.addObserver(MessageTypes.OnTurnTimeoutIn10, OnTurnTimeoutIn10);
        MessageKit.addObserver(MessageTypes.OnTurnTimout, OnTurnTimeout);
        // A new game starts with Players[0], which InitGamePlay made current. A loaded game
        // resumes with the player stored in the save and refreshes the score for the replayed
        // board.
        if (Configuration.SaveData == null)
        {
            if (Players[0].IsAi)
            {
                StartCoroutine(AiTurn());
            }

            TurnState = TurnState.AddTileToBoard;
        }
        else
        {
            if (CurrentPlayerTurn.IsAi) StartCoroutine(AiTurn());
            TurnState = TurnState.AddTileToBoard;
            RefreshScore();
        }

        if (Debug.isDebugBuild)
            Tools.GoTrianLog.Log("[GameWorkflow][InitGamePlay][Logic]: Game was initalized");

        IsInitialized = true;
    }

    /// <summary>
    /// Resource counts come from the ResourcesConfiguration entry chosen by GetTagResourcesIndex,
    /// so SetPlayersCount has to run before any player is added. A non-null playerNetwork selects
    /// the networked Player constructor.
    /// </summary>
    public Player InitPlayerForNewGame(int playerId, AiType aiType, Color color, PlayerNetwork playerNetwork)
    {
        var resourcesForPlayers = GameConfiguration.Instance.ResourcesConfiguration[GetTagResourcesIndex()];
        if (Players == null)
        {
            Players = new List<Player>();
        }
        var newPlayer = playerNetwork == null
            ? new Player(resourcesForPlayers.EmissaryCount, resourcesForPlayers.ResearchStationCount,
                resourcesForPlayers.SpaceStationCount, playerId, aiType, color)
            : new Player(resourcesForPlayers.EmissaryCount, resourcesForPlayers.ResearchStationCount,
                resourcesForPlayers.SpaceStationCount, playerId, aiType, color, playerNetwork);
        Players.Add(newPlayer);
        // PlayerNumber is the seat index in the order players are added: the first player gets 0
        // and the third gets 2.
        newPlayer.PlayerNumber = Players.Count - 1;
        if (Debug.isDebugBuild)
            Tools.GoTrianLog.Log("[GameWorkflow][InitPlayer][Logic]: New Player: " + playerId + " was initialized");
        return newPlayer;
    }

    public void SetPlayersCount(int count)
    {
        PlayerCount = count;
    }

    public static void RefreshScore()
    {
        MessageKit.post(MessageTypes.OnScoreRefresh);
    }

    /// <summary>
    /// Maps the player count to a resources index: 2 gives 0, 3 gives 1 and 4 gives 2. Any other
    /// count, including 0 before SetPlayersCount runs, falls back to 0.
    /// </summary>
    public int GetTagResourcesIndex()
    {
        var index = 0;
        switch (PlayerCount)
        {
            case 2:
                index = 0;
                break;
            case 3:
                index = 1;
                break;
            case 4:
                index = 2;
                break;
        }
        return index;
    }


    /// <summary>
    /// Wraps around the seat order. With three players and the current one at index 2, it returns
    /// Players[0]. If the current player is not in the list, IndexOf gives -1 and the result is
    /// Players[1], or Players[0] when only one player is seated.
    /// </summary>
    public Player GetNextPlayerTurn()
    {
        var index = Players.IndexOf(CurrentPlayerTurn);
        if (index >= Players.Count - 1)
        {
            return Players[0];
        }
        return Players[index + 1];
    }

    /// <summary>
    /// Called only from FinishPlayerTurn while the state is EndTurn. Wrapping back to the first
    /// seat also posts OnAllPlayersTurnEnd, which marks a completed round.
    /// </summary>
    private void NextPlayerTurn()
    {
        MessageKit.post(MessageTypes.OnTurnEnd);
        var index = Players.IndexOf(CurrentPlayerTurn);
        if (Debug.isDebugBuild)
            Tools.GoTrianLog.Log("[GameWorkflow][PlayerEndTurn][Logic]: Player End: " + CurrentPlayerTurn.PlayerId);
        if (index >= Players.Count - 1)
        {
            CurrentPlayerTurn = Players[0];
            MessageKit.post(MessageTypes.OnAllPlayersTurnEnd);
        }
        else
        {
            CurrentPlayerTurn = Players[index + 1];
        }
        // The game is saved after the current player has moved on, so a reload resumes with the
        // next player.
        SerializeMoveData.SaveGame();
        MessageKit<Player>.post(MessageTypes.OnNextPlayerTurn, CurrentPlayerTurn);
        if (Debug.isDebugBuild)
            Tools.GoTrianLog.Log("[GameWorkflow][PlayerEndTurn][Logic]: Player Start: " + CurrentPlayerTurn.PlayerId);
        // AiTurn runs up to its first wait right away, so the state switch below still takes
        // effect before the AI acts.
        if (CurrentPlayerTurn.IsAi)
        {
            StartCoroutine(AiTurn());
        }
        // Moves EndTurn to CollectMinerals, which starts the mineral collection coroutine for the
        // new current player.
        SwitchToNextState(TurnState.EndTurn, TurnState.CollectMinerals);
    }

    /// <summary>
    /// Plays an AI turn in timed steps (0.25 s, 0.4 s, 0.25 s) and then forces CountScore directly,
    /// bypassing the Action checks in SwitchToNextState.
    /// </summary>
    private IEnumerator AiTurn()
    {
        if (CurrentPlayerTurn.Ai == null)
            Tools.GoTrianLog.Log("Nie ma AI czyli źle się przełączyła tura");
        // The player is captured first so every later step acts on the same AI, even if
        // CurrentPlayerTurn changes during the waits.
        var localCurrPlayer = CurrentPlayerTurn;
        yield return new WaitForSeconds(0.25f);
        localCurrPlayer.Ai.PlayTileFromStacks();
        yield return new WaitForSeconds(0.4f);
        localCurrPlayer.Ai.MakeActionOnBoard();
        yield return new WaitForSeconds(0.25f);
        SwitchToCountingScore();
    }

    /// <summary>
    /// Gathers minerals from every extractable nebula controlled by the current player at the start
    /// of their turn.
    /// </summary>
    private IEnumerator CollectMinerals()
    {
        var controlledNebulas = Board.ClosedArea.GetControlledNebulasByPlayer(CurrentPlayerTurn.PlayerId);
        if (controlledNebulas.Count <= 0)
        {
            if (Debug.isDebugBuild)
                Tools.GoTrianLog.Log("[GameWorkflow][ExtractMinerals][Logic]: Nothing to collect for player: " +
                                     CurrentPlayerTurn.PlayerId);
        }
        else
        {
            // When DlcAvailable contains this key, a modal is shown for each extractable nebula in
            // turn, and each one is waited on before the next opens.
            if (Configuration.DlcAvailable.Contains("WEALTHOFANCIENTS"))
            {
                foreach (var closedNebula in controlledNebulas.Where(closedNebula => closedNebula.CanBeExtracted))
                    yield return
                        StartCoroutine(
                            CollectBigMineralsModalWindowView.instance.Show(
                                closedNebula.Minerals.ToArray(),
                                closedNebula.GetExtractionLevel,
                                closedNebula.PlayerControlledId));
            }
            else
            {
                // Without that key, minerals go straight to the current player, and a single modal
                // shows the total. For example, two nebulas yielding 2 and 3 minerals show 5, and
                // no modal appears when the total is 0.
                var mineralsCount = 0;
                foreach (var closedNebula in controlledNebulas.Where(closedNebula => closedNebula.CanBeExtracted))
                {
                    var mineralsExtracted = Board.ExtractMinerals(closedNebula);
                    CurrentPlayerTurn.CollectMinerals(mineralsExtracted);
                    mineralsCount += mineralsExtracted.Count;
                }

                if (mineralsCount > 0)
                {
                    (UIManager.instance._GetModalWindow(ModalWindowType.CollectingMinerals) as CollectedMineralsModalWindow).Show(
                        mineralsCount, CurrentPlayerTurn.PlayerId);
                }
                yield return new WaitForSeconds(0.5f);
            }
        }
        // Only human players move on to AddTileToBoard here; an AI stays in CollectMinerals until
        // its AiTurn forces CountScore.
        if (!CurrentPlayerTurn.IsAi)
            SwitchToNextState(TurnState.CollectMinerals, TurnState.AddTileToBoard);
        yield return null;
    }

    /// <summary>
    /// Runs after a tile is placed. If the tile's side on the board has Exmiter set, emissaries are
    /// returned for each neighbouring cell, one cell every 0.5 s. The turn state is left unchanged.
    /// </summary>
    private IEnumerator PrepreationToActions(MoveData latestMove)
    {
        if (latestMove.Tile.CurrentSideOnBoard.Exmiter)
        {
            Tools.GoTrianLog.Log("Exmitter spotted");
            // Neighbour tiles are mapped to their grid slot positions, which key BoardView's
            // CellsLocation lookup.
            var cellsInRange = Board.GetNeighborsTiles(latestMove.Tile).Select(i => i.Cell.SlotPosition).ToList();
            foreach (var cellView in cellsInRange.Select(cell => BoardView.Instance.CellsLocation[cell]))
            {
                Tools.GoTrianLog.Log("Exmitter procedure started");
                BoardView.Instance.ReturnEmissariesInExmiterRange(cellView);
                yield return new WaitForSeconds(0.5f);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Shows the score for each area closed this turn, one area at a time, and then moves
    /// CountScore to EndTurn. Areas are skipped while the board is loading from a save.
    /// </summary>
    private IEnumerator CountScore()
    {
        if (Debug.isDebugBuild)
            Tools.GoTrianLog.Log("[GameWorkflow][CountScore][Logic]: Counting score");
        RefreshScore();
        // LatestAreaCreated holds only areas closed this turn, because FinishPlayerTurn clears it
        // before the next player starts.
        if (Board.ClosedArea.LatestAreaCreated.Count > 0 && !Board.IsBoardLoadingFromSave)
            foreach (var area in Board.ClosedArea.LatestAreaCreated)
            {
                yield return new WaitForSeconds(1f);

                if (area.FightData.EmissariesCount.Count == 0)
                {
                    BoardView.Instance.ShowScoreOnGridCells(area);
                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    // A failure while spawning the area's history button is logged and sent to
                    // analytics so that scoring carries on. Outer-space areas get no button.
                    try
                    {
                        if (area.AreaType != AreaType.OuterSpace)
                            StartCoroutine(ActionsHistoryView.instance.SpawnButtonArea(area,
                                area.PlayerClosedAreaId));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                        Analytics.CustomEvent("Error displaying SpawnButtonArea", new Dictionary<string, object>
                        {
                            {"ErrorBody", e}
                        });
                    }

                    // Waits frame by frame until the area fight view closes, so the score is shown
                    // only after the fight is settled.
                    while (CloseAreaFightView.Instance.IsShow)
                        yield return null;
                    BoardView.Instance.ShowScoreOnGridCells(area);
                    yield return new WaitForSeconds(1f);
                }
            }

        // Reached even with no new areas, so every scoring pass ends the turn after at least 0.5
        // s.
        yield return new WaitForSeconds(0.5f);
        SwitchToNextState(TurnState.CountScore, TurnState.EndTurn);
    }

    /// <summary>
    /// The game ends only when both tile stacks are empty; otherwise play passes to the next
    /// player.
    /// </summary>
    private void FinishPlayerTurn()
    {
        // Cleared before the next turn so the next CountScore and return-emissaries check see only
        // areas that player closes.
        Board.ClosedArea.LatestAreaCreated.Clear();
        BoardView.Instance.RefreshResources();
        if (Board.Stack.FirstStackAvailableCount == 0 && Board.Stack.SecoundStackAvailableCount == 0)
            SwitchToNextState(TurnState.EndTurn, TurnState.GameOver);
        else
        {
            CountingScoreCoroutine = null;
            NextPlayerTurn();
        }
    }

    private void FinishGame()
    {
        IsGameFinished = true;
        if (!Configuration.IsChallangeGame)
            SerializeMoveData.SaveGame();
        ProcessLogingForGameEnd();
        MessageKit.post(MessageTypes.OnTurnTimerOff);
        MessageKit.post(MessageTypes.OnGameOver);
    }

    private void ProcessLogingForGameEnd()
    {
        // The winner is the first player in seat order with the highest TotalScore. With scores
        // 40, 55 and 55, the player in seat 1 wins.
        var winnerPlayer = Instance.Players.First(i => i.TotalScore == Players.Max(x => x.TotalScore));

        if (Configuration.IsChallangeGame)
            GOTNetworkManager.ChallangeManager.FinishChallenge(winnerPlayer);
        // Analytics are sent only when a local player exists and won, matched by PlayerId.
        if (Instance.MyPlayer != null && winnerPlayer.PlayerId == Instance.MyPlayer.PlayerId)
        {
            Analytics.CustomEvent("gameFinished", new Dictionary<string, object>
            {
                {"isAIWin", winnerPlayer.IsAi},
                {"playersCount", Instance.Players.Count},
                {"aiPlayersCount", Instance.Players.Count(i => i.IsAi)}
            });
        }
        // Achievements compare by object reference, and only a local winner unlocks them.
        if (MyPlayer == winnerPlayer)
        {
            ProcessAchievements(winnerPlayer);
        }
    }

    private void ProcessAchievements(Player winnerPlayer)
    {
        if (!Configuration.IsChallangeGame)
        {
            if (Players.Count == 2)
                SocialManager.UnlockAchievement(AchievementType.BestOfTwo);
            else if (Players.Count == 3)
                SocialManager.UnlockAchievement(AchievementType.BestOfThree);
            else if (Players.Count == 4)
                SocialManager.UnlockAchievement(AchievementType.BestOfFour);
        }

        // The score thresholds stack up: a winner with 250 points unlocks VP100 and VP200.
        if (winnerPlayer.TotalScore >= 100)
            SocialManager.UnlockAchievement(AchievementType.VP100);
        if (winnerPlayer.TotalScore >= 200)
            SocialManager.UnlockAchievement(AchievementType.VP200);
        if (winnerPlayer.TotalScore >= 300)
            SocialManager.UnlockAchievement(AchievementType.VP300);
        if (winnerPlayer.TotalScore >= 400)
            SocialManager.UnlockAchievement(AchievementType.VP400);
        if (winnerPlayer.TotalScore >= 500)
            SocialManager.UnlockAchievement(AchievementType.VP500);
        if (winnerPlayer.TotalScore >= 1000)
            SocialManager.UnlockAchievement(AchievementType.VP1000);
    }

    /// <summary>
    /// Only one scoring coroutine runs at a time. A new call drops the earlier one partway through
    /// and starts again from the first new area.
    /// </summary>
    public void PrepreationToCountingScore()
    {
        if (CountingScoreCoroutine != null)
            StopCoroutine(CountingScoreCoroutine);
        CountingScoreCoroutine = StartCoroutine(CountScore());
    }

    /// <summary>
    /// Allowed moves: CollectMinerals to AddTileToBoard, AddTileToBoard to Action, Action to
    /// AddTileToBoard, TradeOutpost or CountScore, CountScore to EndTurn, EndTurn to
    /// CollectMinerals or GameOver, and TradeOutpost or ReturnEmissaries to CountScore.
    /// </summary>
    public static void SwitchToNextState(TurnState stateTryingToTurnFrom, TurnState stateToTurnTo)
    {
        // A caller whose source state is not the current one is logged and ignored, so a late or
        // duplicate request cannot move the turn.
        if (stateTryingToTurnFrom != Instance.TurnState)
        {
            Tools.GoTrianLog.LogError(string.Format(
                "Incorrect state of Workflowe - switch called to the wrong state. Workflow state: {0}  Call source state {1} Call target state {2} ",
                Instance._turnState, stateTryingToTurnFrom, stateToTurnTo));
            return;
        }
        switch (stateTryingToTurnFrom)
        {
            case TurnState.CollectMinerals:
                if (stateToTurnTo == TurnState.AddTileToBoard)
                {
                    Instance.TurnState = TurnState.AddTileToBoard;
                }
                else
                    Tools.GoTrianLog.LogError("Incorrect state of Workflowe - switch called from the wrong state");
                break;
            case TurnState.AddTileToBoard:
                if (stateToTurnTo == TurnState.Action)
                {
                    Instance.TurnState = TurnState.Action;
                }
                else
                    Tools.GoTrianLog.LogError("Incorrect state of Workflowe - switch called from the wrong state");
                break;
            case TurnState.Action:
                if (stateToTurnTo == TurnState.AddTileToBoard)
                {
                    Instance.TurnState = TurnState.AddTileToBoard;
                }
                else if (stateToTurnTo == TurnState.TradeOutpost || stateToTurnTo == TurnState.CountScore)
                {
                    // Closed areas are worked out before the return-emissaries check, because that
                    // check reads LatestAreaCreated.
                    Board.CalculateClosedAreas();
                    CheckIfSwitchToReturnEmissaries();
                    // If the check switched to ReturnEmissaries, this stops here. Scoring then
                    // waits for a later ReturnEmissaries to CountScore call.
                    if (Instance.TurnState != TurnState.Action) return;
                    if (stateToTurnTo == TurnState.TradeOutpost)
                        Instance.TurnState = TurnState.TradeOutpost;
                    else if (stateToTurnTo == TurnState.CountScore)
                    {
                        SwitchToCountingScore();
                    }
                }
                else
                    Tools.GoTrianLog.LogError("Incorrect state of Workflowe - switch called from the wrong state");
                break;
            case TurnState.CountScore:
                if (stateToTurnTo == TurnState.EndTurn)
                {
                    Instance.TurnState = TurnState.EndTurn;
                    Instance.FinishPlayerTurn();
                }
                else
                    Tools.GoTrianLog.LogError("Incorrect state of Workflowe - switch called from the wrong state");
                break;
            case TurnState.EndTurn:
                if (stateToTurnTo == TurnState.CollectMinerals)
                {
                    Instance.TurnState = TurnState.CollectMinerals;
                    // The state is set before the coroutine starts, because a human player's
                    // CollectMinerals ends by switching from that state.
                    Instance.StartCoroutine(Instance.CollectMinerals());
                }
                else if (stateToTurnTo == TurnState.GameOver)
                {
                    Instance.TurnState = TurnState.GameOver;
                    Instance.FinishGame();
                }
                else
                    Tools.GoTrianLog.LogError("Incorrect state of Workflowe - switch called from the wrong state");
                break;
            case TurnState.GameOver:
                Tools.GoTrianLog.LogError("Incorrect state of Workflowe - switch called from the wrong state");
                break;
            case TurnState.TradeOutpost:
                // This check runs for any target state, and scoring below starts only if it left
                // the state at TradeOutpost.
                CheckIfSwitchToReturnEmissaries();
                if (stateToTurnTo == TurnState.CountScore)
                {
                    if (Instance.TurnState == TurnState.TradeOutpost)
                    {
                        SwitchToCountingScore();
                    }
                }
                else
                    Tools.GoTrianLog.LogError("Incorrect state of Workflowe - switch called from the wrong state");
                break;
            case TurnState.ReturnEmissaries:
                if (stateToTurnTo == TurnState.CountScore)
                {
                    SwitchToCountingScore();
                }
                else
                    Tools.GoTrianLog.LogError("Incorrect state of Workflowe - switch called from the wrong state");
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// For a human player only, enters ReturnEmissaries when an area closed this turn by the
    /// current player is controlled by them, or shown as controlled in preview, and still holds
    /// emissaries. Replay from a save never triggers it.
    /// </summary>
    private static void CheckIfSwitchToReturnEmissaries()
    {
        if (Player.GetCurrent().IsAi) return;
        foreach (var area in Board.ClosedArea.LatestAreaCreated)
            if (area.PlayerClosedAreaId == Player.GetCurrent().PlayerId)
                if (area.PlayerControlledWithPreviewId == Player.GetCurrent().PlayerId ||
                    area.PlayerControlledId == Player.GetCurrent().PlayerId)
                    if (area.EmissaryInAreaCount > 0 && !Board.IsBoardLoadingFromSave)
                    {
                        BoardView.Instance.RefreshResources();
                        Instance.TurnState = TurnState.ReturnEmissaries;
                        MessageKit.post(MessageTypes.OnShowEmissariesToReturn);
                        BoardView.Instance.PreviewEmissarToReturnOnTiles(area);
                    }
    }

    /// <summary>
    /// Sets CountScore without the source-state check, so AiTurn and the TradeOutpost and
    /// ReturnEmissaries branches can all reach scoring.
    /// </summary>
    private static void SwitchToCountingScore()
    {
        Instance.TurnState = TurnState.CountScore;
        Instance.PrepreationToCountingScore();
    }

    private void MoveCameraAtNewTile(Vector2 cellLocation)
    {
        var cellTransform = BoardView.Instance.CellsLocation[cellLocation];
        CameraMove.MoveAtposition(cellTransform.transform.position);
    }

    private void BoardOnOnBoardNewMove(MoveData newMove)
    {
        Workflow(newMove);
    }

    private void OnDragTileInSlot()
    {
        TurnState = TurnState.Action;
    }

    /// <summary>
    /// Turns each board move into the next state. Moves are ignored while the board is loading from
    /// a save, and the score is refreshed after every other move, including MoveType.None.
    /// </summary>
    private void Workflow(MoveData newMove)
    {
        if (Board.IsBoardLoadingFromSave)
            return;
        if (newMove.MoveType == MoveType.None)
        {
        }
        else if (newMove.MoveType == MoveType.NewTileOnBoard)
        {
            MoveCameraAtNewTile(newMove.CellPosition);
            StartCoroutine(PrepreationToActions(newMove));
        }
        else if (newMove.MoveType == MoveType.NewEmissaryOnBoard)
        {
            CameraMove.Instance.ZoomOutToDefault();
            MoveCameraAtNewTile(newMove.TileSide.Tile.Cell.SlotPosition);
            // Only an emissary placed in the centre slot of a trade-outpost side opens the trade
            // outpost step; any other placement goes straight to scoring.
            if (newMove.TileSide.TradeOutpost && newMove.TileSlotType == TileSlotType.Center)
                SwitchToNextState(TurnState.Action, TurnState.TradeOutpost);
            else
                SwitchToNextState(TurnState.Action, TurnState.CountScore);
        }
        else if (newMove.MoveType == MoveType.UpgradeEmissaryToResearchStation)
        {
            MoveCameraAtNewTile(newMove.Emissary.CurrentTile.Cell.SlotPosition);
            // An upgrade made from a trade outpost leaves the state unchanged here.
            if (!newMove.UpgradeFromTradeOutpost)
                SwitchToNextState(TurnState.Action, TurnState.CountScore);
        }
        else if (newMove.MoveType == MoveType.UpgradeResearchStationToSpaceStation)
        {
            MoveCameraAtNewTile(newMove.Emissary.CurrentTile.Cell.SlotPosition);
            // Also skipped during ReturnEmissaries, where the Action-state check would otherwise
            // log an error.
            if (!newMove.UpgradeFromTradeOutpost && TurnState != TurnState.ReturnEmissaries)
                SwitchToNextState(TurnState.Action, TurnState.CountScore);
        }
        else if (newMove.MoveType == MoveType.Research || newMove.MoveType == MoveType.TradeOutpost ||
                 newMove.MoveType == MoveType.Teleport)
        {
            SwitchToNextState(TurnState.Action, TurnState.CountScore);
        }

        RefreshScore();
    }

    private void OnTurnTimeoutIn10()
    {
        Tools.GoTrianLog.Log("TurnTimeout in 10");
    }

    private void OnTurnTimeout()
    {
        if (TurnState == TurnState.Action)
        {
            Board.FollowResearch(Assets.Scripts.GameMechanics.ResarchBaseValue, 0);
        }
        Tools.GoTrianLog.LogError("This should not happened as timeout is not implememented yet");
    }

    /// <summary>
    /// Returns null when no seated player has that id.
    /// </summary>
    public static Player GetPlayerById(int playerId)
    {
        return Instance.Players.FirstOrDefault(x => x.PlayerId == playerId);
    }

    public void RestartGame(int missionId = -1, bool resetSaveData = false)
    {
        // Only a campaign game restarts as its mission; the last mission played stays current.
        if (Campaign.Logic.CampaignManager.IsCampaignGame && Campaign.Logic.CampaignManager.CurrentCampaign != null &&
            Campaign.Logic.CampaignManager.CurrentCampaign.CurrentMission != null)
        {
            InitGameplayForMission(Campaign.Logic.CampaignManager.CurrentCampaign.CurrentMission);
        }
        else
        {
            StartCoroutine(RestartGameCoroutine(missionId, resetSaveData));
        }
    }

    /// <summary>
    /// Does nothing outside a campaign. Index -1 in a campaign game takes the campaign's current
    /// mission, and a non-negative index looks up that mission, throwing if none matches. In every
    /// other case the configuration stays as it is.
    /// </summary>
    public void InitGameplayForMission(Mission mission)
    {
        if (Campaign.Logic.CampaignManager.CurrentCampaign == null)
        {
            return;
        }

        if (Campaign.Logic.CampaignManager.IsCampaignGame && mission.MissionIndex == -1)
        {
            Configuration = Campaign.Logic.CampaignManager.CurrentCampaign.CurrentMission.SetupMissionBaseData();
        }
        else if (mission.MissionIndex > -1)
        {
            Configuration =
                Campaign.Logic.CampaignManager.CurrentCampaign.Missions.First(x => x.MissionIndex == mission.MissionIndex).SetupMissionBaseData();
        }

        // All message observers are dropped before the scene reloads, so the new scene's objects
        // register fresh ones.
        MessageKitManager.clearAllMessageTables();
        SceneManager.LoadScene(Scenes.GAME);
    }

    /// <summary>
    /// Clears the level in four stages, one frame apart, so each stage's observers finish before
    /// the next stage is posted.
    /// </summary>
    private IEnumerator RestartGameCoroutine(int missionId = -1, bool resetSaveData = false)
    {
        MessageKit.post(MessageTypes.OnClearLevel);
        yield return new WaitForEndOfFrame();
        MessageKit.post(MessageTypes.OnClearLevel2);
        yield return new WaitForEndOfFrame();
        MessageKit.post(MessageTypes.OnClearLevel3);
        yield return new WaitForEndOfFrame();
        MessageKit.post(MessageTypes.OnClearLevel4);
        yield return new WaitForEndOfFrame();
        // Save data is cleared before any campaign configuration replaces Configuration, so the
        // reset only affects the configuration in use at this point.
        if (resetSaveData)
            Configuration.SaveData = null;
        if (Campaign.Logic.CampaignManager.IsCampaignGame && missionId == -1)
        {
            Configuration = Campaign.Logic.CampaignManager.CurrentCampaign.CurrentMission.SetupMissionBaseData();
        }
        else if (missionId > -1)
        {
            Configuration =
                Campaign.Logic.CampaignManager.CurrentCampaign.Missions.First(x => x.MissionIndex == missionId).SetupMissionBaseData();
        }
        // The players are dropped here, so InitGamePlay seats each of them once.
        Players = null;
        InitGamePlay(Configuration);
        UIManager.Instance._HideModalWindow(ModalWindowType.RefreshingBoard);
    }

    /// <summary>
    /// The stop messages are posted before the message tables are cleared, so their observers still
    /// receive them.
    /// </summary>
    public void RestartToMainMenu()
    {
        MessageKit.post(MessageTypes.OnRestartDragEvents);
        MessageKit.post(MessageTypes.OnMakeEmissaryMoveStop);
        MessageKitManager.clearAllMessageTables();
        UIManager.Instance._GetModalWindow(ModalWindowType.LaunchingGame).Show();
        SceneManager.LoadScene(Scenes.MENU);
    }

    private IEnumerator Restart()
    {
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene(Scenes.MENU);
    }

    /// <summary>
    /// Does nothing unless the game scene is loaded. Without a configuration it builds a default
    /// two-player human game with inactive turn timeouts.
    /// </summary>
    private void InitGamePlay()
    {
        if (Application.loadedLevelName == "Network_Test")
            return;
        if (Application.loadedLevelName != Scenes.GAME) return;
        if (Configuration == null)
        {
            Configuration = new GamePlayConfiguration();

            var playersTemplates = new List<PlayerTemplate>();
            var player1 = new PlayerTemplate
            {
                AiType = AiType.None,
                PlayerColor = new Color(0, 1, 0),
                PlayerId = 1,
                AvatarId = "avatar_5"
            };
            var player2 = new PlayerTemplate
            {
                AiType = AiType.None,
                PlayerColor = new Color(1, 0, 0),
                PlayerId = 2,
                AvatarId = "avatar_6"
            };
            playersTemplates.Add(player1);
            playersTemplates.Add(player2);
            if (PreExcludes.Count > 0)
            {
                Configuration.Excludes = PreExcludes;
            }
            Configuration.Players = playersTemplates;
            Configuration.TurnTimeout = GamePlayConfiguration.InactiveTimerValue;
            InitGamePlay(Configuration);
        }
        else
        {
            InitGamePlay(Configuration);
        }
    }

    /// <summary>
    /// If another scene is loaded, this clears message observers, starts loading the game scene and
    /// returns. Setup runs only when the game scene is the one already loaded.
    /// </summary>
    public void InitGamePlay(GamePlayConfiguration configuration)
    {
        Configuration = configuration;

        if (Application.loadedLevelName != Scenes.GAME)
        {
            MessageKitManager.clearAllMessageTables();
            Application.LoadLevelAsync(Scenes.GAME);
            return;
        }

        // Prepaer Mission
        if (Campaign.Logic.CampaignManager.IsCampaignGame)
        {
            Campaign.Logic.CampaignManager.CurrentCampaign.CurrentMission.SetupMission();
        }

        IsGameFinished = false;
        CameraMove.Instance.DisableMove();
        // The player count is set before players are created, because InitPlayerForNewGame picks
        // their resources from it.
        SetPlayersCount(configuration.Players.Count);

        // ExcludeType.Accept is added when the exclusion list lacks ExcludeType.Emissary.
        Excludes = configuration.Excludes ?? new List<ExcludeType>();
        if (!Excludes.Contains(ExcludeType.Emissary))
        {
            Excludes.Add(ExcludeType.Accept);
        }

        foreach (var p in configuration.Players)
            InitPlayerForNewGame(p.PlayerId, p.AiType, p.PlayerColor, p.IsNetworkPlayer ? p.PlayerNetwork : null);
        if (Configuration.SaveData == null)
        {
            CurrentPlayerTurn = Players[0];
            // Without a custom order, Board.Init deals a new shuffle.
            Board.CustomShuffledTilesKeys = null;
            BoardView.Instance.Init();
            Board.Init(GameConfiguration.Instance.DecksConfiguration, configuration.Excludes);
            BoardView.Instance.BuildGridFromEditor();
            Analytics.CustomEvent("startGame", new Dictionary<string, object>
            {
                {"newGame", true},
                {"playersCount", configuration.Players.Count},
                {"aiPlayersCount", configuration.Players.Count(i => i.IsAi)}
            });
        }
        else
        {
            BoardView.Instance.Init();
            // A loaded game rebuilds the decks from the saved order, which is stored as keys
            // separated by ';'.
            Board.Init(GameConfiguration.Instance.DecksConfiguration, Configuration.SaveData.ShuffleDecks.Split(';'),
                configuration.Excludes, true);
            BoardView.Instance.BuildGridFromEditor();
            // Moves are replayed before the OnBoardNewMove observer is added, so Workflow does not
            // react to them.
            configuration.SaveData.ReadAndExecuteAllMoves();
            // Areas closed during replay are cleared so the next scoring pass does not score them
            // again.
            Board.ClosedArea.LatestAreaCreated.Clear();
            BoardView.Instance.RefreshMineralsOnClosedNebulas();
            BoardView.Instance.RefreshResources();
            // The saved current player is looked up by PlayerId; if no seated player matches, it
            // becomes null.
            CurrentPlayerTurn = Players.Find(i => i.PlayerId == Configuration.SaveData.CurrentPlayerTurn);
            Analytics.CustomEvent("startGame", new Dictionary<string, object>
            {
                {"newGame", false},
                {"playersCount", configuration.Players.Count},
                {"aiPlayersCount", configuration.Players.Count(i => i.IsAi)}
            });
        }

        MessageKit<MoveData>.addObserver(MessageTypes.OnBoardNewMove, BoardOnOnBoardNewMove);
        // DelayGameStart runs one second later and sets the first turn state; IsInitialized stays
        // false until then.
        Invoke("DelayGameStart", 1f);
        CameraMove.Instance.EnableMove();
        MessageKit.addObserver(MessageTypes.OnDragInSlot, OnDragTileInSlot);
        UIManager.Instance._ShowPanel(PanelType.GamePlay);
        // Loading is marked finished only after replay and observer setup, and the save-finished
        // message is posted before OnGameStart.
        Board.IsBoardLoadingFromSave = false;
        if (Configuration.SaveData != null)
        {
            MessageKit.post(MessageTypes.OnBoardLoadFromSaveFinished);
        }
        MessageKit.post(MessageTypes.OnGameStart);
    }
}
