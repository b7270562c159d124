/*
 * Shows the logical Board as a scene grid of GridCellView objects and keeps it in step with board
 * messages posted through MessageKit. Init must run before any handler or preview method, because
 * it creates the move cache and the two cell collections that almost every method reads. A
 * NewTileOnBoard move adds views for the empty neighbours of the placed cell, puts the tile sprite
 * on its cell and hides tile previews. The preview, emissary and mineral methods find each logic
 * tile's view through CellsLocation, keyed by SlotPosition, and pass player choices on to static
 * Board calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ad;
using Assets.Scripts;
using Assets.Scripts.Workflow.Actions;
using Campaign.Logic;
using GameBoard.Logic;
using GameBoard.Logic.Areas;
using GameBoard.Logic.Decks.Tile;
using Prime31.MessageKit;
using Prime31.ZestKit;
using Tools;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Scene component reached through Singleton&lt;BoardView&gt;.Instance, as LatestTileInPreview
/// does; it owns every GridCellView it creates.
/// </summary>
public class BoardView : Singleton<BoardView>
{
    #region For Editor

    /// <summary>
    /// Looked up by key when a placed tile is drawn; the editor build refills it from the scene.
    /// </summary>
    public List<TileView> Tiles;

    /// <summary>
    /// Entry 0 places and rotates cells whose logic IsRotated is false, entry 1 those where it is
    /// true, so a rotated cell needs a second entry.
    /// </summary>
    public List<GridTemplate> GridCellTemplate;

    #endregion

    #region Private Values

    /// <summary>
    /// Set by PreviewSelectedTileOnGrid and read by PutTilePreviewToLogicBoard, so a preview has to
    /// happen before a put.
    /// </summary>
    private TileView _currentSelectedPreviewTile;

    /// <summary>
    /// Null until the first preview or OnClear; holds the cells that HidePreviewSelectedTileOnGrid
    /// resets.
    /// </summary>
    private List<GridCellView> _currentSelectedGridPreview;

    /// <summary>
    /// Possible moves cached per tile side; RefreshResources empties it so moves are computed again
    /// against the changed board.
    /// </summary>
    private Dictionary<TileSide, List<PossibleMove>> _moves;

    #endregion

    #region Inspector Values

    public Transform CellParent;

    public Transform CellPrefab;

    public SpriteRenderer DefaultGridSprite;

    public bool AnimatedTilesEnabled;

    public ResourceBackgroundShapeView CloseAreaPlayerSymbol;

    /// <summary>
    /// Vertical step between cells: GetFixPosition adds columnIndex times this to the template's y.
    /// </summary>
    public  float RowOffset = 1.35f; 
    public  int MaxRow = 15; 
    public  int MaxColumn = 15; 
    /// <summary>
    /// Cloned twice per teleport, once at the source cell and once at the destination.
    /// </summary>
    public Transform TeleportAnim;

    #endregion

    #region Properties

    /// <summary>
    /// Null until Init; a missing key makes the indexer throw KeyNotFoundException, which every
    /// lookup in this class relies on not happening.
    /// </summary>
    public Dictionary<Vector2, GridCellView> CellsLocation { get; protected set; }

    /// <summary>
    /// Holds the same views as CellsLocation, as a list for FindAll scans.
    /// </summary>
    public List<GridCellView> Cells { get; protected set; }

    /// <summary>
    /// World position of the view whose SlotPosition matches the cell of the board's latest preview
    /// tile.
    /// </summary>
    public static Vector3 LatestTileInPreview
    {
        get
        {
            var latestTile = Board.LatestTileInPreview;
            return Singleton<BoardView>.Instance.Cells.FirstOrDefault(i => i.SlotPosition == latestTile.Cell.SlotPosition).transform.position;
        }
    }

    /// <summary>
    /// Set by PreviewEmissaryTeleportDestination, then read and reset to null by
    /// PutEmissaryOnLogicBoardFromTeleport, so those two calls must come in that order.
    /// </summary>
    public Emissary TeleportedEmissary { get; protected set; }

    /// <summary>
    /// Turns tile animation off, tells listeners the screen changed, and shows banner ads only when
    /// the game is neither a challenge nor a campaign game.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        AnimatedTilesEnabled = false;

        MessageKit.post(MessageTypes.OnScreenChanged);

        if (!GameWorkflow.Configuration.IsChallangeGame  && !CampaignManager.IsCampaignGame)
        {
            AdManager.ShowBanners();
        }
    }

    #endregion

    #region Unity Events

    /// <summary>
    /// Fresh empty collections; calling it again drops every reference to the views built so far
    /// without destroying them.
    /// </summary>
    public void Init()
    {
        _moves = new Dictionary<TileSide, List<PossibleMove>>();
        CellsLocation = new Dictionary<Vector2, GridCellView>();
        Cells = new List<GridCellView>();
    }

    /// <summary>
    /// Each subscription here is removed by the matching line in OnDisable, so a handler added to
    /// one list has to be added to the other.
    /// </summary>
    protected override void OnEnable()
    {
        MessageKit.addObserver(MessageTypes.OnGameOver, instance_OnGameOver);
        MessageKit.addObserver(MessageTypes.OnTurnEnd, InstanceOnOnTurnEnd);
        MessageKit.addObserver(MessageTypes.OnBoardInit, Board_OnBoardInit);
        MessageKit<MoveData>.addObserver(MessageTypes.OnBoardNewMove, BoardViewOnOnBoardNewMove);
        MessageKit.addObserver(MessageTypes.OnClearLevel2, RefreshResources);
        MessageKit.addObserver(MessageTypes.OnClearLevel, OnClear);
    }

    protected override void OnDisable()
    {
        MessageKit.removeObserver(MessageTypes.OnGameOver, instance_OnGameOver);
        MessageKit.removeObserver(MessageTypes.OnTurnEnd, InstanceOnOnTurnEnd);
        MessageKit.removeObserver(MessageTypes.OnBoardInit, Board_OnBoardInit);
        MessageKit<MoveData>.removeObserver(MessageTypes.OnBoardNewMove, BoardViewOnOnBoardNewMove);
        MessageKit.removeObserver(MessageTypes.OnClearLevel2, RefreshResources);
        MessageKit.removeObserver(MessageTypes.OnClearLevel, OnClear);
    }

    /// <summary>
    /// Swaps in an empty list without resetting the cells in the old one, so a later hide no longer
    /// reaches them.
    /// </summary>
    private void OnClear()
    {
        _currentSelectedGridPreview = new List<GridCellView>();
    }

    /// <summary>
    /// Turn end refreshes every tile and, through RefreshResources, drops the cached moves.
    /// </summary>
    private void InstanceOnOnTurnEnd()
    {
        RefreshResources();
    }

    [Obsolete]
    private void instance_OnGameOver()
    {
    }

    #endregion

    #region For Editor

    /// <summary>
    /// Order matters: the old cell views are destroyed and CellsLocation is cleared first, so
    /// BuildGrid can add the seed key again without a duplicate-key error. Init must have run, or
    /// CellsLocation is null.
    /// </summary>
    [ContextMenu("Build Grid")]
    public void BuildGridFromEditor()
    {
        DestroyGrid();
        BuildGrid();
        GetTilesFromSceneToList();
    }

    public void CenterGridOnScene()
    {
    }

    private void DestroyGrid()
    {
        // Destroy in Unity takes effect at the end of the frame, so the found objects still exist
        // until then.
        GridCellView[] foundCells = FindObjectsOfType<GridCellView>();
        foreach (GridCellView cell in foundCells)
        {
            Destroy(cell.gameObject);
        }

        CellsLocation.Clear();
    }

    /// <summary>
    /// Creates views only for neighbours of the given slot that have none yet; the slot's own view
    /// is not made here. The slot must be a key of Board.CellPositions.
    /// </summary>
    private void InstantiateCells(Vector2 gridCellSlotPosition)
    {
        GridCell gridCellLogic = Board.CellPositions[gridCellSlotPosition];

        List<GridCell> neighborsCells = Board.GetNeighborsCells(gridCellLogic);

        foreach (GridCell gridCell in neighborsCells)
        {
            if (CellsLocation.ContainsKey(gridCell.SlotPosition))
            { continue; }

            Transform instanceGO = Instantiate(CellPrefab, Vector3.zero, Quaternion.identity);
            instanceGO.parent = CellParent;
            // Slot x is passed as the row and slot y as the column. For slot (15,9) on an
            // unrotated cell with the default RowOffset, x = template0.x * 15 and y = template0.y
            // + 9 * 1.35 = template0.y + 12.15.
            instanceGO.localPosition = GetFixPosition(Mathf.RoundToInt(gridCell.SlotPosition.x), Mathf.RoundToInt(gridCell.SlotPosition.y), !gridCell.IsRotated);
            instanceGO.localRotation = Quaternion.Euler(GetFixRotate(!gridCell.IsRotated));
            
            GridCellView grid = instanceGO.GetComponent<GridCellView>();
            grid.Setup(Mathf.RoundToInt(gridCell.SlotPosition.x), Mathf.RoundToInt(gridCell.SlotPosition.y));
            grid.name = "Cell [" + gridCell.SlotPosition.x + "," + gridCell.SlotPosition.y + "]";
            grid.IsRotated = gridCell.IsRotated;
            // The ContainsKey check above keeps this Add from throwing on a cell that two placed
            // tiles both neighbour.
            CellsLocation.Add(new Vector2(grid.SlotPosition.x, grid.SlotPosition.y), grid);
            Cells.Add(grid);
        }
    }


    /// <summary>
    /// Seeds the grid with an unrotated cell at slot (15,9), positioned with template 0, then adds
    /// views for that cell's neighbours.
    /// </summary>
    private void BuildGrid()
    {
        Transform instanceGO = Instantiate(CellPrefab, Vector3.zero, Quaternion.identity);
        if (instanceGO == null)
        { return; }
        instanceGO.parent = CellParent;

        instanceGO.localPosition = GetFixPosition(15, 9, true);
        instanceGO.localRotation = Quaternion.Euler(GetFixRotate(true));
        GridCellView grid = instanceGO.GetComponent<GridCellView>();
        grid.Setup(15, 9);
        grid.name = "Cell [" + 15 + "," + 9 + "]";
        grid.IsRotated = false;
        CellsLocation.Add(new Vector2(15f, 9f), grid);
        Cells.Add(grid);

        InstantiateCells(grid.SlotPosition);

    }

    /// <summary>
    /// Replaces Tiles with every TileView that FindObjectsOfType finds, which by default is only
    /// active objects.
    /// </summary>
    private void GetTilesFromSceneToList()
    {
        Tiles = new List<TileView>();

        TileView[] foundTiles = FindObjectsOfType<TileView>();

        foreach (TileView tile in foundTiles)
        {
            Tiles.Add(tile);
        }
    }

    /// <summary>
    /// Scales the template's x by the row index, shifts its y by columnIndex * RowOffset and keeps
    /// its z unchanged.
    /// </summary>
    private Vector3 GetFixPosition(int rowIndex, int columnIndex, bool firstCell)
    {
        Vector3 pos;
        if (firstCell)
        {
            pos = new Vector3(GridCellTemplate[0].Position.x * rowIndex, GridCellTemplate[0].Position.y + columnIndex * RowOffset, GridCellTemplate[0].Position.z);
        }
        else
        { pos = new Vector3(GridCellTemplate[1].Position.x * rowIndex, GridCellTemplate[1].Position.y + columnIndex * RowOffset, GridCellTemplate[1].Position.z); }

        return pos;
    }

    /// <summary>
    /// Template rotation as Euler angles, chosen by the same entry rule as GetFixPosition.
    /// </summary>
    private Vector3 GetFixRotate(bool firstCell)
    {
        Vector3 pos;
        if (firstCell)
        { pos = new Vector3(GridCellTemplate[0].Rotation.x, GridCellTemplate[0].Rotation.y, GridCellTemplate[0].Rotation.z); }
        else
        { pos = new Vector3(GridCellTemplate[1].Rotation.x, GridCellTemplate[1].Rotation.y, GridCellTemplate[1].Rotation.z); }

        return pos;
    }

    #endregion

    #region Tiles

    private void ShowTileOnCell(Vector2 cellPosition, string key, TileTopPosition topPosition)
    {
        // If no TileView has this key, Find returns null and null is passed on to Put.
        TileView tileView = Tiles.Find(i => i.key == key);

        ShowTileOnCell(cellPosition, tileView, topPosition);
    }

    private void ShowTileOnCell(Vector2 cellposition, TileView tileView, TileTopPosition topPosition)
    {
        CellsLocation[cellposition].Put(tileView, topPosition);
    }

    /// <summary>
    /// The latest preview tile comes off the logic board, and the areas it created are cleared as
    /// well.
    /// </summary>
    public void RemoveLatestTilePreviewFromBoard()
    {
        Board.RemoveLatestTileInPreviewFromBoard();
        Board.ClosedArea.ClearLatestAreasCreated();
    }

    public void PutTilePreviewToLogicBoard(TileTopPosition topPosition, Vector2 cellPosition)
    {
        Board.PutTileInPreviewOnBoard(cellPosition, _currentSelectedPreviewTile.key, topPosition);
    }

    #endregion

    #region Tiles Preview

    /// <summary>
    /// The first request for a side asks the Board and caches the answer, so later requests for
    /// that side reuse it until RefreshResources clears the cache. If the board returns no moves,
    /// the list stays empty and nothing is shown.
    /// </summary>
    public void PreviewSelectedTileOnGrid(TileView tileView, TileSide tileSide)
    {
        _currentSelectedPreviewTile = tileView;

        List<PossibleMove> moves;

        if (_moves.ContainsKey(tileSide))
        {
            moves = _moves[tileSide];
        }
        else
        {
            moves = Board.GetPossibleCellsToPut(tileSide);

            _moves.Add(tileSide, moves);
        }

        // A new list replaces the old one, so cells from an earlier preview that were not hidden
        // stay previewed.
        _currentSelectedGridPreview = new List<GridCellView>();

        if (moves.Count <= 0)
        {
            return;
        }

        foreach (PossibleMove gridCell in moves)
        {
            GridCellView cell = CellsLocation[gridCell.Cell.SlotPosition];

            // Each possible move shows the tile's sprite with the top positions allowed on that
            // cell.
            cell.ShowTilePreview(tileView.SpriteRenderer.sprite, gridCell.TopPositions);

            _currentSelectedGridPreview.Add(cell);
        }
    }

    /// <summary>
    /// Resets the cells without emptying the list, so a second call resets the same cells again.
    /// </summary>
    public void HidePreviewSelectedTileOnGrid()
    {
        if (_currentSelectedGridPreview == null)
        {
            return;
        }

        foreach (GridCellView cell in _currentSelectedGridPreview)
        {
            cell.ResetToDefault();
        }
    }

    #endregion

    public void ReturnEmissariesInExmiterRange(GridCellView cellView)
    {
        cellView.RefreshResource();
    }

    public void RefreshResources()
    {
        // Only cells with a placed tile side are refreshed; empty neighbour cells are skipped.
        List<GridCellView> tiles = Cells.FindAll(i => i.GridCellLogic != null && i.GridCellLogic.CurrentTileSide != null);

        _moves.Clear();

        for (int index = 0; index < tiles.Count; index++)
        {
            tiles[index].RefreshResource();
        }
    }

    #region Emissary

    /// <summary>
    /// Maps each emissary the board offers for teleport to the view of the tile it stands on and
    /// marks it there.
    /// </summary>
    public void PreviewEmissaryForTeleport()
    {
        List<Emissary> emissaryWithTheSamePlanetarySystem = Board.GetEmissariesForTeleportByLatestTile();

        var emissaryTilesToTeleport = emissaryWithTheSamePlanetarySystem.Select(i => i.CurrentTile.Cell.SlotPosition).ToList();

        var cellsToTeleport = emissaryTilesToTeleport.Select(position => CellsLocation[position]).ToList();

        foreach (GridCellView grid in cellsToTeleport)
        {
            grid.PreviewEmissariesToTeleport();
        }
    }

    public void PreviewEmissarySlotsOnLatestTile()
    {
        GridCellView cellView = CellsLocation[Board.LatestTileInPreview.Cell.SlotPosition];

        cellView.PreviewEmissariesSlotsOnTile();
    }

    /// <summary>
    /// C# does not allow yield return inside a try that has a catch, so the one-second wait comes
    /// before the try. Errors while previewing are logged rather than thrown out of the coroutine.
    /// </summary>
    IEnumerator PreviewEmissarToReturnOnTilesAfterWaiting(IArea area)
    {
        yield return new WaitForSeconds(1.0f);

        try
        {
            foreach (Vector2 slot in area.TilesWithEmissaryOnLevel1.Select(x => x.Cell.SlotPosition).ToList())
            {
                CellsLocation[slot].PreviewEmissariesToReturn();
            }
        }
        catch (Exception e)
        {
            GoTrianLog.LogError(e.Message);
        }
    }

    /// <summary>
    /// Returns at once; the preview appears about one second later.
    /// </summary>
    public void PreviewEmissarToReturnOnTiles(IArea area)
    {
        StartCoroutine(PreviewEmissarToReturnOnTilesAfterWaiting(area));
    }

    public void PreviewEmissaryUpgradeOnTiles(UpgradeLevel levelToUpgrade)
    {
        // Only tiles the board allows the current player to upgrade at the given level are marked.
        List<Tile> tilesWithDockedEmissaries = Board.GetPossibleTilesToUpgradeEmissary(levelToUpgrade, Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId).ToList();

        var tilesPosition = tilesWithDockedEmissaries.Select(i => i.Cell.SlotPosition).ToList();

        var tilesToPreview = tilesPosition.Select(position => CellsLocation[position]).ToList();

        foreach (GridCellView grid in tilesToPreview)
        {
            grid.PreviewResourcesToUpgrade();
        }
    }

    public void UpgradeEmissaryOnLogicBoard(Emissary emissary)
    {
        Board.UpgradeEmissaryOnBoard(emissary);
    }

    public void ReturnEmissaryOnLogicBoard(Emissary emissary)
    {
        Board.ReturnEmissaryToPlayer(emissary);
    }

    public void PutEmissaryOnLogicBoard(Tile tile, TileSlotType tileSlotType)
    {
        // Takes the current player's first emissary that is not on the board; if all are placed,
        // null goes to the Board.
        Emissary newEmissary = Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.Emissares.Find(i => !i.IsOnBoard);

        Board.PutEmissaryOnBoard(newEmissary, tile, tileSlotType);
    }

    public void PutEmissaryOnLogicBoardFromTeleport(Tile tile, TileSlotType tileSlotType)
    {
        Transform t = Instantiate(TeleportAnim.gameObject).transform;
        // Vector3.back moves the effect 0.1 units along negative z from the cell, and each effect
        // object is destroyed after two seconds.
        t.position = CellsLocation[TeleportedEmissary.CurrentTile.CurrentSideOnBoard.Tile.Cell.SlotPosition].transform.position + Vector3.back * 0.1f;
        Destroy(t.gameObject, 2f);
        t = Instantiate(TeleportAnim.gameObject).transform;
        t.position = CellsLocation[tile.Cell.SlotPosition].transform.position + Vector3.back * 0.1f;
        Destroy(t.gameObject, 2f);
        // The emissary's own player is passed along, not the current turn's player.
        Board.PutEmissaryOnBoardFromTeleport(TeleportedEmissary, tile, tileSlotType, TeleportedEmissary.Player); 
        TeleportedEmissary = null;
    }

    public void PreviewEmissaryTeleportDestination(Emissary emissary)
    {
        // Refreshing first clears markings left by earlier previews before the teleport slots are
        // enabled.
        RefreshResources();

        TeleportedEmissary = emissary;

        List<GridCell> cellsForTeleport = Board.GetAvailableCellsForTeleport(emissary);

        for (int index = 0; index < cellsForTeleport.Count; index++)
        {
            GridCell cell = cellsForTeleport[index];
            GridCellView cellView = CellsLocation[cell.SlotPosition];

            cellView.PreviewResources.EnableSlotForEmissaryTeleport(emissary.Player);
        }
    }

    #endregion

    #region Board

    private void ShowEmissaryOnTile(Vector2 cellPosition)
    {
        CellsLocation[cellPosition].RefreshResource();
    }

    public void ShowUpgradeEmissaryOnTile()
    {
        // Only cells whose placed tile side holds an emissary in its slot are refreshed.
        List<GridCellView> gridCellsWithEmissaries = Cells.FindAll(i => i.GridCellLogic != null
                                                                        && i.GridCellLogic.CurrentTileSide != null
                                                                        && i.GridCellLogic.CurrentTileSide.EmissarySlot.Emissary != null);
        foreach (GridCellView grid in gridCellsWithEmissaries)
        {
            grid.RefreshResource();
        }
    }

    /// <summary>
    /// Hides all mineral markers on the nebula's tiles, then shows one marker per missing mineral
    /// on a randomly chosen tile. Random.Range with ints excludes the upper bound, and the same
    /// tile can be picked more than once. For example, three minerals on two tiles gives three Show
    /// calls spread at random. After that, each big mineral colours the first remaining crystal
    /// tile.
    /// </summary>
    private void ShowMineralsOnClosedNebula(List<Tile> tilesWithNebula, NebulaArea closedNebula)
    {
        var missingMinerals = closedNebula.MineralsCount;

        foreach (var tile in tilesWithNebula)
        {
            CellsLocation[tile.Cell.SlotPosition].MineralPreview.HideAll();
        }

        for (; missingMinerals > 0; missingMinerals--)
        {
            int randomIndex = Random.Range(0, tilesWithNebula.Count);

            CellsLocation[tilesWithNebula[randomIndex].Cell.SlotPosition].MineralPreview.Show();
        }

        foreach (Mineral mineral in closedNebula.Minerals)
        {
            if (mineral.IsBig)
            {
                foreach (Tile tile in tilesWithNebula)
                {
                    if (tile.CurrentSideOnBoard.Crystal)
                    {
                        CellsLocation[tile.Cell.SlotPosition].ShowCrystalColor(mineral);
                        // The loop is left at once after the removal, so removing from the list
                        // being iterated does not reach the next MoveNext. The list is a copy of
                        // the nebula's tiles, made by BoardViewOnOnBoardNewMove.
                        tilesWithNebula.Remove(tile);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Corrects each closed nebula by at most one marker per call. For example, with 5 real
    /// minerals and 3 shown, AddOne runs on the first preview showing fewer than 4, giving 4; the
    /// remaining gap waits for a later call.
    /// </summary>
    public void RefreshMineralsOnClosedNebulas()
    {
        var closedNebulas = Board.ClosedArea.NebulaAreas.Where(i => i.IsClosed);

        foreach (NebulaArea nebula in closedNebulas)
        {
            int realMineralNumber = nebula.Minerals.Count;

            int showMineralNumber = nebula.Tiles.Sum(t => CellsLocation[t.Cell.SlotPosition].MineralPreview.HowManyIsShowed());

            if (realMineralNumber != showMineralNumber)
            {
                if (realMineralNumber > showMineralNumber)
                {
                    MineralPreviewView preview = nebula.Tiles.Select(i => CellsLocation[i.Cell.SlotPosition].MineralPreview).FirstOrDefault(x => x.HowManyIsShowed() < 4);
                    preview.AddOne();
                }
                else
                {
                    MineralPreviewView preview = nebula.Tiles.Select(i => CellsLocation[i.Cell.SlotPosition].MineralPreview).FirstOrDefault(x => x.HowManyIsShowed() > 0);
                    preview.RemoveOne();
                }
            }
        }
    }

    public void ShowScoreOnGridCells(IArea area)
    {
        // Views are kept so the same list feeds both the per-cell display and the score animation.
        List<GridCellView> gridCellViews = area.Tiles.Select(i => CellsLocation[i.Cell.SlotPosition]).ToList();

        var averageColorGrid = Vector3.zero;

        foreach (GridCellView gridCell in gridCellViews)
        {
            var score = 0;

            // Cell positions are summed here and divided by the count in AnimateAreaScore to get
            // the centre of the area.
            averageColorGrid += gridCell.transform.position;

            // Points per tile, by area type.
            switch (area.AreaType)
            {
                case AreaType.Nebula:
                    score = GameMechanics.NebulaBaseValuePerTile;
                    break;
                case AreaType.OuterSpace:
                    score = GameMechanics.DarkSpaceBaseValuePerTile;
                    break;
                default:
                    score = GameMechanics.PlanetarySystemBaseValuePerTile;
                    break;
            }

            // Colour precedence: the controlling player first, else every fight winner in turn,
            // else the player who closed the area. Only the controlling case highlights the cell.
            if (area.PlayerControlledId != 0)
            {
                Color whoWins = Singleton<GameWorkflow>.Instance.Players.Find(i => i.PlayerId == area.PlayerControlledId).Color;
                gridCell.ShowScore(whoWins, score);
                gridCell.Highlight(whoWins);
            }
            else if (area.FightData.PlayerWinnersId.Count > 0)
            {
                foreach (int winner in area.FightData.PlayerWinnersId)
                {
                    Color whoWins = Singleton<GameWorkflow>.Instance.Players.Find(i => i.PlayerId == winner).Color;
                    gridCell.ShowScore(whoWins, score);
                }
            }
            else
            {
                Color whoWins = Singleton<GameWorkflow>.Instance.Players.Find(i => i.PlayerId == area.PlayerClosedAreaId).Color;
                gridCell.ShowScore(whoWins, score);
            }
        }

        // The floating area symbol appears only when a player controls the area.
        if (area.PlayerControlledId != 0)
        {
            StartCoroutine(AnimateAreaScore(area, averageColorGrid, gridCellViews));
        }
    }

    private IEnumerator AnimateAreaScore(IArea area, Vector3 average, List<GridCellView> gridCellView)
    {
        // For example, three cells at x 0, 1 and 2 give a centre at x 1.
        average /= gridCellView.Count;

        ResourceBackgroundShapeView areaScore = Instantiate(CloseAreaPlayerSymbol);
        areaScore.ShowActiveBacgroundForPlayer(GameWorkflow.GetPlayerById(area.PlayerControlledId));
        areaScore.transform.position = average;

        // Animate Score
        ITween<Vector3> tween = areaScore.transform.ZKlocalScaleTo(Vector3.zero, 0.5f).setDelay(2f);

        tween.start();

        yield return tween.waitForCompletion();

        Destroy(areaScore.gameObject, 3);
    }

    private IEnumerator BlinkClosedPlanetaryConnection(List<Tile> tiles)
    {
        yield return new WaitForSeconds(1.0f);

        foreach (Tile tile in tiles)
        {
            CellsLocation[tile.Cell.SlotPosition].transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
        }

        yield return new WaitForSeconds(2.0f);

        foreach (Tile tile in tiles)
        {
            CellsLocation[tile.Cell.SlotPosition].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        yield return null;
    }

    #endregion

    #region Observers

    /// <summary>
    /// Maps each board move type to its view update; other move types are ignored.
    /// </summary>
    private void BoardViewOnOnBoardNewMove(MoveData newMove)
    {
        switch (newMove.MoveType)
        {
            case MoveType.CollectMinerals:
            case MoveType.AreaCloseScore:
                // The as cast yields null for areas that are not nebulas, so their closes draw no
                // minerals.
                var nebula = newMove.ClosedArea as NebulaArea;
                if (nebula != null)
                    ShowMineralsOnClosedNebula(nebula.Tiles.ToList(), nebula);
                break;
            case MoveType.NewTileOnBoard:
                // Neighbour views are created before the tile is drawn, and the tile previews are
                // hidden last.
                InstantiateCells(newMove.CellPosition);
                ShowTileOnCell(newMove.CellPosition, newMove.TileSide.Key, newMove.Tile.TopRotation);
                HidePreviewSelectedTileOnGrid();
                break;
            case MoveType.NewEmissaryOnBoard:
                ShowEmissaryOnTile(newMove.CellPosition);
                break;
            case MoveType.UpgradeEmissaryToResearchStation:
            case MoveType.UpgradeResearchStationToSpaceStation:
                // Upgrades change emissary symbols and can change minerals in closed nebulas, so
                // both are refreshed.
                ShowUpgradeEmissaryOnTile();
                RefreshMineralsOnClosedNebulas();
                break;
        }
    }

    /// <summary>
    /// Only logs the board's local position when the board is initialised.
    /// </summary>
    private void Board_OnBoardInit()
    {
        Debug.Log("BoardView Transform LocalPosition:" + this.Transform.localPosition);
    }

    #endregion
}

