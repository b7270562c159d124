/*
 * Plays games in scene Game through the same view handlers a player's taps reach, using the host's
 * command strings and waits. StartGame builds a GamePlayConfiguration (seats, DLC names and, when
 * a deck is given, a fixed tile order) and hands it to GameWorkflow; helpers such as PlaceTile,
 * Action, PutEmissary, ConfirmSlot and Research then play turns, and PlayScript chains them into a
 * fixed two-human game that can stop after 2, 4 or 5 turns. Tests read Board, GameWorkflow, the
 * views and the save files to check scoring, saving and resuming, rewinding, restarts, campaign
 * missions and special tiles. GameWorkflow, Board, the views and the campaign are shared
 * singletons, so the assembly turns off parallel tests and the campaign tests undo their progress
 * in finally.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scripts.Player.Ai;
using Assets.Scripts.Workflow.Actions;
using Example;
using GameBoard.Logic;
using GameBoard.Logic.Areas;
using GameBoard.Logic.Decks.Tile;
using GameBoard.Logic.LoadAndSave;
using Prime31.MessageKit;
using UI.ModalWindows;
using UI.ModalWindows.CloseArea;
using UI._Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Standin;
using UI.ModalWindows.Campaign;
using UnityEngine.UI;
using Extensions;
using Xunit;
using static Tests.Host;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Games in scene Game, started as the seat setup starts them and played through the handlers
    /// the scene wires to the screen, with the host's commands.
    /// </summary>
    public class GameSceneTests
    {
        /// <summary>
        /// Path prefix of the gameplay HUD; the trailing slash lets child names such as
        /// "StackFIRST" or "TileStack" be appended.
        /// </summary>
        private const string Hud = "UI/Panels/GamePlay/ContainerGameObject/";

        /// <summary>
        /// Tiles 1, 27, 46 and 57 show a one-planet side A and a one-edge nebula side B, 11 a
        /// planet line and a nebula, 38 a nebula and a planet.
        /// </summary>
        private const string Deck = "GoT#1;GoT#11;GoT#27;GoT#38;GoT#46;GoT#57";

        /// <summary>
        /// Shorthand for the workflow singleton; read it again after each start, since the tests
        /// use it after every new game.
        /// </summary>
        private static GameWorkflow Workflow
        {
            get { return GameWorkflow.Instance; }
        }

        /// <summary>
        /// Starts scene Menu and hands a configuration to its GameWorkflow, as the seat setup does;
        /// a save without moves fixes the order of the tiles.
        /// </summary>
        private static void StartGame(string deck, params AiType[] seats)
        {
            // Without DLC names the configuration gets an empty list, not null.
            StartGame(deck, new string[0], seats);
        }

        private static void StartGame(string deck, string[] dlc, params AiType[] seats)
        {
            Program.Start();
            // Seats are numbered from 1, and their colour comes from the seat index i: seat 0 gets
            // (0, 1, 0.5), seat 1 (0.25, 0.75, 0.5), seat 3 (0.75, 0.25, 0.5). Humans get
            // "avatar_00" + (i + 1), which stays a single digit up to nine seats; AI seats take
            // the avatar an AI of their type reports.
            var configuration = new GamePlayConfiguration
            {
                Players = seats.Select((type, i) => new PlayerTemplate
                {
                    PlayerId = i + 1,
                    AiType = type,
                    PlayerColor = new Color(i / 4f, 1f - i / 4f, 0.5f),
                    AvatarId = type == AiType.None ? "avatar_00" + (i + 1) : new AI(type, null).GetAvatarId()
                }).ToList(),
                TurnTimeout = GamePlayConfiguration.InactiveTimerValue
            };
            configuration.DlcAvailable.AddRange(dlc);
            // A null deck leaves SaveData unset, so the workflow deals on its own; the AI test
            // relies on this to play a whole deck.
            if (deck != null)
            {
                configuration.SaveData = new SaveDataTemplate { ShuffleDecks = deck };
            }
            Workflow.InitGamePlay(configuration);
            // The engine runs for two seconds so the board and HUD are in place before the first
            // command.
            Engine.Run(2f);
        }


        /// <summary>
        /// The path starts with an opening quote but no closing one, because the cell's name holds
        /// a space and a comma ("Cell [15,9]"); callers append any child path and then close the
        /// quote themselves.
        /// </summary>
        private static string Cell(int x, int y)
        {
            return "\"Board/CellParent/Cell [" + x + "," + y + "]";
        }

        private static GridCellView CellView(int x, int y)
        {
            // Looks the cell view up by its grid position.
            return BoardView.Instance.CellsLocation[new Vector2(x, y)];
        }

        /// <summary>
        /// A human's tile: opens a stack, maybe flips the tile, puts it on a highlighted cell and
        /// turns it there.
        /// </summary>
        private static void PlaceTile(string stack, bool flip, int x, int y, int turns = 0)
        {
            // Showing the stack's details opens its top tile in the TileStack preview; the waits
            // around it give the preview time to appear before the next command.
            Do("wait 1", "call " + Hud + "Stack" + stack + " StackPreviewView.ShowDetalil", "wait 1");
            if (flip)
            {
                // Flipping shows the tile's other side; with GoT#1 it lays side B, which reads as
                // key "GoT#1B" on the board.
                Do("call " + Hud + "TileStack TileStackView.Rotate", "wait 0.6");
            }
            Do("call " + Cell(x, y) + "\" GridCellView.PlaceMainPreviewedTileOnCell", "wait 0.5");
            // Each turn is one rotate call on the cell where the tile was just placed, so turns =
            // 1 rotates the placed tile once.
            for (var i = 0; i < turns; i++)
            {
                Do("call " + Cell(x, y) + "\" GridCellView.RotatePreviewDragSprite");
            }
        }

        private static void Action(string action)
        {
            // The emissary button carries its own view type, and every other action button carries
            // ActionOperationView; the action name picks both the button object and the component
            // called.
            var view = action == "PutEmissary" ? "EmissaryActionOperationView" : "ActionOperationView";
            Do("call UI/Windows/Actions/ContainerGameObject/" + action + " " + view + ".Action", "wait 1.2");
        }

        private static void Research()
        {
            // The six-second wait gives the turn time to pass, so the next helper plays the next
            // seat.
            Action("Research");
            Do("wait 6");
        }

        private static void PutEmissary(int x, int y, string slot, int seconds)
        {
            // The wait after confirming is left to the caller, since some placements end the turn
            // and others open a further step, such as sending emissaries home or the trade
            // outpost.
            Action("PutEmissary");
            ConfirmSlot(x, y, slot);
            Do("wait " + seconds);
        }

        /// <summary>
        /// Player 1 puts the nebula side of the first tile of stack one on the first cell, with an
        /// emissary; player 2 closes that nebula with the nebula side of the first tile of stack two.
        /// </summary>
        private static void EmissaryOnClosedNebula()
        {
            // The tile is flipped to its nebula side and turned once before the emissary goes on
            // its TopRight slot.
            PlaceTile("FIRST", true, 15, 9, 1);
            PutEmissary(15, 9, "TopRight", 5);
            PlaceTile("SECOUND", true, 15, 10);
            // Research ends player 2's turn, so after these two turns player 1 plays next.
            Research();
        }

        /// <summary>Taps a slot of a cell and confirms it.</summary>
        private static void ConfirmSlot(int x, int y, string slot)
        {
            const string confirmation = "call " + Hud + "ResourcePlacementConfirmation ResourcePlacementConfirmationView.";
            // Show is given the path of the slot object inside the cell, with the quote opened by
            // Cell closed after the slot name; OnConfirmClick then accepts it.
            Do(confirmation + "Show " + Cell(x, y) + "/PreviewResources/Slots/Slot" + slot + "\"", confirmation + "OnConfirmClick", "wait 0.5");
        }

        /// <summary>
        /// Two humans: 1 puts an emissary on a nebula that 2 closes, upgrades it, collects a
        /// mineral from it, closes a planetary system round its own emissary and sends it home,
        /// and the last tile ends the game.
        /// </summary>
        private static void PlayScript(int turns, params string[] dlc)
        {
            // The turn count only picks where to stop: 2, 4 and 5 return early, and any other
            // value, such as 6, plays the whole script.
            StartGame(Deck, dlc, AiType.None, AiType.None);
            EmissaryOnClosedNebula();
            if (turns == 2)
            {
                return;
            }
            PlaceTile("FIRST", false, 16, 9);
            // The upgrade action is followed by a confirmation on the emissary's own slot, the one
            // placed on the nebula.
            Action("UpgradeEmissaryToResearchStation");
            ConfirmSlot(15, 9, "TopRight");
            Do("wait 5");
            PlaceTile("SECOUND", false, 14, 9);
            Research();
            // At 4 turns the game stops after player 2's research, before player 1's next tile.
            if (turns == 4)
            {
                return;
            }
            PlaceTile("FIRST", false, 16, 8);
            PutEmissary(16, 8, "Center", 2);
            // At 5 turns the game stops while player 1 is still asked to send emissaries home,
            // before any slot is confirmed.
            if (turns == 5)
            {
                return;
            }
            // Confirming the slot of the emissary just placed picks it to go home, and Continue
            // ends that step.
            ConfirmSlot(16, 8, "Center");
            Do("call " + Hud + "TurnStage TurnStageView.OnContinuePressed", "wait 5");
            PlaceTile("SECOUND", false, 14, 10);
            Research();
        }

        [Theory]
        [InlineData(AiType.Easy, AiType.Medium)]
        [InlineData(AiType.Hard, AiType.ExmitterOverUserSimple, AiType.AlwaysCloseScoringArea)]
        [InlineData(AiType.OverExpansive, AiType.AlwaysCloseScoringArea, AiType.Easy, AiType.Hard)]
        public void AiSeatsPlayWholeTurnsUntilBothStacksAreEmpty(params AiType[] seats)
        {
            var log = Logged(() =>
            {
                StartGame(null, seats);
                // At most 400 one-second steps; the loop ends early once the game is finished, and
                // if it never does, the GameOver assert fails.
                for (var seconds = 0; seconds < 400 && !Workflow.IsGameFinished; seconds++)
                {
                    Engine.Run(1f);
                }
            });

            Assert.Equal(TurnState.GameOver, Workflow.TurnState);
            // Both stacks are drained: no tile is left in either.
            Assert.Equal(0, Board.Stack.FirstStackAvailableCount + Board.Stack.SecoundStackAvailableCount);
            // Every tile dealt from the decks ended up on the board.
            Assert.Equal(Board.TilesInDecks.Count, Board.OnBoardTiles.Count());
            // Each seat placed tiles in its turns and made an action after each one.
            Assert.All(Workflow.Players, p => Assert.Contains(Board.Moves, m => m.MoveType == MoveType.NewTileOnBoard && m.PlayerId == p.PlayerId));
            // Counts research, new emissaries and both upgrades, which must be at least one per
            // tile dealt.
            Assert.True(Board.Moves.Count(m => m.MoveType == MoveType.Research || m.MoveType == MoveType.NewEmissaryOnBoard
                || m.MoveType == MoveType.UpgradeEmissaryToResearchStation || m.MoveType == MoveType.UpgradeResearchStationToSpaceStation) >= Board.TilesInDecks.Count);
            // No seat is the device's player, so no achievement is the device's.
            Assert.DoesNotContain("achievement", log);
        }

        [Fact]
        public void HumanTurnsGoThroughTheScreensHandlers()
        {
            StartGame(Deck, AiType.None, AiType.None);
            PlaceTile("FIRST", true, 15, 9, 1);
            PutEmissary(15, 9, "TopRight", 5);
            var player1 = Workflow.Players[0];
            var nebulaTile = CellView(15, 9).GridCellLogic.CurrentTileSide;
            // Flipped, the tile shows side B, and turned once its top rotation reads ORIGIN.
            Assert.Equal("GoT#1B", nebulaTile.Key);
            Assert.Equal(TileTopPosition.ORIGIN, nebulaTile.Tile.TopRotation);
            Assert.Same(player1, nebulaTile.EmissarySlot.Emissary.Player);
            Assert.Equal(TileSlotType.TopRight, nebulaTile.EmissarySlot.TileSlot);
            // Placing the emissary ended player 1's turn.
            Assert.Equal(2, Workflow.CurrentPlayerTurn.PlayerId);

            // PlayScript starts a new game, so the player object has to be read again after it.
            PlayScript(5);
            player1 = Workflow.Players[0];
            // The upgraded emissary yields a mineral at the start of the next turn of its owner.
            Assert.Equal(2, CellView(15, 9).GridCellLogic.CurrentTileSide.EmissarySlot.Emissary.CurrentLevel);
            Assert.Equal(1, player1.MineralsCount);
            Assert.Equal("1", ((CollectedMineralsModalWindow)UIManager.Instance._GetModalWindow(ModalWindowType.CollectingMinerals)).collectedMineralsCount.text);
            // Closing a system round its own emissary asks to send emissaries home first.
            Assert.Equal(TurnState.ReturnEmissaries, Workflow.TurnState);
            // The Continue button is shown while the return step is open.
            Assert.True(TurnStageView.Instance.goContinueButton.activeSelf);
            // The history entry of player 2's closing left when player 2's next turn began.
            Assert.Equal(0, ActionsHistoryView.instance.myGrid.transform.childCount);
            // The count before the return, to check that exactly one emissary comes back.
            var emissaries = player1.GetAvailableEmissary;

            ConfirmSlot(16, 8, "Center");
            Do("call " + Hud + "TurnStage TurnStageView.OnContinuePressed", "wait 5");

            // Sending it home adds one to player 1's available emissaries, empties its slot and
            // passes the turn to player 2.
            Assert.Equal(emissaries + 1, player1.GetAvailableEmissary);
            Assert.Null(CellView(16, 8).GridCellLogic.CurrentTileSide.EmissarySlot.Emissary);
            Assert.Equal(2, Workflow.CurrentPlayerTurn.PlayerId);
            Assert.Equal(TurnState.AddTileToBoard, Workflow.TurnState);
        }

        [Fact]
        public void ClosedNebulaScoresForItsEmissaryAndItsFightIsReplayedFromTheHistory()
        {
            PlayScript(2);
            var nebula = Board.ClosedArea.NebulaAreas.Single();
            var player1 = Workflow.Players[0];
            // Player 2 closed the nebula, but player 1, whose emissary sits in it, controls it.
            Assert.Equal(2, nebula.PlayerClosedAreaId);
            Assert.Equal(1, nebula.PlayerControlledId);
            // The nebula is the only closed area, so player 1's area score equals its score value.
            Assert.Equal(nebula.ScoreValue, player1.AreasScore);
            // Player 1's one emissary gives FightPoints 1 at index 0 and 0 at index 1; the Fight
            // map holds player id 1 with one emissary.
            Assert.Equal(1, nebula.FightData.FightPoints[0]);
            Assert.Equal(0, nebula.FightData.FightPoints[1]);
            Assert.Equal(new Dictionary<int, int> { { 1, 1 } }, nebula.FightData.Fight);
            Assert.Equal(0, nebula.ClosingPower);
            // One mineral a tile, shown on the nebula's cells.
            Assert.Equal(2, nebula.MineralsCount);
            // The two minerals show on the nebula's two cells together.
            Assert.Equal(2, CellView(15, 9).MineralPreview.HowManyIsShowed() + CellView(15, 10).MineralPreview.HowManyIsShowed());

            // A finger down and up on the history entry makes a tap; the five-second wait lets the
            // fight replay run.
            Do("finger down 0 0 " + Hud + "History/myGrid/HistoryButton(Clone)", "finger up 0 0 " + Hud + "History/myGrid/HistoryButton(Clone)", "wait 5");

            var fight = CloseAreaFightView.Instance;
            Assert.True(fight.IsShow);
            Assert.Same(nebula, fight._currentArea);
            // The fight window shows player 1 with one emissary and player 2 with none.
            Assert.Equal("Emissaries: 1", fight.Players.Single(p => p.PlayerId == 1).EmissaryCountText.text);
            Assert.Equal("Emissaries: 0", fight.Players.Single(p => p.PlayerId == 2).EmissaryCountText.text);

            // Closed while its replay runs, the window shows no more players.
            Do("call UI/Windows/CloseArea CloseAreaFightView.CloseWindow");
            // Shown again straight from the area and closed half a second later, while its replay
            // runs; the five-second wait would let any rest of the replay show players again.
            fight.ShowFromButton(nebula);
            Do("wait 0.5", "call UI/Windows/CloseArea CloseAreaFightView.CloseWindow", "wait 5");
            Assert.All(fight.Players, p => Assert.False(p.gameObject.activeSelf));

            // The window closes when the turn passes on.
            PlaceTile("FIRST", false, 16, 9);
            // Research ends player 1's turn, which must close the fight window.
            Research();
            Assert.False(fight.IsShow);
        }

        [Fact]
        public void GameEndsWithTheScoreboardAndTheRestartsWork()
        {
            PlayScript(6);
            var scores = Workflow.Players.Select(p => p.TotalScore).ToList();
            Assert.Equal(TurnState.GameOver, Workflow.TurnState);
            // Player 1 holds the scored nebula and scores more than player 2.
            Assert.True(scores[0] > scores[1]);
            Assert.True(SA_Singleton<UM_GameServiceManager>.Instance.IsAchievementUnlocked("BestOfTwo"));
            Assert.True(UIManager.Instance._GetModalWindow(ModalWindowType.EndgameDialog).IsShowing);
            var rows = Object.FindObjectsOfType<FinalScorePlayerItemView>();
            // Score rows sorted by their place in the hierarchy read highest score first.
            Assert.Equal(scores.OrderByDescending(s => s), rows.OrderBy(r => r.transform.GetSiblingIndex()).Select(r => r.FinalScore));
            Assert.Equal(scores[0].ToString(), rows.Single(r => r.Player.PlayerId == 1).FinalScoreText.text);

            // A finished game is not offered again.
            Do("call UI/Windows/GameOver GameOverModalWindowView.GoToMainMenu", "wait 6");
            Assert.Equal(Scenes.MENU, SceneManager.GetActiveScene().name);
            // Mode 1 then Continue: with the finished game, no save window shows and the players'
            // seat panel opens.
            Do("call UI/Panels/MainMenu GameModeSelectPanelView.SelectGameMode 1", "call UI/Panels/MainMenu GameModeSelectPanelView.Continue", "wait 1");
            Assert.False(UIManager.Instance._GetModalWindow(ModalWindowType.SaveAvailable).IsShowing);
            Assert.Equal(PanelType.PlayersSelect, Object.FindObjectOfType<PanelsManager>().GetCurrentPanelType());

            // Restarted in place at its end, a game seats its players once, deals a new board with
            // every tile the humans played back in the deck, and is offered once a turn is saved.
            PlayScript(6);
            // The number of tile views before the restart; after it the count must be the same, so
            // no views are added.
            var tileViews = BoardView.Instance.Tiles.Count;
            Do("call UI/Windows/IngameMenu IngameMenuModalWindowView.RestartGame", "wait 3");
            Assert.Equal(new[] { 1, 2 }, Workflow.Players.Select(p => p.PlayerId));
            Assert.Equal(Workflow.Players[0], Workflow.CurrentPlayerTurn);
            Assert.Empty(Board.OnBoardTiles);
            // The new deck holds more than the six keys of Deck, so the restart deals beyond the
            // fixed order.
            Assert.True(Board.TilesInDecks.Count > Deck.Split(';').Length);
            Assert.Equal(0, Workflow.Players[0].TotalScore);
            Assert.Equal(tileViews, BoardView.Instance.Tiles.Count);
            // The first stack shows its next tile again.
            Assert.True(Program.Find(Hud + "StackFIRST").GetComponent<StackPreviewView>().CurrentTileImage.enabled);
            PlaceFirstTileAnywhere();
            Research();
            // After one saved turn, the same menu path as before now offers the save.
            Do("call UI/Windows/IngameMenu IngameMenuModalWindowView.GoToMainMenu", "wait 3",
                "call UI/Panels/MainMenu GameModeSelectPanelView.SelectGameMode 1", "call UI/Panels/MainMenu GameModeSelectPanelView.Continue", "wait 1");
            Assert.True(UIManager.Instance._GetModalWindow(ModalWindowType.SaveAvailable).IsShowing);
        }

        /// <summary>Opens the first stack and puts its tile on the first highlighted cell.</summary>
        private static void PlaceFirstTileAnywhere()
        {
            Do("call " + Hud + "StackFIRST StackPreviewView.ShowDetalil", "wait 1");
            // Takes the first cell, in the dictionary's order, whose slot preview is active; First
            // throws if no cell is highlighted.
            var free = BoardView.Instance.CellsLocation.First(c => c.Value.TileSlotPreview.activeSelf).Key;
            // The grid position is a Vector2 of floats, cast to int to build the cell's name.
            Do("call " + Cell((int)free.x, (int)free.y) + "\" GridCellView.PlaceMainPreviewedTileOnCell", "wait 0.5");
        }

        /// <summary>What a game shows of itself, to compare it with the same game resumed.</summary>
        private static string Snapshot()
        {
            // Tiles as "key@position", sorted so two games that laid the same tiles in any order
            // compare equal.
            var tiles = Board.OnBoardTiles.Select(t => t.Cell.CurrentTileSide.Key + "@" + t.Cell.SlotPosition).OrderBy(t => t);
            var players = Workflow.Players.Select(p => p.PlayerId + ":" + p.IsAi + ":" + p.Color + ":" + p.TotalScore);
            // The next tile of each stack by key prefix, or "-" when the stack returns none.
            var stacks = new[] { Board.Stack.GetNextFromFirstStack(), Board.Stack.GetNextFromSecoundStack() }.Select(t => t == null ? "-" : t.KeyPrefix);
            // Everything joined with spaces and ended with the seat to play, so one string
            // comparison checks board, players, stacks and turn.
            return string.Join(" ", tiles.Concat(players).Concat(stacks)) + " turn " + Workflow.CurrentPlayerTurn.PlayerId;
        }

        /// <summary>Back to the menu, and on to the local game the menu offers to resume.</summary>
        private static void Resume()
        {
            // Mode 1 then Continue opens the save window, and loading it reloads scene Game; the
            // waits cover each scene change.
            Do("call UI/Windows/IngameMenu IngameMenuModalWindowView.GoToMainMenu", "wait 3",
                "call UI/Panels/MainMenu GameModeSelectPanelView.SelectGameMode 1", "call UI/Panels/MainMenu GameModeSelectPanelView.Continue", "wait 1",
                "call UI/Windows/SaveAvailable SaveAvailableModalWindowView.OnLoadGameClicked", "wait 3");
        }

        private static SaveDataTemplate SavedGame()
        {
            // Reads the local save straight from the data folder with JsonUtility, so the asserts
            // see what was written, not what is in memory.
            return JsonUtility.FromJson<SaveDataTemplate>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "saveData.json")));
        }

        [Fact]
        public void EachTurnIsSavedAndTheGameResumesAsItWas()
        {
            // One human and a Medium AI, with the WORMHOLE DLC; the DLC must come back when the
            // game is resumed.
            StartGame(Deck, new[] { "WORMHOLE" }, AiType.None, AiType.Medium);
            // With an AI seat, the rewind button is shown.
            Assert.True(Object.FindObjectOfType<ButtonRewindManager>().RewindButton.activeSelf);
            PlaceTile("FIRST", false, 15, 9);
            Research();
            var saved = SavedGame();
            // Preview moves are not saved: the save holds every board move except
            // NewTileInPreviewOnBoard.
            Assert.Equal(Board.Moves.Count(m => m.MoveType != MoveType.NewTileInPreviewOnBoard), saved.Moves.Length);
            Assert.Equal(1, saved.CurrentPlayerTurn);
            var before = Snapshot();

            // New game leaves the save for the seats.
            Do("call UI/Windows/IngameMenu IngameMenuModalWindowView.GoToMainMenu", "wait 3",
                "call UI/Panels/MainMenu GameModeSelectPanelView.SelectGameMode 1", "call UI/Panels/MainMenu GameModeSelectPanelView.Continue", "wait 1");
            // The save window shows the saved TimeStemp string as its date.
            Assert.Equal(saved.TimeStemp, Program.Find("UI/Windows/SaveAvailable").GetComponent<SaveAvailableModalWindowView>().SaveDate.text);
            // Choosing a new game opens the seat setup and leaves the save, which is resumed
            // below.
            Do("call UI/Windows/SaveAvailable SaveAvailableModalWindowView.OnNewGameClicked", "wait 1");
            Assert.Equal(PanelType.PlayersSelect, Object.FindObjectOfType<PanelsManager>().GetCurrentPanelType());

            // Saves read the same in a comma-decimal culture.
            var culture = CultureInfo.CurrentCulture;
            // German formats decimals with a comma, so a save read with the current culture would
            // differ from one written with a period.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // The previous culture is put back even if resuming fails, so later tests run in their
            // own culture.
            try
            {
                Do("call UI MainWindowView.SwitchToMainMenu", "wait 1");
                Resume();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal(Scenes.GAME, SceneManager.GetActiveScene().name);
            // The resumed game matches the snapshot, and its configuration brings back both seat
            // types and the DLC list.
            Assert.Equal(before, Snapshot());
            Assert.Equal(new[] { AiType.None, AiType.Medium }, GameWorkflow.Configuration.Players.Select(p => p.AiType));
            Assert.Equal(new[] { "WORMHOLE" }, GameWorkflow.Configuration.DlcAvailable);

            // Play goes on from there.
            PlaceFirstTileAnywhere();
            // After placing the tile the turn waits for an action, so play continues from the
            // resumed state.
            Assert.Equal(TurnState.Action, Workflow.TurnState);
        }

        [Fact]
        public void RoundsTakenBackReloadTheGameAsItWasBeforeThem()
        {
            // Eight keys, so two tiles are still in the stacks after the six turns below and the
            // game does not end.
            StartGame(Deck + ";GoT#2;GoT#3", AiType.None, AiType.None);
            EmissaryOnClosedNebula();
            var twoTurns = Snapshot();
            PlaceTile("FIRST", false, 16, 9);
            Research();
            PlaceTile("SECOUND", false, 14, 9);
            Research();
            PlaceTile("FIRST", false, 16, 8);
            Research();
            PlaceTile("SECOUND", false, 14, 10);
            Research();
            var movesAfterSixTurns = SavedGame().Moves.Length;
            // The campaign save object is kept to check that reverting the local game leaves it as
            // the same instance.
            var campaignSave = SaveData.SaveDataManager.Saves.Find(i => i.Type == SaveData.SaveType.CampaignGame).LocalSaveData;
            // Two humans share the screen: no rewind button, though the window still works.
            Assert.False(Object.FindObjectOfType<ButtonRewindManager>().RewindButton.activeSelf);

            Do("call UI UIButtonManager._ShowModalWindow UI/Windows/RevertMoves");
            var window = Program.Find("UI/Windows/RevertMoves").GetComponent<RevertMovesModalWindowView>();
            // Six turns by two seats are three rounds, and each of the three round buttons can be
            // used.
            Assert.Equal(new[] { true, true, true }, window.RevertRoundButtons.Select(b => b.interactable));
            // Reverting with argument 2 must bring back the state snapshotted after the first two
            // turns.
            Do("call UI/Windows/RevertMoves RevertMovesModalWindowView.RevertMoves 2", "wait 4");

            Assert.Equal(twoTurns, Snapshot());
            // The local game's save is the one taken back.
            Assert.True(SavedGame().Moves.Length < movesAfterSixTurns);
            Assert.Same(campaignSave, SaveData.SaveDataManager.Saves.Find(i => i.Type == SaveData.SaveType.CampaignGame).LocalSaveData);
        }

        [Fact]
        public void AGameReloadedInPlaceFromItsSaveReplaysItOnce()
        {
            // As a challenge board is reloaded when the opponent has moved.
            PlayScript(2);
            // The snapshot before the reload, to compare with the replayed game.
            var before = Snapshot();
            // The configuration is rebuilt from the saved file, and the restart replays the saved
            // moves in place.
            GameWorkflow.Configuration = SavedGame().CreateGamePlayConfiguration();
            Workflow.RestartGame(-1);
            Do("wait 3");

            Assert.Equal(before, Snapshot());
            Assert.Equal(TurnState.AddTileToBoard, Workflow.TurnState);
            // Each seat's score text on its turn view matches its TotalScore after the replay.
            Assert.Equal(Workflow.Players.Select(p => p.TotalScore.ToString()), new[] { 1, 2 }.Select(id => Program.Find(Hud + "PlayerTurns/Player" + id).GetComponent<PlayerTurnView>().ScoreText.text));

            // The next turn is played once.
            var moves = Board.Moves.Count;
            PlaceTile("FIRST", false, 16, 9);
            Research();
            Assert.Equal(2, Workflow.CurrentPlayerTurn.PlayerId);
            // A played turn adds exactly three moves; a replay run twice would add more.
            Assert.Equal(moves + 3, Board.Moves.Count);
        }

        /// <summary>Which parts of a tile's art show.</summary>
        private static List<string> Art(GameObject editor)
        {
            // Includes inactive children, then keeps only elements whose Container is active, so
            // the list names the parts shown.
            return editor.GetComponentsInChildren<TileElement>(true).Where(e => e.Container.activeSelf).Select(e => e.name).ToList();
        }

        private static GameObject SideArt(string key)
        {
            // The art is the child at index 2 of the tile view whose key matches.
            return BoardView.Instance.Tiles.Single(t => t.key == key).transform.GetChild(2).gameObject;
        }

        [Fact]
        public void TileArtShowsEachSidesFeaturesAndThePreviewsShowTheArtOfTheirTile()
        {
            // Tile 6 side A holds three small planets.
            StartGame("GoT#1;GoT#6;GoT#27;GoT#38", AiType.None, AiType.Medium);
            // Side A of tile 1 shows the centre planet and no nebula; side B shows a nebula.
            Assert.Contains("PLANET CENTER", Art(SideArt("GoT#1A")));
            Assert.DoesNotContain(Art(SideArt("GoT#1A")), p => p.StartsWith("NEBULA"));
            Assert.Contains(Art(SideArt("GoT#1B")), p => p.StartsWith("NEBULA"));
            // GoT#55A is not in the deck, yet its view is found, so the board holds tile views
            // beyond the dealt keys.
            Assert.Contains("WORMHOLE CENTER", Art(SideArt("GoT#55A")));
            var planets = SideArt("GoT#6A").GetComponentsInChildren<Shuffler>();
            // The three planets' shufflers show three different element counts.
            Assert.Equal(3, planets.Select(p => p.activeElementCount).Distinct().Count());

            var stack = Program.Find(Hud + "StackFIRST").GetComponent<StackPreviewView>();
            // The stack's small preview shows the same parts as the tile's side A on the board.
            Assert.Equal(Art(SideArt("GoT#1A")), Art(stack.tileEditorController.gameObject));
            Do("call " + Hud + "StackFIRST StackPreviewView.ShowDetalil", "wait 1");
            var preview = Program.Find(Hud + "TileStack").GetComponent<TileStackView>();
            // Once the preview is open, its front matches side A and its back matches side B.
            Assert.Equal(Art(SideArt("GoT#1A")), Art(preview.tileEditorControllerFront));
            Assert.Equal(Art(SideArt("GoT#1B")), Art(preview.tileEditorControllerBack));
        }

        private static CampaignDTO Campaign
        {
            // global:: is needed here because inside the class the name Campaign means this
            // property.
            get { return global::Campaign.Logic.CampaignManager.CurrentCampaign; }
        }

        /// <summary>A mission begun from its brief, through the pages and the ad.</summary>
        private static void StartMission(int mission)
        {
            Program.Start();
            // The brief is shown for the given mission index, which also indexes
            // MissionsBriefsList below.
            Do("call UI MainWindowView.SwitchToCampaign", "wait 1", "call UI/Windows/MissionBrief TutorialMissionBriefModalWindowView.Show " + mission);
            var pages = Program.Find("UI/Windows/MissionBrief").GetComponent<TutorialMissionBriefModalWindowView>().MissionsBriefsList[mission].MissionBriefItems.Length;
            // One Confirm per brief page; after the last one the mission starts, and the final
            // wait covers the scene change.
            for (var page = 0; page < pages; page++)
            {
                Do("call UI/Windows/MissionBrief TutorialMissionBriefModalWindowView.Confirm");
            }
            Do("wait 4");
        }

        /// <summary>Missions left as the campaign's first start finds them.</summary>
        private static void ForgetProgress()
        {
            // Clears every mission and objective flag and saves, so progress written by one test
            // does not reach the next.
            foreach (var mission in Campaign.Missions)
            {
                mission.IsCompleted = false;
                foreach (var objective in mission.TutorialsData)
                {
                    objective.IsCompleted = false;
                }
            }
            global::Campaign.Logic.CampaignManager.Save();
        }

        [Fact]
        public void AMissionBegunFromItsBriefTicksItsObjectivesAndKeepsThem()
        {
            StartMission(2);
            try
            {
                Assert.Equal(Scenes.GAME, SceneManager.GetActiveScene().name);
                // A mission seats a human and TutorialDummy, and it excludes the teleport.
                Assert.Equal(new[] { AiType.None, AiType.TutorialDummy }, GameWorkflow.Configuration.Players.Select(p => p.AiType));
                Assert.Contains(ExcludeType.Teleport, GameWorkflow.Excludes);
                Assert.Equal(new[] { "Place an emissary", "Win the game" }, Program.Find(Hud + "Objectives/buttonsGrid").GetComponentsInChildren<Text>().Select(t => t.text));

                PlaceTile("FIRST", true, 15, 9, 1);
                PutEmissary(15, 9, "TopRight", 3);
                // Placing an emissary completes the first objective, the HUD fills its tick, and
                // campaign.json already holds the change.
                Assert.True(Campaign.Missions[2].TutorialsData[0].IsCompleted);
                Assert.Equal(1f, Program.Find(Hud + "Objectives/buttonsGrid").GetComponentsInChildren<Image>().Single(i => i.name == "Tick" && i.enabled).fillAmount);
                var saved = JsonUtility.FromJson<Campaign.Logic.CampaignsDTO>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "campaign.json")));
                Assert.True(saved.Campaigns[0].Missions[2].TutorialsData[0].IsCompleted);
            }
            finally
            {
                ForgetProgress();
            }
        }

        /// <summary>The guided mission shows these prompts, and no others.</summary>
        private static void Prompts(params int[] ids)
        {
            // All Text under the tutorial item is compared, in order, with TUTORIAL_0_<id> for
            // each id; no ids means no prompt text at all.
            Assert.Equal(ids.Select(id => Translate.GetTranslate("TUTORIAL_0_" + id)), Program.Find(Hud + "Tutorial").GetComponentsInChildren<Text>().Select(t => t.text));
        }

        private static void Tap()
        {
            // Clicking the tutorial item's container advances the guide by one step.
            Do("click " + Hud + "Tutorial/Item1000000/Container", "wait 0.2");
        }

        /// <summary>Waits out the scripted opponent's turn.</summary>
        private static void WaitForTurn()
        {
            // Polls every half second, up to 40 times (20 seconds), until player 2 is to lay a
            // tile; it gives up without failing, and the prompt asserts that follow catch a
            // stalled turn.
            for (var i = 0; i < 40 && !(Workflow.CurrentPlayerTurn.PlayerId == 2 && Workflow.TurnState == TurnState.AddTileToBoard); i++)
            {
                Do("wait 0.5");
            }
        }

        /// <summary>Lays the tile open in the preview on the first cell the test takes, and researches.</summary>
        private static void LayPreviewedTile(System.Func<PossibleMove, bool> where)
        {
            // The one tile from either stack that is in preview and not yet on the board; Single
            // throws if there are none or several.
            var tile = Board.Stack.First.Concat(Board.Stack.Secound).Single(t => t.IsInPreview && !t.IsOnBoard);
            // The cells are those possible for the side the preview shows now; the first one the
            // predicate accepts is used.
            var cell = Board.GetPossibleCellsToPut(tile.GetSide(TileStackView.Instance.CurrentTileSide.currSide)).First(where).Cell;
            Do("call " + Cell((int)cell.SlotPosition.x, (int)cell.SlotPosition.y) + "\" GridCellView.PlaceMainPreviewedTileOnCell", "wait 0.5");
            Research();
        }

        private static GridCell[] Neighbours(string key)
        {
            var cell = Board.OnBoardTiles.Single(t => t.Cell.CurrentTileSide.Key == key).Cell;
            // Only the top, left and right neighbours are returned.
            return new[] { cell.TopNeighbor, cell.LeftNeighbor, cell.RightNeighbor };
        }

        [Fact]
        public void TheGuidedFirstMissionWalksItsStepsWithTheScriptedOpponent()
        {
            // The scripted opponent picks among its moves at random: one draw of them is walked.
            Random.InitState(1);
            StartMission(0);
            try
            {
                // The human plays once the scripted opponent's turn is over.
                WaitForTurn();
                Prompts(0, 2, 3);
                Do("wait 1");
                Tap();
                // The guide opens the planet side of the first stack's tile and keeps it from
                // turning over; the stacks do not open on a tap.
                Prompts(4, 5);
                Do("call " + Hud + "TileStack TileStackView.Rotate");
                // Rotating changes nothing here: the previewed side stays GoT#44B.
                Assert.Equal("GoT#44B", TileStackView.Instance.CurrentTileSide.key);
                // Any cell is accepted for this tile.
                LayPreviewedTile(m => true);
                WaitForTurn();
                Prompts(0, 7, 8);
                Do("call " + Hud + "StackSECOUND StackPreviewView.ShowDetalil", "wait 1");
                // The preview stays closed after the stack's details are asked for.
                Assert.False(TileStackView.Instance.IsShow);
                Tap();
                Prompts(7, 8, 9);
                // Only cells where the move has exactly one top position are accepted; the tile
                // laid there closes a planetary system for player 2.
                LayPreviewedTile(m => m.TopPositions.Count == 1);
                Assert.Contains(Board.ClosedArea.PlanetaryAreas, a => a.PlayerClosedAreaId == 2);
                Prompts(0, 10, 11);
                Tap();
                Tap();
                Do("wait 1");
                Prompts(13, 14, 15, 16, 17);
                // The scoreboard is opened from the players' turn bar and closed again, which
                // moves the guide on.
                Do("click " + Hud + "PlayerTurns", "wait 0.5", "click UI/Windows/Scoreboard/ContainerGameObject/Close", "wait 0.5");
                Prompts(0, 18, 19, 20);
                WaitForTurn();
                Tap();
                Prompts(20, 21, 22);
                Do("call " + Hud + "TileStack TileStackView.Rotate", "wait 0.6");
                // Here the rotation does turn the tile, to GoT#29A.
                Assert.Equal("GoT#29A", TileStackView.Instance.CurrentTileSide.key);
                Prompts(20, 23);
                LayPreviewedTile(m => m.TopPositions.Count == 1);
                // This tile closes the nebula for player 2.
                Assert.Equal(2, Board.ClosedArea.NebulaAreas.Single().PlayerClosedAreaId);
                WaitForTurn();
                // The opponent closed a planetary system with its third tile and laid its fourth
                // beside it.
                Assert.Contains(Neighbours("GoT#57A"), c => c.IsInUse && c.CurrentTileSide.Key == "GoT#46A");
                Prompts(26, 27);
                Do("call " + Hud + "StackSECOUND StackPreviewView.ShowDetalil", "wait 1");
                Prompts(0, 17, 27, 28);
                Tap();
                Prompts(25);
                // The tile must go next to GoT#29A, and it closes an empty space for player 2.
                LayPreviewedTile(m => Neighbours("GoT#29A").Contains(m.Cell));
                Assert.Equal(2, Board.ClosedArea.ClosedEmptySpaces.Single().PlayerClosedAreaId);
                // No prompt is left, and the first three objectives are complete.
                Prompts();
                Assert.All(Campaign.Missions[0].TutorialsData.Take(3), o => Assert.True(o.IsCompleted));
            }
            finally
            {
                ForgetProgress();
            }
        }

        [Fact]
        public void AMissionEndsWithItsWindowAndTheLastOneEndsTheCampaign()
        {
            StartMission(3);
            try
            {
                // Posting OnGameOver ends the mission without playing it.
                MessageKit.post(MessageTypes.OnGameOver);
                Do("wait 0.5");
                var end = UIManager.Instance._GetModalWindow(ModalWindowType.MissionEnd);
                Assert.True(end.IsShowing);
                Assert.True(Campaign.Missions[3].IsCompleted);
                // NextMission shows the next mission's brief, titled MISSION_4_TITLE and with a
                // PLAY button.
                Do("call UI/Windows/MissionEnd MissionEndModalWindowView.NextMission");
                var brief = Program.Find("UI/Windows/MissionBrief").GetComponent<TutorialMissionBriefModalWindowView>();
                Assert.Equal(Translate.GetTranslate("MISSION_4_TITLE"), brief.TitleText.text);
                Assert.Equal(Translate.GetTranslate("PLAY"), brief.ButtonNextText.text);

                // Restarted, the mission begins anew; from the menu, the last mission of a
                // finished campaign ends it.
                Do("call UI/Windows/MissionEnd MissionEndModalWindowView.RestartMission", "wait 3");
                // The restarted mission has no moves.
                Assert.Empty(Board.Moves);
                Do("call UI/Windows/MissionEnd MissionEndModalWindowView.GoToMainMenu", "wait 2");
                Assert.Equal(Scenes.MENU, SceneManager.GetActiveScene().name);
                // Missions 0 to 8 and all their objectives are marked complete, so mission 9 is
                // reached with the rest of the campaign done; ToList lets ForEach run over
                // TutorialsData.
                foreach (var mission in Campaign.Missions.Take(9))
                {
                    mission.IsCompleted = true;
                    mission.TutorialsData.ToList().ForEach(o => o.IsCompleted = true);
                }
                StartMission(9);
                MessageKit.post(MessageTypes.OnGameOver);
                Do("wait 0.5");
                // Ending the last mission shows the campaign end window and unlocks
                // TrainedToConquer.
                Assert.True(UIManager.Instance._GetModalWindow(ModalWindowType.CampaignEnd).IsShowing);
                Assert.True(SA_Singleton<UM_GameServiceManager>.Instance.IsAchievementUnlocked(AchievementType.TrainedToConquer.GetStringAchievementId()));
            }
            finally
            {
                ForgetProgress();
            }
        }

        [Fact]
        public void AnUnfinishedMissionIsOfferedAndResumedAndARestartBeginsItAnew()
        {
            StartMission(2);
            try
            {
                PlaceTile("FIRST", true, 15, 9, 1);
                Research();
                // The board after one turn, to compare with the resumed mission.
                var board = Snapshot();
                // Mode 0 then Continue offers the unfinished mission.
                Do("call UI/Windows/IngameMenu IngameMenuModalWindowView.GoToMainMenu", "wait 3",
                    "call UI/Panels/MainMenu GameModeSelectPanelView.SelectGameMode 0", "call UI/Panels/MainMenu GameModeSelectPanelView.Continue", "wait 1");
                Assert.True(UIManager.Instance._GetModalWindow(ModalWindowType.CampaignSaveAvailable).IsShowing);
                // Choosing a new game goes to the campaign panel without deleting the mission's
                // save.
                Do("call UI/Windows/CampaignSaveAvailable SaveCampaignAvailableModalWindowView.OnNewGameClicked", "wait 1");
                Assert.Equal(PanelType.Campaign, Object.FindObjectOfType<PanelsManager>().GetCurrentPanelType());
                // Continue with the same mode selected offers the save again, and loading it
                // brings back the board and mission index 2.
                Do("call UI MainWindowView.SwitchToMainMenu", "wait 1", "call UI/Panels/MainMenu GameModeSelectPanelView.Continue", "wait 1",
                    "call UI/Windows/CampaignSaveAvailable SaveCampaignAvailableModalWindowView.OnLoadGameClicked", "wait 3");
                Assert.Equal(board, Snapshot());
                Assert.Equal(2, Campaign.CurrentMission.MissionIndex);

                // Restarting from the in-game menu leaves the board empty.
                Do("call UI/Windows/IngameMenu IngameMenuModalWindowView.RestartGame", "wait 3");
                Assert.Empty(Board.OnBoardTiles);
            }
            finally
            {
                ForgetProgress();
            }
        }

        [Fact]
        public void CampaignProgressIsSavedHereAndOnTheServerAndReadBack()
        {
            Program.Start();
            var missions = Campaign.Missions;
            try
            {
                // Saved locally, cleared in memory, then read back from the local file.
                missions[5].IsCompleted = true;
                global::Campaign.Logic.CampaignManager.Save();
                Do("wait 1");
                missions[5].IsCompleted = false;
                global::Campaign.Logic.CampaignManager.LoadFromLocal();
                Assert.True(missions[5].IsCompleted);

                // The campaign state is fetched from the server, and after the flag is cleared
                // again, loading from the cloud restores it.
                SaveData.SaveDataManager.CampaignState.RefreshFromCloud();
                Do("wait 1");
                missions[5].IsCompleted = false;
                global::Campaign.Logic.CampaignManager.LoadFromCloud();
                Assert.True(missions[5].IsCompleted);
            }
            finally
            {
                ForgetProgress();
            }
        }

        [Fact]
        public void TheInGameMenuTurnsTileAnimationOnAndLeavesTheMusicTick()
        {
            StartGame(Deck, AiType.None, AiType.Medium);
            var menu = Program.Find("UI/Windows/IngameMenu").GetComponent<IngameMenuModalWindowView>();
            var posted = 0;
            // Counts every post of the animation message, to check that one toggle posts once.
            MessageKit.addObserver(MessageTypes.OnAnimateStatusUpdate, () => posted++);
            Do("call UI UIButtonManager._ShowModalWindow UI/Windows/IngameMenu");
            // The music tick before the toggle, to check that toggling animation leaves it as it
            // was.
            var musicTick = menu.imgTick2.activeSelf;

            // One toggle turns tile animation on, posts once and shows "ON".
            Do("call UI/Windows/IngameMenu IngameMenuModalWindowView.OnAnimationTick");
            Assert.True(BoardView.Instance.AnimatedTilesEnabled);
            Assert.Equal(1, posted);
            Assert.Equal("ON", menu.animStatus.text);
            Assert.Equal(musicTick, menu.imgTick2.activeSelf);
        }

        [Fact]
        public void AnEmissaryOnTheTopPlanetOfATwoPlanetTileFightsForTheSystemAcrossTheTop()
        {
            // Tile 4 side A has two planets, linked to its top and left edges.
            StartGame("GoT#4;GoT#1", AiType.None, AiType.None);
            PlaceTile("FIRST", false, 15, 9, 1);
            // The emissary goes on the Top slot of the turned tile, and player 2's tile below
            // closes the system.
            PutEmissary(15, 9, "Top", 5);
            PlaceTile("SECOUND", false, 15, 10);
            Research();

            var system = Board.ClosedArea.PlanetaryAreas.Single();
            // Player 2 closed the system, player 1 controls it through the emissary, and player
            // 1's area score equals the system's score.
            Assert.Equal(2, system.PlayerClosedAreaId);
            Assert.Equal(1, system.PlayerControlledId);
            Assert.Equal(system.ScoreValue, Workflow.Players[0].AreasScore);

            // Seated with no space stations, the emissary is still offered a research station.
            GameConfiguration.Instance.ResourcesConfiguration[0].SpaceStationCount = 0;
            // The game is reloaded from its own save after the space station count is set to 0.
            GameWorkflow.Configuration = SavedGame().CreateGamePlayConfiguration();
            Workflow.RestartGame(-1);
            Do("wait 3");
            // The only tile offered for player 1's upgrades is the one holding the emissary.
            Assert.Equal(new[] { CellView(15, 9).GridCellLogic.CurrentTileSide.Tile }, Board.GetPossibleTilesToUpgradeEmissary(UpgradeLevel.All, 1));
        }

        [Fact]
        public void LosersEmissariesGoHomeWhenANebulaCloses()
        {
            // Tiles 1 and 11 show a one-edge nebula on side B, tile 2 a nebula with two edges.
            StartGame("GoT#1;GoT#2;GoT#11", AiType.None, AiType.None);
            // Players 1 and 2 each put an emissary on a nebula tile, and player 1's second tile
            // with an emissary closes the nebula.
            PlaceTile("FIRST", true, 15, 9, 1);
            PutEmissary(15, 9, "TopRight", 5);
            PlaceTile("SECOUND", true, 15, 10);
            PutEmissary(15, 10, "TopRight", 5);
            var player2 = Workflow.Players[1];
            // Player 2's count before losing the fight, to check that one emissary comes back.
            var emissaries = player2.GetAvailableEmissary;
            PlaceTile("FIRST", true, 14, 10);
            PutEmissary(14, 10, "TopRight", 2);

            var nebula = Board.ClosedArea.NebulaAreas.Single();
            // Player 1's two emissaries give FightPoints 2 and control; player 2's emissary goes
            // home and leaves its slot empty.
            Assert.Equal(1, nebula.PlayerControlledId);
            Assert.Equal(2, nebula.FightData.FightPoints[0]);
            Assert.Equal(emissaries + 1, player2.GetAvailableEmissary);
            Assert.Null(CellView(15, 10).GridCellLogic.CurrentTileSide.EmissarySlot.Emissary);
        }

        [Fact]
        public void ANebulaClosedRoundACrystalKeepsEveryTileForItsScore()
        {
            // Tile 52 side A is a crystal with two nebula edges.
            StartGame("GoT#1;GoT#52;GoT#11", AiType.None, AiType.None);
            // Three tiles with only research, so no emissary takes part.
            PlaceTile("FIRST", true, 15, 9, 1);
            Research();
            PlaceTile("SECOUND", false, 15, 10);
            Research();
            PlaceTile("FIRST", true, 16, 10);
            Research();

            var nebula = Board.ClosedArea.NebulaAreas.Single();
            // All three tiles count for the nebula, and one of its minerals is big.
            Assert.Equal(3, nebula.Tiles.Count);
            Assert.Contains(nebula.Minerals, m => m.IsBig);
        }

        [Fact]
        public void AnExmitterSendsNeighbouringEmissariesHomeAndTheirUpgradeIsNotOffered()
        {
            // Tile 10 side A is an exmitter.
            StartGame("GoT#1;GoT#11;GoT#10", AiType.None, AiType.None);
            EmissaryOnClosedNebula();
            var player1 = Workflow.Players[0];
            // Player 1's count before the placement, to check that one emissary comes back.
            var emissaries = player1.GetAvailableEmissary;
            // The placement alone removes every upgrade for player 1 and greys out the upgrade
            // button.
            PlaceTile("FIRST", true, 16, 9);

            Assert.Empty(Board.GetPossibleTilesToUpgradeEmissary(UpgradeLevel.All, 1));
            Assert.False(Program.Find("UI/Windows/Actions/ContainerGameObject/UpgradeEmissaryToResearchStation").GetComponent<UI.ModalWindows.Actions.ActionOperationView>().CanvasGroup.interactable);

            // After research, player 1's emissary is back home and its slot is empty.
            Research();
            Assert.Equal(emissaries + 1, player1.GetAvailableEmissary);
            Assert.Null(CellView(15, 9).GridCellLogic.CurrentTileSide.EmissarySlot.Emissary);
            // The nebula it held is left with no controller.
            Assert.Equal(0, Board.ClosedArea.NebulaAreas.Single().PlayerControlledId);
        }

        [Fact]
        public void ATeleportMovesANeighbouringEmissaryToAFreeSlot()
        {
            // Tile 6 side A has three planets, one on each edge; tiles 1 and 27 close two of its
            // systems; tile 16 side A is a planet with a teleport.
            StartGame("GoT#6;GoT#1;GoT#27;GoT#16", AiType.None, AiType.None);
            // Player 1 lays tile 6 turned once, with no emissary.
            PlaceTile("FIRST", false, 15, 9, 1);
            Research();
            PlaceTile("SECOUND", false, 15, 10);
            // Player 2's emissary goes on the centre slot, and Continue moves on to the next step.
            PutEmissary(15, 10, "Center", 2);
            Do("call " + Hud + "TurnStage TurnStageView.OnContinuePressed", "wait 5");
            PlaceTile("FIRST", false, 14, 9);
            Research();
            // The emissary kept to check, by reference, that the teleport moves this same one.
            var emissary = CellView(15, 10).GridCellLogic.CurrentTileSide.EmissarySlot.Emissary;
            PlaceTile("SECOUND", true, 16, 10);
            // The teleport button can be used after this placement.
            Assert.True(Program.Find("UI/Windows/Actions/ContainerGameObject/Teleport").GetComponent<UI.ModalWindows.Actions.ActionOperationView>().CanvasGroup.interactable);
            Action("Teleport");
            // The first confirmation picks the emissary to move; the second picks the free Right
            // slot on tile 6 as its destination.
            ConfirmSlot(15, 10, "Center");
            // The third planet's system is still open.
            ConfirmSlot(15, 9, "Right");
            Do("wait 2");

            var destination = CellView(15, 9).GridCellLogic.CurrentTileSide.EmissarySlot;
            // The two closed systems are unchanged, and the emissary now sits on the Right slot of
            // cell 15,9 with its old slot empty.
            Assert.Equal(2, Board.ClosedArea.PlanetaryAreas.Count);
            Assert.Same(emissary, destination.Emissary);
            Assert.Equal(TileSlotType.Right, destination.TileSlot);
            Assert.Null(CellView(15, 10).GridCellLogic.CurrentTileSide.EmissarySlot.Emissary);
            Assert.Contains(Board.Moves, m => m.MoveType == MoveType.Teleport);
        }

        [Fact]
        public void WithWealthOfAncientsTheOwnerOfTheNebulaPicksItsMinerals()
        {
            // Stops after four turns with WEALTHOFANCIENTS, which opens the window where the
            // nebula's owner picks a mineral.
            PlayScript(4, "WEALTHOFANCIENTS");
            // Picks the mineral at index 0 and continues.
            Do("wait 1", "call UI/Windows/CollectBigMinerals CollectBigMineralsModalWindowView.SelectMineral 0",
                "call UI/Windows/CollectBigMinerals CollectBigMineralsModalWindowView.Continue", "wait 1");

            // Player 1 gets the mineral, player 2 none, and the game waits for the next tile.
            Assert.Equal(1, Workflow.Players[0].MineralsCount);
            Assert.Equal(0, Workflow.Players[1].MineralsCount);
            Assert.Equal(TurnState.AddTileToBoard, Workflow.TurnState);
        }

        [Fact]
        public void AnEmissaryOnATradeOutpostBuysTwoUpgrades()
        {
            // Tile 14 side B is a nebula with a trade outpost.
            StartGame("GoT#1;GoT#11;GoT#14;GoT#27", AiType.None, AiType.None);
            EmissaryOnClosedNebula();
            PlaceTile("FIRST", true, 16, 9);
            PutEmissary(16, 9, "Center", 2);
            // The emissary on the trade outpost opens the trade outpost step.
            Assert.Equal(TurnState.TradeOutpost, Workflow.TurnState);

            const string upgrade = "call UI/Windows/TradeOutpost/ContainerGameObject/Upgrade TradeOutpostActionOperationView.Action";
            // Each upgrade is its own action followed by a confirmation of the first emissary's
            // slot.
            Do(upgrade, "wait 0.5");
            ConfirmSlot(15, 9, "TopRight");
            Do(upgrade, "wait 0.5");
            ConfirmSlot(15, 9, "TopRight");
            Do("wait 5");

            // Level 3 after two upgrades from level 1; both moves carry the trade-outpost flag and
            // the turn has passed to player 2.
            Assert.Equal(3, CellView(15, 9).GridCellLogic.CurrentTileSide.EmissarySlot.Emissary.CurrentLevel);
            Assert.Equal(2, Board.Moves.Count(m => m.UpgradeFromTradeOutpost));
            Assert.Equal(2, Workflow.CurrentPlayerTurn.PlayerId);

            // Resumed, the upgrades are replayed as the trade outpost's, without placing the tile again.
            var moves = Board.Moves.Where(m => m.MoveType != MoveType.NewTileInPreviewOnBoard).Select(m => m.MoveType).ToList();
            // Resuming reloads the save and replays it; the same move types in the same order show
            // that the tile is not placed again.
            Resume();
            Assert.Equal(moves, Board.Moves.Where(m => m.MoveType != MoveType.NewTileInPreviewOnBoard).Select(m => m.MoveType));
            // After resuming, both upgrades still carry the trade-outpost flag and the emissary is
            // level 3 again.
            Assert.Equal(2, Board.Moves.Count(m => m.UpgradeFromTradeOutpost));
            Assert.Equal(3, CellView(15, 9).GridCellLogic.CurrentTileSide.EmissarySlot.Emissary.CurrentLevel);
        }
    }
}
