/*
 * Holds the game board's whole state in static members and changes it through a fixed sequence of
 * calls. Init builds a 49 by 49 cell grid and loads the configured decks. It then orders their
 * tiles, either by a secure random shuffle or by a key list from a network host or a save, and
 * deals them alternately into the stack's two piles. During play a tile is first put in preview
 * and then committed through PutTileOnBoard, which the research, emissary and most upgrade calls
 * run before adding their own MoveData to Moves and posting OnBoardNewMove through MessageKit.
 * Moves is the game log: reverting rounds trims it, saves it and reloads the game scene, while the
 * neighbor, emissary and upgrade queries read the grid and the areas tracked by ClosedArea.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Extensions;
using Assets.Scripts.Workflow.Actions;
using Campaign.Logic;
using GameBoard.Logic.Areas;
using GameBoard.Logic.Decks;
using GameBoard.Logic.Decks.Tile;
using GameBoard.Logic.LoadAndSave;
using GameBoard.Logic.PossibleMoves;
using System.Linq;
using Prime31.MessageKit;
using SaveData;
using Tools;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using Object = System.Object;

namespace GameBoard.Logic
{
    /// <summary>
    /// Static, so there is one board for the whole game; its collections live until
    /// OnGamePreparationToRestart nulls them or a new Init replaces them.
    /// </summary>
    public static class Board
    {
        #region Properties

        /// <summary>
        /// The grid is MaxRow by MaxColumn, 49 by 49, so BuildGrid makes 2401 cells with x and y
        /// from 0 to 48. Both counts being odd is what gives the checkerboard rotation pattern
        /// described at BuildGrid.
        /// </summary>
        private const int MaxRow = 49;
        private const int MaxColumn = 49;
        /// <summary>
        /// Set by the Init overload that takes shuffled keys when loading is true. While it is
        /// true, the area ownership queries count only committed control, and PutTileOnBoard skips
        /// the drag-item sorting step.
        /// </summary>
        public static bool IsBoardLoadingFromSave = false;
        public static Dictionary<string, Deck> Decks { get; private set; }
        /// <summary>
        /// Maps a cell's position to its cell, with x as the column index j and y as the row index
        /// i from BuildGrid. Indexing it with a position outside the grid throws, as Dictionary
        /// does for a missing key.
        /// </summary>
        public static Dictionary<Vector2, GridCell> CellPositions { get; private set; }
        /// <summary>
        /// The tile order for the game: built from the decks, filtered and shuffled, or rebuilt
        /// from CustomShuffledTilesKeys. BuildStack deals from it in exactly this order.
        /// </summary>
        public static List<Tile> TilesInDecks { get; private set; }
        /// <summary>
        /// Rebuilt by BuildStack on each Init and refreshed by PutTileOnBoard after every committed
        /// tile.
        /// </summary>
        public static TileStack Stack { get; private set; }
        public static ClosedArea ClosedArea { get; private set; }
        public static List<PlanetaryArea> AllPlanetaryAreas { get; private set; }
        public static List<EmptySpaceArea> AllSpaceAreas { get; private set; }
        public static List<NebulaArea> AllNebulaAreas { get; private set; }
        public static bool IsReady { get; private set; }
        /// <summary>
        /// When null, InitializeListsAndDictionaries shuffles the tiles itself. When set, its key
        /// order fixes the tile order, so peers or a reloaded save that share the keys deal the
        /// same stack.
        /// </summary>
        public static List<string> CustomShuffledTilesKeys { get; set; }
        /// <summary>
        /// This and the three members below filter TilesInDecks on IsOnBoard at each read, so each
        /// read walks the full list, and the list properties return a new list each time.
        /// </summary>
        public static int NotOnBoardTilesCount
        {
            get { return TilesInDecks.FindAll(i => i.IsOnBoard == false).Count; }
        }

        public static int OnBoardTilesCount
        {
            get { return TilesInDecks.FindAll(i => i.IsOnBoard).Count; }
        }

        public static List<Tile> NotOnBoardTiles
        {
            get { return TilesInDecks.FindAll(i => i.IsOnBoard==false); }
        }

        public static List<Tile> OnBoardTiles
        {
            get { return TilesInDecks.FindAll(i => i.IsOnBoard); }
        }

        /// <summary>
        /// Holds the same cells as CellPositions in row-major order, row y = 0 first; GetCells
        /// filters it on IsInUse.
        /// </summary>
        private static List<GridCell> _cells;
        /// <summary>
        /// Set by PutTileOnBoard to the tile just committed, while LatestTileInPreview is set when
        /// a tile is only placed in preview.
        /// </summary>
        public static Tile LatestTile { get; private set; }
        /// <summary>
        /// Log of recorded moves in play order. A committed turn usually shows a
        /// NewTileInPreviewOnBoard entry, then the committed tile entry, then the action entry
        /// added by the calling method.
        /// </summary>
        public static List<MoveData> Moves { get; private set; }

        public static Tile LatestTileInPreview { get; private set; }

        /// <summary>
        /// Returns the last move, or the one before it when the last is a ReturnEmissary entry. For
        /// Moves = [preview, commit, ReturnEmissary] it returns the commit entry.
        /// </summary>
        public static MoveData LatestMove
        {
            get
            {
                MoveData latestMove = Moves[Moves.Count > 0 ? Moves.Count - 1 : 0];

                if (latestMove.MoveType == MoveType.ReturnEmissary)
                {
                    latestMove = Moves[Moves.Count - 2];
                }

                return latestMove;
            }
        }

        /// <summary>
        /// Walks Moves from the end and returns the newest NewTileInPreviewOnBoard entry, passing
        /// over later commit or action entries. It throws when no such entry exists, so callers
        /// need a tile in preview first.
        /// </summary>
        public static MoveData LatestNewTileMove
        {
            get
            {
                for (int i = Moves.Count - 1; i >= 0; i--)
                {
                    if (Moves[i].MoveType == MoveType.NewTileInPreviewOnBoard)
                        return Moves[i];
                }

                throw new Exception("There are no elements available for some unknown reasons");
            }
        }

        #endregion

        #region GameBoard

        private static BoardView _view;

        /// <summary>
        /// Resolved from BoardView.Instance on the first read and cached after that.
        /// </summary>
        public static BoardView View
        {
            get { return _view ?? (_view = BoardView.Instance); }
        }

        /// <summary>
        /// Entry point for loading or network games: copies the given keys into a fresh
        /// CustomShuffledTilesKeys before delegating, so the tile order comes from the keys rather
        /// than from a new shuffle.
        /// </summary>
        public static void Init(List<DeckConfiguration> deckConfiguration, string[] shuffledTilesKeys, List<ExcludeType> excludes = null, bool loading = true)
        {
            CustomShuffledTilesKeys = new List<string>();

            foreach (var s in shuffledTilesKeys)
            {
                CustomShuffledTilesKeys.Add(s);
            }

            // Runs the full build first, so OnBoardInit is posted before
            // OnBoardLoadFromSaveStarted below.
            Init(deckConfiguration, excludes);

            if (loading)
            {
                IsBoardLoadingFromSave = true;
                MessageKit.post(MessageTypes.OnBoardLoadFromSaveStarted);
            }
        }

        /// <summary>
        /// Builds a fresh board in this order: an empty grid and per-game state, then the decks and
        /// tile order, then the stack. Only after that does it set IsReady and post OnBoardInit, so
        /// listeners see a complete board.
        /// </summary>
        public static void Init(List<DeckConfiguration> deckConfiguration, List<ExcludeType> excludes = null)
        {
            // The grid is rebuilt before the decks are loaded; both steps assign new collections.
            ClearReferencesAndBuildGrid();
            InitializeListsAndDictionaries(deckConfiguration, excludes);

            // -- Create and build the stack.
            BuildStack();

            IsReady = true;

            // -- Safely fire the board initialized event.
            MessageKit.post(MessageTypes.OnBoardInit);
            // Restart and clear messages are routed to the handlers further down; OnClearLevel
            // resets only the grid and move state.
            MessageKit.addObserver(MessageTypes.OnGamePreparationToRestart, OnGamePreparationToRestart);
            MessageKit.addObserver(MessageTypes.OnGameRestart, OnGameRestart);
            MessageKit.addObserver(MessageTypes.OnClearLevel, OnClear);
        }

        /// <summary>
        /// Resets the per-game board state: a new grid, empty area lists, a new ClosedArea, no
        /// preview tile and an empty Moves log. Decks, TilesInDecks and Stack are left as they are.
        /// </summary>
        public static void ClearReferencesAndBuildGrid()
        {
            // -- Create and build the board cells grid if needed.
            CellPositions = new Dictionary<Vector2, GridCell>();
            // The possible-move cache is cleared together with the grid it was computed from.
            _cells = new List<GridCell>();
            PossibleMovesManager.Instance.Clear();

            BuildGrid();

            ClosedArea = new ClosedArea();
            AllPlanetaryAreas = new List<PlanetaryArea>();
            AllSpaceAreas = new List<EmptySpaceArea>();
            AllNebulaAreas = new List<NebulaArea>();
            LatestTileInPreview = null;
            Moves = new List<MoveData>();
        }

        /// <summary>
        /// Handler for OnClearLevel, registered in Init. It resets the grid and the move log but
        /// keeps the decks and the stack.
        /// </summary>
        private static void OnClear()
        {
            ClearReferencesAndBuildGrid();
        }

        /// <summary>
        /// Initialzina if objects lisyst foe deck configuration
        /// </summary>
        private static void InitializeListsAndDictionaries(List<DeckConfiguration> deckConfiguration,List<ExcludeType> excludes)
        {
            // Creates one Deck per configuration entry, keyed by its Key, so a duplicate key makes
            // Dictionary.Add throw. It then fills TilesInDecks by one of the two paths below.
            Decks = new Dictionary<string, Deck>();
            PossibleMovesManager.Instance.Clear();

            // -- Create instances of decks for each starter.
            foreach (var config in deckConfiguration)
                BuildDeck(config.Key, config.CvsFile, excludes);

            // -- Shuffle all tiles in decks.
            if (CustomShuffledTilesKeys == null)
            {
                // Random path: gather every deck's tiles, drop those the available DLC does not
                // allow, shuffle, and reset each tile. Because filtering comes before the shuffle,
                // the wormhole trimming in CheckDLCLimitation removes tiles in deck order.
                GetAllTilesFromDecks();
                CheckDLCLimitation();
                TilesInDecks.Shuffle();
                TilesInDecks.ForEach(i => i.ResetToDefault());
            }
            else
            {
                // Fixed path: the keys give the order. No DLC filter, shuffle or tile reset runs
                // here, so the key list alone decides which tiles take part.
                TilesInDecks = new List<Tile>();

                // -- Shuffle all tiles in decks.
                foreach (var key in CustomShuffledTilesKeys)
                {
                    foreach (var deck in Decks)
                    {
                        // Takes the first tile in each deck whose KeyPrefix equals the key. A key
                        // present in two decks adds two tiles, and a key found in no deck adds
                        // nothing. Example: keys [k2, k1] give TilesInDecks = [tile k2, tile k1].
                        Tile currentTile = deck.Value.Tiles.Find(x => x.KeyPrefix.Equals(key));

                        if (currentTile != null)
                            TilesInDecks.Add(currentTile);
                    }
                }
            }
        }

        /// <summary>
        /// Each Deck is built from its CSV text asset, and the exclude list is passed through to
        /// it.
        /// </summary>
        private static void BuildDeck(String deckKey, TextAsset csvDeck, List<ExcludeType> excludes)
        {
            Decks.Add(deckKey, new Deck(csvDeck, deckKey, excludes));
        }


        /// <summary>
        /// Reads the tile order from a JSON reply nested as challenge, scriptData, tilesDeck,
        /// tilesArray. A key missing along that path makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        [Obsolete("Method is deprecated, is legacy for GameSparks network")]
        public static void CollectAllTilesFromNetworkData(string jsonData)
        {
            // For Network Game
            var parsedJson = MiniJSON.Json.Deserialize(jsonData) as Dictionary<string, object>;
            var challenge = parsedJson["challenge"] as Dictionary<string, object>;
            var scriptData = challenge["scriptData"] as Dictionary<string, object>;
            var tilesDeck = scriptData["tilesDeck"] as Dictionary<string, object>;

            CustomShuffledTilesKeys = (List<string>)tilesDeck["tilesArray"];
        }

        /// <summary>
        /// Takes the host's tile order from the tilesArray entry, a semicolon-joined key string as
        /// built by GetShuffleDecksForNetworkHost. When an order is already set it returns at once,
        /// so the first order received stays until OnGamePreparationToRestart clears it.
        /// </summary>
        public static void ShuffleDeckFromNetworkHost(Hashtable hashtable)
        {
            if(CustomShuffledTilesKeys != null)
                return;

            List<string> shuffledTilesKeys = new List<string>();
            string s = hashtable["tilesArray"] as string;
            // The host string ends with a semicolon, so splitting "k1;k2;" yields three entries,
            // the last of them empty.
            string[] sSplit = s.Split(';');

            for (int i = 0; i < sSplit.Length; i++)
            {
                shuffledTilesKeys.Add(sSplit[i]);
            }

            CustomShuffledTilesKeys = shuffledTilesKeys;
        }

        /// <summary>
        /// Host side of the tile sync: by default it rebuilds the decks and tile order with no
        /// excludes, then joins each tile's KeyPrefix with a trailing semicolon, so tiles k1 and k2
        /// give "k1;k2;". If CustomShuffledTilesKeys is already set, the rebuild follows those keys
        /// instead of shuffling.
        /// </summary>
        public static string GetShuffleDecksForNetworkHost(bool InitializingListsAndDictionaries = true)
        {
            // Passing false reuses the current TilesInDecks, so the string matches a board that is
            // already built.
            if (InitializingListsAndDictionaries)
                InitializeListsAndDictionaries(GameConfiguration.Instance.DecksConfiguration, new List<ExcludeType>());

            // Keys come out in the current TilesInDecks order, which is the order that peers
            // rebuild from.
            List<string> shuffledTilesKeys = TilesInDecks.Select(tile => tile.KeyPrefix).ToList();


            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < shuffledTilesKeys.Count; i++)
            {
                sb.Append(shuffledTilesKeys[i]);
                sb.Append(";");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Concatenates the tiles of every deck, in dictionary enumeration order, into a new
        /// TilesInDecks.
        /// </summary>
        private static void GetAllTilesFromDecks()
        {
            TilesInDecks = new List<Tile>();

            foreach (var deck in Decks)
            {
                TilesInDecks.AddRange(deck.Value.Tiles);
            }
        }

        /// <summary>
        /// Filters TilesInDecks in place by the DLC names in the game configuration. With WORMHOLE,
        /// at most one wormhole tile per player is kept: 5 wormhole tiles and 3 players remove the
        /// first 2 met in list order. Without it, every wormhole tile is removed. Without
        /// WEALTHOFANCIENTS, every tile that has a Sun or Crystal side is also removed.
        /// </summary>
        private static void CheckDLCLimitation()
        {
            // A tile counts as a wormhole tile when any one of its sides has the Wormhole flag.
            var wormholeTiles = TilesInDecks.Where(tile => tile.Sides.Count(x => x.Wormhole) > 0).ToList();

            if (GameWorkflow.Configuration.DlcAvailable.Contains("WORMHOLE"))
            {
                var worhmholeToReduce = GameWorkflow.Configuration.Players.Count;

                if (wormholeTiles.Count() > worhmholeToReduce)
                {
                    var wormholesTilesToRemove = wormholeTiles.Count() - worhmholeToReduce;

                    // Walks TilesInDecks rather than wormholeTiles so that removal follows list
                    // order. The count is checked after each tile, so the loop ends as soon as
                    // enough tiles are removed.
                    for (int i = 0; i < TilesInDecks.Count; i++)
                    {
                        var tile = TilesInDecks[i];
                        var wormSides = tile.Sides.Count(j => j.Wormhole);

                        if (wormSides > 0)
                        {
                            // The next tile moves into this index, so it is looked at next.
                            TilesInDecks.Remove(tile);
                            i--;
                            wormholesTilesToRemove--;
                        }

                        if (wormholesTilesToRemove == 0)
                            break;
                    }
                }
            }
            else
                for (int i = 0; i < wormholeTiles.Count; i++)
                {
                    // Removal goes through the snapshot list, so TilesInDecks can shrink while
                    // this loop runs without skipping entries.
                    var tile = wormholeTiles[i];
                    TilesInDecks.Remove(tile);
                }

            if (GameWorkflow.Configuration.DlcAvailable.Contains("WEALTHOFANCIENTS") == false)
            {
                // Built after the wormhole step, so a tile already removed there is not looked at
                // again.
                var _uranusSunTiles = TilesInDecks.Where(tile => tile.Sides.Count(x => (x.Sun || x.Crystal)) > 0).ToList();

                for (int i = 0; i < _uranusSunTiles.Count; i++)
                {
                    var tile = _uranusSunTiles[i];
                    TilesInDecks.Remove(tile);
                }
            }
            
        }

        /// <summary>
        /// Deals TilesInDecks alternately into Stack.First and Stack.Secound, starting with First:
        /// with 5 tiles, indices 0, 2 and 4 go to First and 1 and 3 go to Secound. Peers that share
        /// the tile order therefore share both piles.
        /// </summary>
        private static void BuildStack()
        {
            Stack = new TileStack();

            bool addToFirstDeck = true;

            foreach (Tile tile in TilesInDecks)
            {
                if (addToFirstDeck)
                    Stack.First.Add(tile);
                else
                    Stack.Secound.Add(tile);

                addToFirstDeck = !addToFirstDeck;
            }
        }

        /// <summary>
        /// Fisher-Yates shuffle in place using RNGCryptoServiceProvider: for n from Count down to 2
        /// it picks an index k in 0..n-1 and swaps list[k] with list[n-1]. Lists of 0 or 1 items
        /// are left as they are.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            var provider = new System.Security.Cryptography.RNGCryptoServiceProvider();
            var n = list.Count;
            while (n > 1)
            {
                var box = new byte[4];
                // Rejection bound that removes modulo bias: only values below limit are kept, and
                // limit is a multiple of n. For n = 2, uint.MaxValue % 2 = 1, so limit =
                // 4294967294 and the values 0..4294967293 split evenly between both remainders.
                var limit = uint.MaxValue - uint.MaxValue % (uint)n;
                uint boxValue;

                do
                {
                    provider.GetBytes(box);
                    boxValue = BitConverter.ToUInt32(box, 0);
                }
                while (boxValue >= limit);

                // Maps the accepted value onto 0..n-1. n is then decremented, so the chosen item
                // lands in the last unshuffled slot and cannot be picked again.
                var k = (int)(boxValue % (uint)n);
                n--;
                var value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// Fills CellPositions and _cells row by row, calling Setup with (column, row). The
        /// rotation flag flips after every cell and carries across rows. Since MaxColumn is odd, a
        /// cell is rotated exactly when x + y is odd: (0,0) is not rotated, while (1,0) and (0,1)
        /// are.
        /// </summary>
        private static void BuildGrid()
        {
            var rotateCell = false;

            for (var i = 0; i < MaxRow; i++)
            {
                for (var j = 0; j < MaxColumn; j++)
                {
                    var cell = new GridCell();
                    cell.Setup(j, i);
                    cell.IsRotated = rotateCell;

                    // The key check keeps Add from throwing on a repeated position; each position
                    // comes up once here because CellPositions was just created.
                    if (!CellPositions.ContainsKey(new Vector2(j, i)))
                        CellPositions.Add(new Vector2(j, i), cell);

                    _cells.Add(cell);
                    // Switch Cell Rotation.
                    rotateCell = !rotateCell;
                }
            }
        }

        /// <summary>
        /// Counts completed rounds by walking Moves backwards and adding one each time the mover
        /// changes to the player whose turn it is. Example with current player 1 and movers
        /// [1,1,2,2,1,2], oldest first: the walk starts at 2, switches to 1 at index 4 and again at
        /// index 1, giving 2.
        /// </summary>
        public static int RoundsCount()
        {
            // With fewer moves than players no full round can have passed, so 0 is returned
            // without walking the log.
            if(Moves.Count()< GameWorkflow.Instance.PlayerCount)
                return 0;
            
            int numOrRounds = 0;
            
            //Znajdz pierwszego gracza obecnie na poczatku rundy
            int currentPlayerIdMove = Moves[Moves.Count - 1].PlayerId;
            //Znajdz id gracza ktory wykonuje ruch
            int currentPlayerId = GameWorkflow.Instance.CurrentPlayerTurn.PlayerId;
            
            for (var i = Moves.Count - 1; i >= 0; i--)
            {
                var currentMove = Moves[i];

                if (currentMove.PlayerId != currentPlayerIdMove)
                {
                    currentPlayerIdMove = currentMove.PlayerId;

                    if(currentPlayerIdMove==currentPlayerId)
                        numOrRounds++;
                }
            }

            return numOrRounds;
        }

        /// <summary>
        /// Undoes whole turns by trimming Moves, saving, and reloading the game scene from the
        /// trimmed log, rather than reversing board state in place. RevertLastTurn gathers the
        /// first round, and further rounds are added only when numberOfRounds is above 1.
        /// </summary>
        public static void RevertRounds(int numberOfRounds)
        {
            //Znajdz id gracza ktory wykonuje ruch
            int currentPlayerId = GameWorkflow.Instance.CurrentPlayerTurn.PlayerId;
            List<MoveData> movesToRemove = new List<MoveData>();
            RevertLastTurn(currentPlayerId, movesToRemove);

            // Counts further rounds back from the move before those already collected. A round is
            // counted each time the walk leaves a turn of the player whose turn it is, and the walk
            // stops there once enough rounds are counted.
            if (numberOfRounds > 1)
            {
                // Starts at 1 because RevertLastTurn already gathered one round.
                int numOrRounds = 1;
                // Index of the newest move not yet gathered; the walk below continues from there.
                int start = Moves.Count - 1 - movesToRemove.Count;
                //Znajdz pierwszego gracza obecnie na poczatku rundy
                int currentPlayerIdMove = Moves[start].PlayerId;

                for (var i = start; i >= 0; i--)
                {
                    var currentMove = Moves[i];

                    if (currentMove.PlayerId != currentPlayerIdMove)
                    {
                        if (currentPlayerIdMove == currentPlayerId)
                            numOrRounds++;

                        currentPlayerIdMove = currentMove.PlayerId;
                    }

                    // The move at which the count reaches numberOfRounds is not gathered, so it
                    // and every older move stay in the log.
                    if (numOrRounds >= numberOfRounds)
                        break;

                    movesToRemove.Add(currentMove);
                }
            }

            // Removal is by reference through List.Remove, which deletes the first matching entry.
            for (int i = 0; i < movesToRemove.Count; i++)
            {
                MoveData currentMove = movesToRemove[i];
                Moves.Remove(currentMove);
            }

            // The save is built from the trimmed log and stamped with the player whose turn it was
            // when the revert was requested.
            SaveDataTemplate saveData = SerializeMoveData.SerializeGame(false);
            saveData.CurrentPlayerTurn = GameWorkflow.Instance.CurrentPlayerTurn.PlayerId;

            // For the campaign mission with MissionIndex 1, the research score on every remaining
            // move is set to 0.
            if (CampaignManager.IsCampaignGame && CampaignManager.CurrentCampaign.CurrentMission.MissionIndex == 1)
            {
                Moves.ForEach(i=>i.ResearchScore=0);
            }
            // Saved under the campaign or local slot depending on the game kind. A play
            // configuration built from the save, with the current excludes, then becomes the
            // workflow configuration.
            SaveDataManager.SaveBoard(CampaignManager.IsCampaignGame ? SaveType.CampaignGame : SaveType.LocalGame, saveData);
            
            GamePlayConfiguration boardConfiguration = saveData.CreateGamePlayConfiguration();
            boardConfiguration.Excludes = GameWorkflow.Excludes;
            GameWorkflow.Configuration = boardConfiguration;
            UIManager.Instance._GetModalWindow(ModalWindowType.LaunchingGame).Show();
            // Message tables are emptied before the scene load, so handlers registered in the
            // current scene stop receiving board messages.
            MessageKitManager.clearAllMessageTables();
            
            PossibleMovesManager.Instance.Clear();
            // The scene load is started asynchronously after the trimmed state has been saved.
            SceneManager.LoadSceneAsync(Scenes.GAME);
        }

        /// <summary>
        /// Gathers, newest first: the given player's current turn, the other players' moves before
        /// it, and the given player's previous turn, stopping at the first other player's move
        /// before that turn. Example with current player A and movers [B,A,A,B,B,A], oldest first:
        /// indices 5 down to 1 are gathered, and index 0 ends the walk.
        /// </summary>
        private static void RevertLastTurn(int lastPlayerIdMove, List<MoveData> movesToRemove)
        {
            var canStart = false;
            var canBreak = false;

            for (var i = Moves.Count - 1; i >= 0; i--)
            {
                var currentMove = Moves[i];

                // canStart turns true once another player's move is seen. A later move by the
                // given player then sets canBreak, marking that the walk has reached that player's
                // previous turn.
                if (currentMove.PlayerId == lastPlayerIdMove)
                {
                    movesToRemove.Add(currentMove);

                    if (canStart)
                        canBreak = true;
                }
                else
                {
                    // The first other-player move found after that previous turn ends the walk
                    // without being gathered.
                    if (canBreak)
                        break;

                    canStart = true;
                    movesToRemove.Add(currentMove);
                }
            }
        }
        #endregion

        #region GameBoard Data

        /// <summary>
        /// Empty and used cells both come from one IsInUse filter over _cells, in row-major order.
        /// </summary>
        public static List<GridCell> GetEmptyCells()
        {
            return GetCells(false);
        }

        public static List<GridCell> GetUsedCells()
        {
            return GetCells(true);
        }

        private static List<GridCell> GetCells(bool used)
        {
            if (used)
                return _cells.FindAll(i => i.IsInUse);

            return _cells.FindAll(i => i.IsInUse == false);
        }

        /// <summary>
        /// Takes back the newest tile in preview. It resets the tile's cell, removes its planetary
        /// connections from the areas that hold it, resets the tile and drops the move. It returns
        /// early when there are no moves.
        /// </summary>
        public static void RemoveLatestTileInPreviewFromBoard()
        {
            if(Moves.Count <= 0)
                return;

            // LatestMove passes over a trailing ReturnEmissary entry, so the cell reset and the
            // removal below target the move before it.
            if (LatestMove == null)
                return;

            // Any exception is logged and sent as an Analytics custom event instead of being
            // rethrown; steps finished before it stay done.
            try
            {
                // -- Put tile in preview on board.
                CellPositions[LatestMove.CellPosition].ResetToDefault();

                GoTrianLog.Log("Cell Position");
                // -- Check if tile have connections (add in area closer).
                if (LatestTileInPreview.CurrentSideOnBoard.PlanetaryConnectionCount > 0)
                {
                    // Every planetary area that lists the preview tile has its connections
                    // removed, not only the first area found.
                    List<PlanetaryArea> tileParentArea = AllPlanetaryAreas.Where(x => x.Tiles.Contains(LatestTileInPreview)).ToList();

                    foreach (var area in tileParentArea)
                    {
                        area.RemoveConnections(LatestTileInPreview);
                        GoTrianLog.Log("Area remove connection");
                    }
                }

                // The tile reached through LatestMove is reset after its cell and area links are
                // cleared.
                LatestMove.Tile.ResetToDefault();
                GoTrianLog.Log("Latest reseted");


                // -- Remove latest move from moves stack.
                if (Debug.isDebugBuild)
                    GoTrianLog.Log("[Board][Logic]: Remove latest preview: " + LatestMove.MoveType);

                // List.Remove deletes the first entry equal to LatestMove.
                Moves.Remove(LatestMove);
                GoTrianLog.Log("Latest move removed");
            }
            catch (Exception exception)
            {
                GoTrianLog.LogError(exception.Message);
                Analytics.CustomEvent("Exception When Removing Latest Tile In Preview", new Dictionary<string, object> { { "Exception", exception } });
            }
        }

        /// <summary>
        /// Places a tile in preview from a side key: a key ending in 'A' selects side A, and any
        /// other last character selects side B. The tile used is the one in TilesInDecks whose side
        /// of that type carries this key.
        /// </summary>
        public static void PutTileInPreviewOnBoard(Vector2 position, string key, TileTopPosition topRotation)
        {
            TileSideType side = key[key.Length - 1] == 'A' ? TileSideType.Side_A : TileSideType.Side_B;

            // The key must belong to a tile in TilesInDecks; otherwise Find returns null and the
            // next line throws a NullReferenceException.
            Tile tile = TilesInDecks.Find(i => i.GetSide(side).Key == key);

            TileSide tileSide = tile.UseTile(key, CellPositions[position]);

            PutTileInPreviewOnBoard(position, tileSide, topRotation);
        }

        /// <summary>
        /// Puts a tile side on a cell in preview and records it as a NewTileInPreviewOnBoard move;
        /// the tile is committed only when PutTileOnBoard later runs on that move. A playerId of 0
        /// stands for the player whose turn it is, the same rule used by the methods below.
        /// </summary>
        public static void PutTileInPreviewOnBoard(Vector2 position, TileSide tileSide, TileTopPosition topRotation = TileTopPosition.ORIGIN, int playerId = 0)
        {
            // The rotation is stored on the tile before the cell and the tile are linked.
            tileSide.Tile.TopRotation = topRotation;
            
            CellPositions[position].Put(tileSide);
            tileSide.Tile.UseTile(tileSide.Key, CellPositions[position]);

            var _playerId = playerId == 0 ? GameWorkflow.Instance.CurrentPlayerTurn.PlayerId : playerId;
            var moveData = new MoveData(_playerId, position, tileSide, MoveType.NewTileInPreviewOnBoard);
            // The move enters the log before the area recalculation, and the log line prints the
            // playerId argument, which may be 0.
            Moves.Add(moveData);
            GoTrianLog.Log($"[Board][NewMove][Logic]: Cell: {position} TileKey: {tileSide.Key} TopRotation: {tileSide.Tile.TopRotation} PlayerId: {playerId}");
            
            // Areas are recalculated from the newly placed side right after the move is logged.
            ClosedArea.RecalculateBoard(moveData.TileSide);
            GoTrianLog.Log("Board recalculated");

            // RemoveLatestTileInPreviewFromBoard reads this to undo the tile's area links.
            LatestTileInPreview = tileSide.Tile;
            
            MessageKit.post(MessageTypes.OnDragInSlot);
        }

        /// <summary>
        /// Commits a tile, usually the LatestNewTileMove preview, as a new move entry; the preview
        /// entry stays in Moves before it. The steps run in this order: possible moves are
        /// refreshed, LatestTile is set, listeners get OnBoardNewMove, an exmitter side clears
        /// neighboring emissaries, and the stack is refreshed last.
        /// </summary>
        public static void PutTileOnBoard(MoveData move, int playerId = 0)
        {
            var _playerId = playerId == 0 ? GameWorkflow.Instance.CurrentPlayerTurn.PlayerId : playerId;
            var moveData = new MoveData(_playerId, move.CellPosition, move.TileSide);
            Moves.Add(moveData);

            PossibleMovesManager.Instance.RefreshPossibleMovesListAfterTilePlacement(move.Tile);

            LatestTile = move.Tile;

            if (!GameWorkflow.Instance.CurrentPlayerTurn.IsAi && !IsBoardLoadingFromSave)
            {
                var dragItem = BoardDragManager.Instance.GetCurrTileDragItem;

                if (dragItem != null)
                    dragItem.SetLowerSorting();
            }

            MessageKit<MoveData>.post(MessageTypes.OnBoardNewMove, moveData);

            // The exmitter step runs after OnBoardNewMove is posted, so listeners see the
            // committed tile before neighboring emissaries are returned.
            if (moveData.TileSide.Exmiter)
                ExmiterAction(moveData.TileSide);

            Stack.RefreshStack();
        }

        /// <summary>
        /// Returns every emissary found on the three edge neighbors of the exmitter tile. The
        /// returns pass isExiterAction as true, so no return move is logged and no per-emissary
        /// OnBoardNewMove is posted; a single OnExmitterActionInLogic message carries the affected
        /// cells instead.
        /// </summary>
        private static void ExmiterAction(TileSide tileWithExmiter)
        {
            //Get the sides of all neighbor tiles
            var neighborsTilesSide = GetNeighborsTiles(tileWithExmiter.Tile).Select(i => i.CurrentSideOnBoard).ToList();

            List<GridCell> cells = new List<GridCell>();

            //remove return all emissary form neighbors tiles _cells
            foreach (var tileSide in neighborsTilesSide.Where(i => i.EmissarySlot.Emissary != null))
            {
                // AddDistinct keeps each cell only once in the message list.
                cells.AddDistinct(tileSide.Tile.Cell);
                ReturnEmissaryToPlayer(tileSide, true);
                // Control of each area that holds the tile is refreshed right after the tile's
                // emissary leaves.
                CheckControlledAreaWithTile(tileSide.Tile);
                
                if (Debug.isDebugBuild)
                    GoTrianLog.Log("[Board][ExmiterAction][Logic]: Exmiter action on cell : " + tileSide.Tile.Cell.SlotPosition);
            }

            MessageKit<IEnumerable<GridCell>>.post(MessageTypes.OnExmitterActionInLogic, cells);
        }

        /// <summary>
        /// Refreshes control for every area that ClosedArea returns for the tile.
        /// </summary>
        private static void CheckControlledAreaWithTile(Tile tile)
        {
            var areas = ClosedArea.GetAreas(tile);

            foreach (var area in areas)
            {
                area.RefreshControlled();
            }
        }
        #endregion

        #region Game Logic

        /// <summary>
        /// Research action: commits the preview tile first, then logs a research move carrying the
        /// points. The commit and the research step each post OnBoardNewMove, the commit first.
        /// </summary>
        public static void FollowResearch(int researchPoint, int playerId = 0)
        {
            PutTileOnBoard(LatestNewTileMove, playerId);
            var _playerId = playerId == 0 ? GameWorkflow.Instance.CurrentPlayerTurn.PlayerId : playerId;

            // DoResearch runs on the player whose turn it is, whatever playerId was passed.
            GameWorkflow.Instance.CurrentPlayerTurn.DoResearch();

            var moveData = new MoveData(_playerId, researchPoint);

            Moves.Add(moveData);

            if (Debug.isDebugBuild)
                GoTrianLog.Log("[Board][FollowReserach][Logic]: Research point: " + researchPoint);

            MessageKit<MoveData>.post(MessageTypes.OnBoardNewMove, moveData);
        }

        /// <summary>
        /// Returns all filled neighbor tiles.
        /// </summary>
        public static List<Tile> GetNeighborsTilesForWormhole(Tile tile)
        {
            // Returns the filled cells among the twelve around the tile. For a cell that is not
            // rotated, these are five in row y+1 (x-2 to x+2), four in row y (x-2, x-1, x+1, x+2)
            // and three in row y-1 (x-1 to x+1); a rotated cell mirrors this, with the five-cell
            // row at y-1. The tile must be on the board and all these positions inside the grid.
            GridCell currentCell = GetUsedCells().Find(i => i.CurrentTileSide.Tile == tile);
            Vector2 currentCellSlotPosition = currentCell.SlotPosition;

            List<Tile> neighborsTiles = new List<Tile>();
            Vector2 location = currentCellSlotPosition;

            if (!currentCell.IsRotated)
            {
                location = currentCellSlotPosition;
                location.y++;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //second neighbor tile
                location = currentCellSlotPosition;
                location.y++;
                location.x--;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //third neighbor tile
                location = currentCellSlotPosition;
                location.y++;
                location.x -= 2;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //4 neighbor tile
                location = currentCellSlotPosition;
                location.y++;
                location.x++;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //5 neighbor tile
                location = currentCellSlotPosition;
                location.y++;
                location.x += 2;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //6 neighbor tile
                location = currentCellSlotPosition;
                location.x--;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //7 neighbor tile
                location = currentCellSlotPosition;
                location.x -= 2;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //8 neighbor tile
                location = currentCellSlotPosition;
                location.x++;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //9 neighbor tile
                location = currentCellSlotPosition;
                location.x += 2;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //10 neighbor tile
                location = currentCellSlotPosition;
                location.y--;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //11 neighbor tile
                location = currentCellSlotPosition;
                location.y--;
                location.x--;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //12 neighbor tile
                location = currentCellSlotPosition;
                location.y--;
                location.x++;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);
            }
            else
            {
                //first neighbor tile
                location = currentCellSlotPosition;
                location.y--;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //second neighbor tile
                location = currentCellSlotPosition;
                location.y--;
                location.x--;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //third neighbor tile
                location = currentCellSlotPosition;
                location.y--;
                location.x -= 2;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //4 neighbor tile
                location = currentCellSlotPosition;
                location.y--;
                location.x++;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //5 neighbor tile
                location = currentCellSlotPosition;
                location.y--;
                location.x += 2;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //6 neighbor tile
                location = currentCellSlotPosition;
                location.x++;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //7 neighbor tile
                location = currentCellSlotPosition;
                location.x += 2;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //8 neighbor tile
                location = currentCellSlotPosition;
                location.x--;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //9 neighbor tile
                location = currentCellSlotPosition;
                location.x -= 2;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //10 neighbor tile
                location = currentCellSlotPosition;
                location.y++;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //11 neighbor tile
                location = currentCellSlotPosition;
                location.y++;
                location.x--;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                //12 neighbor tile
                location = currentCellSlotPosition;
                location.y++;
                location.x++;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);
            }

            // The list order follows the checks above, starting with the five-cell row.
            return neighborsTiles;
        }

        /// <summary>
        /// Returns all filled neighbor tiles.
        /// </summary>
        public static List<Tile> GetNeighborsTiles(Tile tile)
        {
            // Returns the filled cells among the three that share an edge with the tile: x-1 and
            // x+1 in the same row, plus y+1 for a cell that is not rotated or y-1 for a rotated
            // one. Example: a not-rotated cell at (10,4) looks at (9,4), (11,4) and (10,5).
            GridCell currentCell = GetUsedCells().Find(i => i.CurrentTileSide.Tile == tile);
            Vector2 currentCellSlotPosition = currentCell.SlotPosition;

            List<Tile> neighborsTiles = new List<Tile>();

            Vector2 location = currentCellSlotPosition;

            if (!currentCell.IsRotated)
            {
                location.x--;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                // -- Left x + 1.
                location = currentCellSlotPosition;
                location.x++;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                // For a cell that is not rotated, the third neighbor sits one row higher in y.
                location = currentCellSlotPosition;
                location.y++;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);
            }
            else
            {

                // -- Right x - 1.
                location.x--;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                // -- Left x + 1.
                location = currentCellSlotPosition;
                location.x++;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);

                // -- Bottom y - 1.
                location = currentCellSlotPosition;
                location.y--;
                if (CellPositions[location].IsInUse)
                    neighborsTiles.Add(CellPositions[location].CurrentTileSide.Tile);
            }

            return neighborsTiles;
        }

        /// <summary>
        /// Returns all possible cells.
        /// </summary>
        public static List<GridCell> GetNeighborsCells(GridCell cell, bool isInUse = false)
        {
            return PossibleMovesManager.Instance.GetAllPossibleCells();
        }

        /// <summary>
        /// Decides whether the current player may put an emissary on the tile last placed in
        /// preview. No emissary left, or a tile in exmitter range, gives false; a trade outpost
        /// gives true; otherwise the side needs a nebula or planetary emissary slot.
        /// </summary>
        public static bool IsLatestTilePossibleForEmissary()
        {
            if (GameWorkflow.Instance.CurrentPlayerTurn.GetAvailableEmissary == 0)
                return false;

            var tile = LatestNewTileMove.Tile;

            if (tile.CurrentSideOnBoard.IsInExmiterRange)
                return false;

            if (!tile.CurrentSideOnBoard.TradeOutpost)
                return (tile.CurrentSideOnBoard.HaveNebulaEmissarySlot || tile.CurrentSideOnBoard.HavePlanetyEmissarySlot) && !tile.CurrentSideOnBoard.IsInExmiterRange;

            if (tile.CurrentSideOnBoard.TradeOutpost)
                return true;

            return false;
        }

        /// <summary>
        /// Lists the level-1 emissaries of any player on neighbors of the preview tile: the three
        /// edge neighbors, or the twelve surrounding cells when isWormhole is true.
        /// </summary>
        public static List<Emissary> GetEmissariesForTeleportByLatestTile(bool isWormhole =false)
        {
            var tile = LatestNewTileMove.Tile;
            //get the sides of the neighbor tiles
            var neighborsTilesSides = isWormhole? GetNeighborsTilesForWormhole(tile).Select(i => i.CurrentSideOnBoard).ToList() : GetNeighborsTiles(tile).Select(i => i.CurrentSideOnBoard).ToList();
            return neighborsTilesSides.Where(i => i.EmissarySlot.Emissary != null && i.EmissarySlot.Emissary.CurrentLevel == 1).Select(i => i.EmissarySlot.Emissary).ToList();
        }

        public static List<GridCell> GetAvailableCellsForTeleport(Emissary emissary)
        {
            // Candidate cells hold on-board tiles whose current side has a free emissary slot, no
            // Sun or Crystal, lies outside exmitter range, and has a planetary slot, a nebula slot
            // or a trade outpost.
            List<GridCell> availableCells = new List<GridCell>();

            //get all tile sides
            List<TileSide> allSideOnBoard =
                OnBoardTiles.Select(i => i.Cell.CurrentTileSide).Where(i => i.EmissarySlot.Emissary == null && !i.Sun && !i.Crystal && !i.IsInExmiterRange && (i.HavePlanetyEmissarySlot || i.HaveNebulaEmissarySlot || i.TradeOutpost) && i.Tile.IsOnBoard).ToList();
            //remove all not valid sides
            foreach (var tile in allSideOnBoard.Where(i => !i.IsInExmiterRange))
            {
                availableCells.Add(tile.Tile.Cell);
            }

            return availableCells;
        }

        /// <summary>
        /// Builds the list of tiles whose emissary the player could upgrade, planetary areas first
        /// and nebula areas second. Only closed areas the player controls count, and station stock
        /// is read from Player.GetCurrent() rather than from playerId. Campaign missions can
        /// exclude planetary research stations, nebula research stations or space stations.
        /// </summary>
        public static List<Tile> GetPossibleTilesToUpgradeEmissary(UpgradeLevel upgradeLevel, int playerId)
        {
            List<Tile> possibleTilesToUpgradeEmissary = new List<Tile>();

            List<Tile> tilesToUpgradeEmissaryOnMissions = new List<Tile>();

            if (!CampaignManager.IsCampaignGame || !CampaignManager.CurrentCampaign.CurrentMission.Excludes.Any(x => x == ExcludeType.ResearchStationOnPlanet))
            {
                var allAreaPlanetaryControlledByPlayer = GetPlanetaryAreasByPlayerId(playerId);

                for (var j = 0; j < allAreaPlanetaryControlledByPlayer.Count; j++)
                {
                    // A planetary area that already has a level-3 emissary offers nothing.
                    if (allAreaPlanetaryControlledByPlayer[j].TilesWithEmissaryOnLevel3.Count > 0)
                        continue;

                    // Space station on a planet: at most one level-2 tile per area is offered, the
                    // first in TilesWithEmissaryOnLevel2, and only while a space station is in
                    // stock.
                    if (!CampaignManager.IsCampaignGame || !CampaignManager.CurrentCampaign.CurrentMission.Excludes.Any(x => x == ExcludeType.SpaceStation))
                        if (upgradeLevel == UpgradeLevel.SpaceStation || upgradeLevel == UpgradeLevel.All)
                        {
                            // With no space station left, the research-station check below still runs.
                            if (Player.GetCurrent().CurrentSpaceStation > 0)
                            {
                                var tile = (allAreaPlanetaryControlledByPlayer[j].TilesWithEmissaryOnLevel2).FirstOrDefault();
                                if (tile != null)
                                    tilesToUpgradeEmissaryOnMissions.Add(tile);
                            }
                        }

                    if (upgradeLevel == UpgradeLevel.ResearchStation || upgradeLevel == UpgradeLevel.All)
                    {
                        if (Player.GetCurrent().CurrentResearchStation == 0)
                            continue;

                        // A level-2 emissary in the area blocks research-station offers. Example
                        // with All: an area holding one level-2 tile and two level-1 tiles offers
                        // the level-2 tile for a space station, then skips here, so neither
                        // level-1 tile is offered.
                        if (allAreaPlanetaryControlledByPlayer[j].TilesWithEmissaryOnLevel2.Count > 0)
                            continue;

                        // A level-1 emissary in an exmitter's range is returned when that tile is
                        // put down, so it is not offered.
                        var tiles = (allAreaPlanetaryControlledByPlayer[j].TilesWithEmissaryOnLevel1.Where(x => x.Cell.CurrentTileSide.EmissarySlot.Emissary.Player.PlayerId == playerId && !x.CurrentSideOnBoard.IsInExmiterRange)).ToList();

                        if (tiles != null)
                            tilesToUpgradeEmissaryOnMissions.AddRange(tiles);
                    }
                }
            }

            possibleTilesToUpgradeEmissary.AddRange(tilesToUpgradeEmissaryOnMissions);

            // A new list is used for the nebula pass, so planetary results already copied into
            // possibleTilesToUpgradeEmissary are not added twice.
            tilesToUpgradeEmissaryOnMissions = new List<Tile>();
            if (!CampaignManager.IsCampaignGame || !CampaignManager.CurrentCampaign.CurrentMission.Excludes.Any(x => x == ExcludeType.ResearchStationOnNebula))
            {
                var allAreaNebulaControlledByPlayer = GetNebulaAreasByPlayerId(playerId);

                for (var j = 0; j < allAreaNebulaControlledByPlayer.Count; j++)
                {
                    // Nebula areas have neither the level-3 nor the level-2 check of the planetary
                    // pass: every owned level-1 tile outside exmitter range is offered for a
                    // research station.
                    if (upgradeLevel == UpgradeLevel.ResearchStation || upgradeLevel == UpgradeLevel.All)
                    {
                        if (Player.GetCurrent().CurrentResearchStation > 0)
                        {
                            tilesToUpgradeEmissaryOnMissions.AddRange((allAreaNebulaControlledByPlayer[j].TilesWithEmissaryOnLevel1.Where(x => x.Cell.CurrentTileSide.EmissarySlot.Emissary.Player.PlayerId == playerId && !x.CurrentSideOnBoard.IsInExmiterRange)).ToList());
                        }
                    }

                    // When a campaign mission excludes space stations, the loop moves to the next
                    // area here, after this area's research-station tiles were already added.
                    if (CampaignManager.IsCampaignGame)
                        if (CampaignManager.CurrentCampaign.CurrentMission.Excludes.Any(x => x == ExcludeType.SpaceStation))
                            continue;

                    if (upgradeLevel == UpgradeLevel.SpaceStation || upgradeLevel == UpgradeLevel.All)
                    {
                        if (Player.GetCurrent().CurrentSpaceStation > 0)
                        {
                            // Every owned level-2 tile in the area qualifies, not only the first
                            // one as in planetary areas.
                            tilesToUpgradeEmissaryOnMissions.AddRange((allAreaNebulaControlledByPlayer[j].TilesWithEmissaryOnLevel2.Where(x => x.Cell.CurrentTileSide.EmissarySlot.Emissary.Player.PlayerId == playerId)).ToList());
                        }
                    }
                }
            }

            possibleTilesToUpgradeEmissary.AddRange(tilesToUpgradeEmissaryOnMissions);

            return possibleTilesToUpgradeEmissary;
        }

        /// <summary>
        /// Returns the closed nebula areas of the player. While a save is loading, only committed
        /// control counts; in live play, control that includes the tile in preview counts too.
        /// </summary>
        private static List<NebulaArea> GetNebulaAreasByPlayerId(int playerId)
        {
            List<NebulaArea> allAreaNebulaControlledByPlayer = new List<NebulaArea>();

            if (IsBoardLoadingFromSave)
            {
                allAreaNebulaControlledByPlayer = ClosedArea.NebulaAreas.Where(i => i.PlayerControlledId == playerId && i.IsClosed).ToList();
            }
            else
            {
                allAreaNebulaControlledByPlayer = ClosedArea.NebulaAreas.Where(i => (i.PlayerControlledWithPreviewId == playerId || i.PlayerControlledId == playerId) && i.IsClosed).ToList();
            }

            return allAreaNebulaControlledByPlayer;
        }

        /// <summary>
        /// Applies the same rule as GetNebulaAreasByPlayerId to planetary areas.
        /// </summary>
        private static List<PlanetaryArea> GetPlanetaryAreasByPlayerId(int playerId)
        {
            List<PlanetaryArea> allAreaPlanetaryControlledByPlayer = new List<PlanetaryArea>();

            if (IsBoardLoadingFromSave)
            {
                allAreaPlanetaryControlledByPlayer = ClosedArea.PlanetaryAreas.Where(i => i.PlayerControlledId == playerId && i.IsClosed).ToList();
            }
            else
            {
                allAreaPlanetaryControlledByPlayer = ClosedArea.PlanetaryAreas.Where(i => (i.PlayerControlledWithPreviewId == playerId || i.PlayerControlledId == playerId) && i.IsClosed).ToList();
            }

            return allAreaPlanetaryControlledByPlayer;
        }

        /// <summary>
        /// Moves an emissary between tiles. The old slot is reached through emissary.CurrentTile,
        /// so it is emptied before PutEmissary attaches the emissary to the new tile.
        /// </summary>
        public static void SwitchEmissaryToNewTile(Emissary emissary, Tile newTile, TileSlotType slot)
        {
            //get tile from which will be remove emissary
            emissary.CurrentTile.CurrentSideOnBoard.EmissarySlot.ReturnEmissary();
            //get tile to which will be put emissary
            newTile.PutEmissary(emissary, slot);
        }

        /// <summary>
        /// Teleport action: commits the preview tile for the given player, moves the emissary,
        /// refreshes which players control which areas, then logs a move whose last flag is true,
        /// where PutEmissaryOnBoard passes false.
        /// </summary>
        public static void PutEmissaryOnBoardFromTeleport(Emissary emissary, Tile tile, TileSlotType tileSlotType, Player player)
        {
            PutTileOnBoard(LatestNewTileMove, player.PlayerId);

            SwitchEmissaryToNewTile(emissary, tile, tileSlotType);

            ClosedArea.RefreshAreaControlledPlayers();

            //Use Emissary teleport
            var moveData = new MoveData(player.PlayerId, tile.CurrentSideOnBoard, emissary, tileSlotType, true);
            Moves.Add(moveData);

            if (Debug.isDebugBuild)
                GoTrianLog.Log("[Board][Teleport Emissary][Logic]: Tile key: " + tile.CurrentSideOnBoard.Key + " TileSlotType: " + tileSlotType);

            MessageKit<MoveData>.post(MessageTypes.OnBoardNewMove, moveData);
        }

        /// <summary>
        /// Emissary action: commits the preview tile, puts the emissary on the given slot and logs
        /// the move with the last flag false. Unlike the teleport path, it does not refresh area
        /// control here.
        /// </summary>
        public static void PutEmissaryOnBoard(Emissary emissary, Tile tile, TileSlotType tileSlotType, int playerId = 0)
        {
            PutTileOnBoard(LatestNewTileMove, playerId);
            
            tile.PutEmissary(emissary, tileSlotType);

            var _playerId = playerId == 0 ? GameWorkflow.Instance.CurrentPlayerTurn.PlayerId : playerId;
            var moveData = new MoveData(_playerId, tile.CurrentSideOnBoard, emissary, tileSlotType, false);
                Moves.Add(moveData);
            
            if (Debug.isDebugBuild)
                GoTrianLog.Log("[Board][NewEmissary][Logic]: Tile key: " + tile.CurrentSideOnBoard.Key + " TileSlotType: " + tileSlotType+ " PlayerId: "+playerId);

            MessageKit<MoveData>.post(MessageTypes.OnBoardNewMove, moveData);
        }

        /// <summary>
        /// Empties the emissary's slot on its current tile. For an exmitter return it stops after
        /// logging, so no move is recorded and nothing is posted; otherwise a move for the
        /// emissary's owner is logged and posted.
        /// </summary>
        public static void ReturnEmissaryToPlayer(Emissary emissary, bool isExiterAction = false)
        {
            // The null-conditional skips the return when the current side has no emissary slot
            // object.
            emissary.CurrentTile.CurrentSideOnBoard.EmissarySlot?.ReturnEmissary();

            if (Debug.isDebugBuild)
            {
                if (isExiterAction)
                    GoTrianLog.Log("[Board][ReturnEmissary][Logic][Exmiter]: emisary player: " + emissary.Player.PlayerId + " returned");
                else
                    GoTrianLog.Log("[Board][ReturnEmissary][Logic]: Player: " + emissary.Player.PlayerId + " return emissary.");
            }

            if (isExiterAction)
                return;
            
            var moveData = new MoveData(emissary.Player.PlayerId, emissary, false);
            Moves.Add(moveData);

            MessageKit<MoveData>.post(MessageTypes.OnBoardNewMove, moveData);
        }

        /// <summary>
        /// This overload and the next read the emissary from the slot of the current side and pass
        /// it on.
        /// </summary>
        public static void ReturnEmissaryToPlayer(Tile tile, bool isExiterAction)
        {
            ReturnEmissaryToPlayer(tile.CurrentSideOnBoard.EmissarySlot.Emissary,isExiterAction);
        }
        
        public static void ReturnEmissaryToPlayer(TileSide tileSide,bool isExiterAction)
        {
            ReturnEmissaryToPlayer(tileSide.EmissarySlot.Emissary,isExiterAction);
        }

        /// <summary>
        /// Upgrades an emissary one level: to a research station when the emissary allows it,
        /// otherwise to a space station. The preview tile is committed first except for
        /// trade-outpost upgrades, and the logged move records the upgrade kind and the
        /// trade-outpost flag.
        /// </summary>
        public static void UpgradeEmissaryOnBoard(Emissary emissary, int playerId = 0, bool fromTradeOutpost = false)
        {
            // A replayed trade-outpost upgrade says so itself, as the turn state is not replayed.
            fromTradeOutpost = fromTradeOutpost || GameWorkflow.Instance.TurnState == TurnState.TradeOutpost;
            if (!fromTradeOutpost)
                PutTileOnBoard(LatestNewTileMove, playerId);


            MoveType moveType;

            if (emissary.CanBeUpgradeToResearchStation)
            {
                emissary.UpgradeToResearchStation();
                moveType = MoveType.UpgradeEmissaryToResearchStation;

                if (Debug.isDebugBuild)
                    GoTrianLog.Log("[Board][UpgradeToResearchStation][Logic]: Player :" + GameWorkflow.Instance.CurrentPlayerTurn.PlayerId + " Upgrade emissary to research station");
            }
            else
            {
                emissary.UpgradeToSpaceStation();
                moveType = MoveType.UpgradeResearchStationToSpaceStation;

                if (Debug.isDebugBuild)
                    GoTrianLog.Log("[Board][UpgradeToSpaceStation][Logic]: Player :" + GameWorkflow.Instance.CurrentPlayerTurn.PlayerId + " Upgrade research station to station");
            }
            var _playerId = playerId == 0 ? GameWorkflow.Instance.CurrentPlayerTurn.PlayerId : playerId;
            var moveData = new MoveData(_playerId, emissary, moveType, fromTradeOutpost);
            Moves.Add(moveData);

            MessageKit<MoveData>.post(MessageTypes.OnBoardNewMove, moveData);
        }

        /// <summary>
        /// Gives the area to each winner in turn with one move per player, so a shared area logs
        /// several entries.
        /// </summary>
        public static void PlayerCloseArea(List<int> playersWinIds, IArea closedArea)
        {
            foreach (var playerId in playersWinIds)
            {
                PlayerCloseArea(playerId, closedArea);
            }
        }
        /// <summary>
        /// Credits the player with that id for the closed area and logs a move with the area type.
        /// The id must match a player, because FirstOrDefault returns null otherwise.
        /// </summary>
        public static void PlayerCloseArea(int playerWonAreaId, IArea closedArea)
        {
            GameWorkflow.Instance.Players.FirstOrDefault(x => x.PlayerId == playerWonAreaId).CloseArea(closedArea);

            var moveData = new MoveData(playerWonAreaId, closedArea, closedArea.AreaType);
            Moves.Add(moveData);

            GoTrianLog.Log($"[Board][PlayerCloseArea: {closedArea.AreaType})][Logic]: Player :{closedArea.PlayerClosedAreaId} " +
                           $"get score for closed area: {closedArea.ScoreValue} score. Player controlled: {closedArea.PlayerControlledId}");

            MessageKit<MoveData>.post(MessageTypes.OnBoardNewMove, moveData);
        }
        
        public static void CalculateClosedAreas()
        {
            ClosedArea.CalculateClosedArea(true);
        }

        /// <summary>
        /// Collects random minerals from the nebula area; the logged move stores only how many were
        /// collected, not which ones.
        /// </summary>
        public static List<Mineral> ExtractMinerals(NebulaArea nebulaArea, int playerId = 0)
        {
            List<Mineral> mineralsFromTiles = nebulaArea.CollectRandomMinerals();

            var _playerId = playerId == 0 ? GameWorkflow.Instance.CurrentPlayerTurn.PlayerId : playerId;
            var moveData = new MoveData(_playerId, nebulaArea, mineralsFromTiles.Count);
            Moves.Add(moveData);

            GoTrianLog.Log("[Board][ExtractMinerals][Logic]: Player :" + GameWorkflow.Instance.CurrentPlayerTurn.PlayerId + " collect: " + mineralsFromTiles + " minerals");

            return mineralsFromTiles;
        }

        /// <summary>
        /// Restart handler: clears and nulls the decks, grid map, tile list, stack and area tracker
        /// and sets IsReady to false, so Init has to run again before the board is used. Clearing
        /// CustomShuffledTilesKeys lets the next game shuffle afresh or accept a new host order.
        /// </summary>
        private static void OnGamePreparationToRestart()
        {
            Decks.Clear();
            Decks = null;
            CellPositions.Clear();
            CellPositions = null;
            TilesInDecks.Clear();
            TilesInDecks = null;
            Stack = null;
            ClosedArea = null;
            IsReady = false;

            if (CustomShuffledTilesKeys != null)
            {
                CustomShuffledTilesKeys.Clear();
                CustomShuffledTilesKeys = null;
            }
        }

        private static void OnGameRestart()
        {
        }
        #endregion

        #region Closed Area

        /// <summary>
        /// Lists the rotations under which a new tile can touch a neighbor across the given edge.
        /// Each block pairs the neighbor's flag on that edge with one of the new tile's edge flags.
        /// Either checked flag being false gives an empty list. Any edgeType other than TOP and
        /// RIGHT uses the default branch with the neighbor's left flag. At most three entries, and
        /// the same rotation can appear twice.
        /// </summary>
        private static List<TileTopPosition> GetTopPositionsForNewTile(EdgeType edgeType, bool isCellRotate, bool newTileCheckedValue, bool newTileTopValue, bool newTileRightValue, bool newTileLeftValue, TileTopPosition neighborTileTopPosition, bool naighborCheckedValue, bool naighborTopValue, bool naighborRightValue, bool naighborLeftValue)
        {
            List<TileTopPosition> result = new List<TileTopPosition>();

            if (!newTileCheckedValue || !naighborCheckedValue)
                return result;

            switch (edgeType)
            {
                case EdgeType.TOP:

                    // Pairing matching edge names gives a mapping that ignores cell rotation:
                    // neighbor ORIGIN, RIGHT and LEFT map to ORIGIN, LEFT and RIGHT. Example for
                    // TOP with neighbor top ORIGIN, new top and right true and the cell not
                    // rotated: this block adds ORIGIN, the next adds RIGHT, giving [ORIGIN,
                    // RIGHT].
                    if (naighborTopValue)
                        if (neighborTileTopPosition == TileTopPosition.ORIGIN && newTileTopValue)
                            result.Add(TileTopPosition.ORIGIN);
                        else if (neighborTileTopPosition == TileTopPosition.RIGHT && newTileTopValue)
                            result.Add(TileTopPosition.LEFT);
                        else if (neighborTileTopPosition == TileTopPosition.LEFT && newTileTopValue)
                            result.Add(TileTopPosition.RIGHT);

                    // Pairings of different edges depend on whether the cell is rotated, choosing
                    // between two rotations for each neighbor position.
                    if (naighborTopValue)
                    {
                        if (neighborTileTopPosition == TileTopPosition.ORIGIN && newTileRightValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.ORIGIN : TileTopPosition.RIGHT);
                        }
                        else if (neighborTileTopPosition == TileTopPosition.RIGHT && newTileRightValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.RIGHT : TileTopPosition.LEFT);
                        }
                        else if (neighborTileTopPosition == TileTopPosition.LEFT && newTileRightValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.LEFT : TileTopPosition.ORIGIN);
                        }
                    }

                    if (naighborTopValue)
                        if (neighborTileTopPosition == TileTopPosition.ORIGIN && newTileLeftValue)
                            result.Add(isCellRotate ? TileTopPosition.RIGHT : TileTopPosition.ORIGIN);
                        else if (neighborTileTopPosition == TileTopPosition.RIGHT && newTileLeftValue)
                            result.Add(isCellRotate ? TileTopPosition.LEFT : TileTopPosition.RIGHT);
                        else if (neighborTileTopPosition == TileTopPosition.LEFT && newTileLeftValue)
                            result.Add(isCellRotate ? TileTopPosition.ORIGIN : TileTopPosition.LEFT);

                    break;

                // RIGHT mirrors TOP: here the right-to-right block in the middle is the one that
                // ignores cell rotation.
                case EdgeType.RIGHT:

                    if (naighborRightValue)
                    {
                        if (neighborTileTopPosition == TileTopPosition.ORIGIN && newTileTopValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.RIGHT : TileTopPosition.ORIGIN);
                        }
                        else if (neighborTileTopPosition == TileTopPosition.RIGHT && newTileTopValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.LEFT : TileTopPosition.RIGHT);
                        }
                        else if (neighborTileTopPosition == TileTopPosition.LEFT && newTileTopValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.ORIGIN : TileTopPosition.LEFT);
                        }
                    }

                    if (naighborRightValue)
                    {
                        if (neighborTileTopPosition == TileTopPosition.ORIGIN && newTileRightValue)
                        {
                            result.Add(TileTopPosition.ORIGIN);
                        }
                        else if (neighborTileTopPosition == TileTopPosition.RIGHT && newTileRightValue)
                        {
                            result.Add(TileTopPosition.LEFT);
                        }
                        else if (neighborTileTopPosition == TileTopPosition.LEFT && newTileRightValue)
                        {
                            result.Add(TileTopPosition.RIGHT);
                        }
                    }

                    if (naighborRightValue)
                    {
                        if (neighborTileTopPosition == TileTopPosition.ORIGIN && newTileLeftValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.ORIGIN : TileTopPosition.RIGHT);
                        }
                        else if (neighborTileTopPosition == TileTopPosition.RIGHT && newTileLeftValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.RIGHT : TileTopPosition.LEFT);
                        }
                        else if (neighborTileTopPosition == TileTopPosition.LEFT && newTileLeftValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.LEFT : TileTopPosition.ORIGIN);
                        }
                    }

                    break;


                default:

                    if (naighborLeftValue)
                    {
                        if (neighborTileTopPosition == TileTopPosition.ORIGIN && newTileTopValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.ORIGIN : TileTopPosition.RIGHT);
                        }
                        else if (neighborTileTopPosition == TileTopPosition.RIGHT && newTileTopValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.RIGHT : TileTopPosition.LEFT);
                        }
                        else if (neighborTileTopPosition == TileTopPosition.LEFT && newTileTopValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.LEFT : TileTopPosition.ORIGIN);
                        }
                    }

                    if (naighborLeftValue)
                    {
                        if (neighborTileTopPosition == TileTopPosition.ORIGIN && newTileRightValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.RIGHT : TileTopPosition.ORIGIN);
                        }
                        else if (neighborTileTopPosition == TileTopPosition.RIGHT && newTileRightValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.LEFT : TileTopPosition.RIGHT);
                        }
                        else if (neighborTileTopPosition == TileTopPosition.LEFT && newTileRightValue)
                        {
                            result.Add(isCellRotate ? TileTopPosition.ORIGIN : TileTopPosition.LEFT);
                        }
                    }

                    // In the default branch the left-to-left block is the one that ignores cell
                    // rotation.
                    if (naighborLeftValue)
                    {
                        if (neighborTileTopPosition == TileTopPosition.ORIGIN && newTileLeftValue)
                        {
                            result.Add(TileTopPosition.ORIGIN);
                        }
                        else if (neighborTileTopPosition == TileTopPosition.RIGHT && newTileLeftValue)
                        {
                            result.Add(TileTopPosition.LEFT);
                        }
                        else if (neighborTileTopPosition == TileTopPosition.LEFT && newTileLeftValue)
                        {
                            result.Add(TileTopPosition.RIGHT);
                        }
                    }

                    break;
            }

            return result;
        }
        #endregion

        #region Possible movements

        /// <summary>
        /// With an empty log, the only offer is the fixed start cell. After that, the choice is
        /// handed to PossibleMovesManager, and usedCells only feeds the log line.
        /// </summary>
        public static List<PossibleMove> GetPossibleCellsToPut(TileSide newTile)
        {
            List<PossibleMove> possibleMoves = new List<PossibleMove>();
            List<GridCell> usedCells = GetUsedCells();
            
            //Place the first tile at the 15 x 9 position
            if (Moves.Count == 0)
            {
                var addCell = CellPositions[new Vector2(15, 9)];
                // All three rotations are offered for the opening tile.
                PossibleMove possibleMove = new PossibleMove
                {
                    Cell = addCell,
                    NewTile = newTile,
                    TopPositions = new List<TileTopPosition>()
                    {
                        TileTopPosition.LEFT,TileTopPosition.ORIGIN,TileTopPosition.RIGHT
                    }
                };

                possibleMoves.Add(possibleMove);
                return possibleMoves;
            }
                
            GoTrianLog.Log("[Board][Logic][PossibleCells]: Seeking _cells for " + usedCells.Count + " tiles on board.");
            return PossibleMovesManager.Instance.GetPossibleCellsToPut(newTile);
        }
        #endregion
    }
}
