using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameBoard.Logic;
using GameBoard.Logic.Areas;
using GameBoard.Logic.Decks.Tile;
using Prime31;
using Prime31.MessageKit;
using Prime31.ZestKit;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Board cell view: shows a tile preview, cycles it through the directions allowed on this cell,
/// and hosts the placed tile along with its score pop-ups, highlight and effect animations.
/// </summary>
public class GridCellView : ExtendedMonoBehaviour
{
    private const int ActionChosenMessage = MessageTypes.OnActionChosen;
    private const int ActionCanceledMessage = MessageTypes.OnActionCanceled;
    private const int DebugInfoOnMessage = MessageTypes.OnDebugInformationOn;
    private const int DebugInfoOffMessage = MessageTypes.OnDebugInformationOff;
    private const int ExmitterAnimationMessage = MessageTypes.OnExmitterActionInLogic;

    /// <summary>
    /// Represents a cell's position on the board
    /// </summary>
    public Vector2 SlotPosition;
    /// <summary>
    /// Is able to rotation for special cell types: Emissaries buildings
    /// </summary>
    public bool IsRotated;
    /// <summary>
    /// Cell sprite showing what tile is in place
    /// </summary>
    public SpriteRenderer SpriteRenderer;
    /// <summary>
    /// Required due to cell is always visible and when tile is put it may not be the highest tile among others at this cell
    /// </summary>
    public Vector3[] FixedRotationPosition;
    public ResourcePreviewView PreviewResources;
    public MineralPreviewView MineralPreview;
    /// <summary>
    /// Parent of tile preview used for previewing a tile
    /// </summary>
    public Transform Preview;
    /// <summary>
    /// Preview showing tile before real tile is placed in the cell
    /// </summary>
    public SpriteRenderer PreviewSpriteRenderer;
    /// <summary>
    /// Button to rotate a tile currently in drag mode: preview or real one
    /// </summary>
    public GameObject RotateButton;
    public Text DebugText;
    /// <summary>
    /// Is a Canvas game object under "CachedGameObjects" object. Used for placing UI above all the objects and tiles
    /// on the board in the game
    /// </summary>
    public GameObject Canvas;

    /// <summary>
    /// Sprite which displays over a slot when user rotates tile and when it's need to be shown "here's where a tile is" 
    /// </summary>
    public GameObject TileSlotPreview;
    /// <summary>
    /// Only one tile rotation is allowed for board cells
    /// </summary>
    public Collider2D SlotPreviewCollider2D;
    /// <summary>
    /// Each cell has 3 directions: Up, Left, Right. Sometimes they aren't available to choose from like in case there
    /// is a step unavailable to enter or if there is a Tower and a Tower has its own types of rotation
    /// </summary>
    private int _topPositionPreviewIndex;
    /// <summary>
    /// Direction
    /// </summary>
    private List<TileTopPosition> _topPositions;
    /// <summary>
    /// Cell logic for this cell
    /// </summary>
    private GridCell _gridCellLogic;

    public List<Text> ScoresTextList;
    /// <summary>
    /// Each cell has a collider which is disabled when board is ready. It represents a means to know where is a user's
    /// finger touch on the board
    /// </summary>
    public Collider2D TapCollider;
    /// <summary>
    /// SpriteRenderer for cell highlight. Used for demonstrating where to place a tile for example
    /// </summary>
    public SpriteRenderer HighlightSprite;
    public GameObject exmitterAnimation;

    /// <summary>
    /// Cell model logic inside Board log model
    /// </summary>
    public GridCell GridCellLogic
    {
        // Lazily filled from Board.CellPositions, so SlotPosition must be set (Setup) before first
        // read. A missing key there throws rather than returning null.
        get
        {
            if (_gridCellLogic == null)
            {
                _gridCellLogic = Board.CellPositions[SlotPosition];
            }
            return _gridCellLogic;
        }
        set { _gridCellLogic = value; }
    }

    /// <summary>
    /// An object on the board that a users moves around with his finger when he wants to place a tile on the board
    /// </summary>
    public TileDragItem TileDragItem { get; protected set; }
    /// <summary>
    /// Current tile on this cell. TileDragItem above is a preview of a tile
    /// </summary>
    private TileView TileView { get; set; }

    protected override void Awake()
    {
        base.Awake();

        SpriteRenderer = GetComponent<SpriteRenderer>();
        DebugText.gameObject.SetActive(false);
        TapCollider.enabled = false;
        // Subscribed only until a tile is put. Put removes these two observers, so a filled cell
        // no longer shows or hides the rotate button.
        MessageKit.addObserver(ActionChosenMessage, OnActionChosen);
        MessageKit.addObserver(ActionCanceledMessage, OnActionCanceled);
        // Every cell receives the whole list of cells for each exmitter message and filters by its
        // own SlotPosition.
        MessageKit<IEnumerable<GridCell>>.addObserver(ExmitterAnimationMessage, OnExmitterActionInLogic);
    }
    //==

    public void Setup(int positionX, int positionY)
    {
        SlotPosition = new Vector2(positionX, positionY);
    }

    public void ReturnPreivewTile()
    {
        Singleton<BoardView>.Instance.RemoveLatestTilePreviewFromBoard();
        TileDragItem = null;
        // Re-enables tapping so this cell can take a preview again after the drag item is
        // returned.
        TapCollider.enabled = true;
    }

    /// <summary>
    /// Before first move cell data is not filled from logic since there was no data penetrated yet
    /// </summary>
    public void RefreshGridCellLogic()
    {
        GridCellLogic = Board.CellPositions[SlotPosition];
    }
    /// <summary>
    /// Put a tile from deck to this cell
    /// </summary>
    /// <param name="tile">Tile from deck</param>
    /// <param name="topPosition">A direction</param>
    public void Put(TileView tile, TileTopPosition topPosition)
    {
        // Parenting comes first because the rotation and position below are local to this cell.
        tile.transform.parent = transform;
        Vector3 rotation = Vector3.zero;
        switch (topPosition)
        {
            case TileTopPosition.RIGHT:
                // Rotated cells mirror LEFT and RIGHT. With IsRotated, RIGHT is 120 degrees and
                // LEFT is 240; otherwise the two are swapped.
                rotation.z = IsRotated ? 120 : 240;
                break;
            case TileTopPosition.LEFT:
                rotation.z = IsRotated ? 240 : 120;
                break;
            case TileTopPosition.UP:
                rotation.z = 0;
                break;
            default:
                rotation.z = 0;
                break;
        }
        tile.transform.localRotation = Quaternion.Euler(rotation);
        // The 0.22 y offset matches GetFixedTransformAfterRotation, so a preview and a placed tile
        // sit at the same spot.
        tile.transform.localPosition = new Vector3(0, 0.22f, 0);
        tile.EnableSpritesRenderer();
        // The preview parent takes the placed tile's angle, so a later preview on this cell starts
        // aligned with it.
        Preview.localEulerAngles = tile.transform.localEulerAngles;
        foreach (var text in ScoresTextList)
        {
            text.transform.localRotation = transform.localRotation;
        }

        // Logic is taken from the deck tile matching the view key. If no tile matches, Find
        // returns null and .Cell throws.
        GridCellLogic = Board.TilesInDecks.Find(i => i.HaveKey(tile.key)).Cell;
        // No bounce while restoring a saved board, so replaying many tiles doesn't animate each
        // one.
        if (!Board.IsBoardLoadingFromSave)
        {
            BounceNewTile();
        }
        TileView = tile;
        TileView.BlinkAround();
        SlotPreviewCollider2D.enabled = false;
        HideRotationButton();
        // Debug text reads the cell logic by position, not the GridCellLogic just assigned.
        DebugText.text = Board.CellPositions[SlotPosition].CurrentTileSide.Key;

        // Debug toggles are subscribed only once a tile is on the cell; empty cells ignore them.
        MessageKit.addObserver(DebugInfoOnMessage, OnDebugInformationOn);
        MessageKit.addObserver(DebugInfoOffMessage, OnDebugInformationOff);
        MessageKit.removeObserver(ActionChosenMessage, OnActionChosen);
        MessageKit.removeObserver(ActionCanceledMessage, OnActionCanceled);
    }

    private void OnDebugInformationOn()
    {
        Canvas.SetActive(true);
        DebugText.gameObject.SetActive(true);
    }
    //==

    private void OnDebugInformationOff()
    {
        Canvas.SetActive(false);
        DebugText.gameObject.SetActive(false);
    }
    //==
    
    private void OnActionCanceled()
    {
        ShowRotationButton();
    }
    //==

    private void OnActionChosen()
    {
        HideRotationButton();
    }
    //==
    /// <summary>
    /// Useful for demonstrating where a tile is gonna be placed 
    /// </summary>
    /// <param name="value">Visibility from 0 to 1</param>
    /// <param name="spriteRenderer">Which sprite renderer to change visibility for</param>
    public void SetTransparent(float value, SpriteRenderer spriteRenderer)
    {
        Color color = spriteRenderer.color;
        color.a = value;
        spriteRenderer.color = color;
    }

    /// <summary>
    /// Returns the local transform the preview would have at the current direction index without
    /// advancing it. An empty direction list gives a default (zeroed) result.
    /// </summary>
    public FixedTransformDataAfterRotation GetFixedTransformAfterRotation()
    {
        FixedTransformDataAfterRotation data = new FixedTransformDataAfterRotation();
        // The index is wrapped before the empty check, so with zero directions it becomes 0 and
        // the early return stops any indexing.
        if (_topPositionPreviewIndex >= _topPositions.Count)
        {
            _topPositionPreviewIndex = 0;
        }
        
        if (_topPositions.Count == 0)
        {
            return data;
        }

        Vector3 rotation = Vector3.zero;
        switch (_topPositions[_topPositionPreviewIndex])
        {
            case TileTopPosition.RIGHT:
                rotation.z = IsRotated ? 120 : 240;
                break;
            case TileTopPosition.LEFT:
                rotation.z = IsRotated ? 240 : 120;
                break;
            case TileTopPosition.UP:
                rotation.z = 0;
                break;
            default:
                rotation.z = 0;
                break;
        }
        data.Rotation = rotation;
        data.Position = new Vector3(0, 0.22f, 0);
        return data;
    }

    /// <summary>
    /// Tile before placement into the board has three directions and here it lasts
    /// </summary>
    public void RotatePreviewSprite()
    {
        // Advances to the next allowed direction, wrapping at the end. For example, with 3
        // directions the index goes 0, 1, 2, 0.
        _topPositionPreviewIndex++;
        if (_topPositionPreviewIndex >= _topPositions.Count)
        {
            _topPositionPreviewIndex = 0;
        }
        
        if (_topPositions.Count == 0)
        {
            return;
        }

        Vector3 rotation = Vector3.zero;
        switch (_topPositions[_topPositionPreviewIndex])
        {
            case TileTopPosition.RIGHT:
                rotation.z = IsRotated ? 120 : 240;
                break;
            case TileTopPosition.LEFT:
                rotation.z = IsRotated ? 240 : 120;
                break;
            case TileTopPosition.UP:
                rotation.z = 0;
                break;
            default:
                rotation.z = 0;
                break;
        }
        Preview.transform.localRotation = Quaternion.Euler(rotation);
    }
    /// <summary>
    /// When having an object in hands aka holds a finger to the board and tries drag and drop something the object is 
    /// previewed on the board with preview of cell's direction
    /// </summary>
    public void RotatePreviewDragSprite()
    {
        // Only valid while a tile is being dragged on this cell; without one, the index is left
        // unchanged.
        if (TileDragItem == null)
        {
            return;
        }

        _topPositionPreviewIndex++;
        if (_topPositionPreviewIndex >= _topPositions.Count)
        {
            _topPositionPreviewIndex = 0;
        }
        
        if (_topPositions.Count == 0)
        {
            return;
        }

        Vector3 rotation = Vector3.zero;
        switch (_topPositions[_topPositionPreviewIndex])
        {
            case TileTopPosition.RIGHT:
                rotation.z = IsRotated ? 120 : 240;
                break;
            case TileTopPosition.LEFT:
                rotation.z = IsRotated ? 240 : 120;
                break;
            case TileTopPosition.UP:
                rotation.z = 0;
                break;
            default:
                rotation.z = 0;
                break;
        }
        Preview.transform.localRotation = Quaternion.Euler(rotation);
        TileDragItem.transform.localRotation = Quaternion.Euler(rotation);
        // After the rotation is written to the latest move, closed areas are cleared and
        // recalculated for the previewed side, so scoring reflects the new direction.
        Board.LatestMove.Tile.TopRotation = _topPositions[_topPositionPreviewIndex];
        Board.ClosedArea.ClearLatestAreasCreated();
        Board.ClosedArea.RecalculateBoard(Board.LatestTileInPreview.CurrentSideOnBoard);
    }

    public void ShowTilePreview(Sprite sprite, List<TileTopPosition> topPositions)
    {
        TapCollider.enabled = true;
        _topPositions = topPositions;
        // Starts at -1 because RotatePreviewSprite increments before use, so the first shown
        // direction is index 0.
        _topPositionPreviewIndex = -1;
        // EnableUI must run before RotatePreviewSprite and ShowRotationButton rely on an active
        // Canvas, which ShouldEnableRotationButton checks.
        EnableUI();
        RotatePreviewSprite();
        TileSlotPreview.SetActive(true);
        // The preview sprite is assigned and set to half alpha but left disabled here;
        // TileSlotPreview is the part that is shown.
        PreviewSpriteRenderer.enabled = false;
        PreviewSpriteRenderer.sprite = sprite;
        SetTransparent(0.5f, PreviewSpriteRenderer);
        SlotPreviewCollider2D.enabled = true;
    }

    public void PlaceMainPreviewedTileOnCell()
    {
        // Only an empty cell accepts a placement. It uses the tile already being dragged if there
        // is one, otherwise the top tile from the stack.
        if (TileView == null)
        {
            if (Singleton<BoardDragManager>.Instance.GetCurrTileDragItem == null)
            {
                Singleton<TileStackView>.Instance.CurrentTileSide.GetComponent<TileDragItem>().RotateToDefault();
                // The 0.1 s delay lets RotateToDefault take effect before the tile is shown on the
                // slot.
                Invoke("InvokedPlace", 0.1f);
            }
            else
            {
                Singleton<BoardDragManager>.Instance.GetCurrTileDragItem.RotateToDefault();
                Invoke("InvokedMove", 0.1f);
            }
        }
    }

    public void InvokedMove()
    {
        TapCollider.enabled = false;
        Singleton<BoardDragManager>.Instance.GetCurrTileDragItem.transform
            .GetChild(0)
            .gameObject
            .SetActive(false);
        // The tile's first child is hidden for 0.5 s and then re-enabled by ReturnTileCollider, so
        // the same tap isn't taken by the tile just placed.
        Invoke("ReturnTileCollider", 0.5f);
        Singleton<TileStackView>.Instance.CurrentTileSide
            .GetComponent<TileDragItem>()
            .ShowOnSlot(this, true);
        Singleton<TileStackView>.Instance.CurrentTileSide.GetComponent<TileDragItem>().AlignToGrid();
    }
    public void InvokedPlace()
    {
        TapCollider.enabled = false;
        Singleton<TileStackView>.Instance.CurrentTileSide.transform
            .GetChild(0).gameObject.SetActive(false);
        Invoke("ReturnTileCollider", 0.5f);
        Singleton<TileStackView>.Instance.SetCurrentTileOnBoardDragManager();
        Singleton<TileStackView>.Instance.CurrentTileSide
            .GetComponent<TileDragItem>()
            .ShowOnSlot(this, false);
        Singleton<TileStackView>.Instance.CurrentTileSide.GetComponent<TileDragItem>().AlignToGrid();
    }

    private void ReturnTileCollider()
    {
        Singleton<TileStackView>.Instance.CurrentTileSide
                       .transform
                       .GetChild(0)
                       .gameObject
                       .SetActive(true);
    }

    /// <summary>
    /// This method is called on board's slot when user puts and moves a tile on the board
    /// </summary>
    /// <param name="dragTileItem"></param>
    public void SetDragTileView(TileDragItem dragTileItem)
    {
        TileDragItem = dragTileItem;
        PutTileToGrid();
    }

    public void PutTileToGrid()
    {
        // Assumes a preview was shown first. A null _topPositions, or an index of -1 or past the
        // end, throws here.
        Singleton<BoardView>.Instance.PutTilePreviewToLogicBoard(_topPositions[_topPositionPreviewIndex], SlotPosition);
    }

    public void ResetToDefault()
    {
        PreviewSpriteRenderer.enabled = false;
        PreviewSpriteRenderer.sprite = null;
        TapCollider.enabled = false;
        TileSlotPreview.SetActive(false);
        SlotPreviewCollider2D.enabled = false;
        HideRotationButton();
        DisableUI();
    }

    /// <summary>
    /// Methods for resources actions in helper class
    /// </summary>
    public void PreviewEmissariesSlotsOnTile()
    {
        PreviewResources.PreviewSlotsEmissaryOnTile();
    }

    public void PreviewResourcesToUpgrade()
    {
        PreviewResources.PreviewEmissaryToUpgrade();
    }

    public void PreviewEmissariesToReturn()
    {
        PreviewResources.PreviewSlotsEmissaryToReturnOnTile();
    }

    public void PreviewEmissariesToTeleport()
    {
        PreviewResources.PreviewSlotsEmissaryForTeleport();
    }

    public void RefreshResource()
    {
        PreviewResources.RefreshCurrentRessource();
    }

    public void HideAllResources()
    {
        PreviewResources.HideAllPreviews();
    }

    private void EnableUI()
    {
        Canvas.SetActive(true);
        ShowRotationButton();
        Vector3 rotation = Vector3.zero;
        if (IsRotated)
        {
            // On rotated cells the button and debug text are turned 180 degrees, keeping them
            // upright while the cell itself is flipped.
            rotation.z = 180;
        }
        RotateButton.transform.localRotation = Quaternion.Euler(rotation);
        if (Singleton<GameConfiguration>.Instance.IsDebug)
        {
            DebugText.transform.localRotation = Quaternion.Euler(rotation);
        }
    }
    //==

    private void DisableUI()
    {
        Canvas.SetActive(false);
    }
    //==

    /// <summary>
    /// Animations
    /// </summary>
    private void BounceNewTile()
    {
        // Scales to 0.75 and back once (one ping-pong loop), a 0.5 s squash each way.
        transform.ZKlocalScaleTo(new Vector3(0.75f, 0.75f, 1f), 0.5f)
            .setLoops(LoopType.PingPong, 1, 0)
            .start();
    }

    public void ShowScore(Color color, int scoreCount)
    {
        Canvas.SetActive(true);

        // Uses the first inactive score text. If all are active, First throws, so concurrent
        // pop-ups are limited to the size of ScoresTextList.
        Text scoreText = ScoresTextList.First(i => !i.gameObject.activeSelf);
        scoreText.text = "+" + scoreCount;
        scoreText.color = color;
        scoreText.gameObject.SetActive(true);
        scoreText.transform.ZKlocalScaleTo(new Vector3(2, 2, 1), 0.75f).start();
        scoreText.transform.ZKpositionTo(new Vector3(transform.position.x, transform.position.y + 0.175f, transform.position.z), 0.75f).start();

        // After 2 s all score texts are hidden and the Canvas is closed, including any pop-up
        // started later within that window.
        Invoke("DisableScore", 2.0f);
    }
    //==

    public void Highlight(Color c)
    {
        HighlightSprite.color = new Color(c.r, c.g, c.b, 0.25f);
        HighlightSprite.enabled = true;
        StartCoroutine(HighlightAnim());
    }
    //==

    private IEnumerator HighlightAnim()
    {
        yield return new WaitForSeconds(2f);

        // After 2 s hold, the starting alpha of 0.25 fades by 0.02 every 0.1 s, about 1.3 s to
        // reach zero.
        while (HighlightSprite.color.a > 0)
        {
            HighlightSprite.color = new Color(HighlightSprite.color.r,
                HighlightSprite.color.g,
                HighlightSprite.color.b,
                HighlightSprite.color.a - 0.02f);

            yield return new WaitForSeconds(0.1f);
        }

        HighlightSprite.enabled = false;
    }
    //==

    public void HideRotationButton()
    {
        // Unity's bool conversion is its null check, so a destroyed button is skipped too.
        if (RotateButton)
        {
            RotateButton.SetActive(false);
        }
    }
    //==

    public void ShowRotationButton()
    {
        if (ShouldEnableRotationButton())
        {
            RotateButton.SetActive(true);
        }
    }
    //==

    private bool ShouldEnableRotationButton()
    {
        // The button is shown only while the Canvas is active and there is more than one direction
        // to cycle through.
        if (_topPositions != null && Canvas.activeSelf)
            return _topPositions.Count > 1;
        else
            return false;
    }
    //==

    private void DisableScore()
    {
        Canvas.SetActive(false);
        foreach (var scoreText in ScoresTextList)
        {
            scoreText.gameObject.SetActive(false);
        }
    }
    //==
    
    public void ShowCrystalColor(Mineral m)
    {
        if(TileDragItem != null)
        {
            // Child index 2 of the drag item is expected to hold the TileEditor. Crystal elements
            // of every area are recoloured.
            Dictionary<TileElementAreaType, TileElement> crystalElements = TileDragItem.transform.GetChild(2).GetComponent<TileEditor>().TileElementsByType[TileElementType.CRYSTAL];
            foreach (TileElement element in crystalElements.Values)
            {
                foreach (SpriteRenderer spriteRenderer in element.GetComponentsInChildren<SpriteRenderer>())
                {
                    spriteRenderer.color = MineralColorToColor(m.Color);
                }
            }
        }      
    }

    private Color MineralColorToColor(MineralColor c)
    {
        switch (c)
        {
            case MineralColor.Blue:
                return Color.blue;
            case MineralColor.Green:
                return Color.green;
            case MineralColor.Red:
                return Color.red;
            case MineralColor.White:
                return Color.white;
            case MineralColor.Yiellow:
                return Color.yellow;
            default:
                // Unlisted colours fall back to white.
                return Color.white;
        }
    }

    private void OnExmitterActionInLogic(IEnumerable<GridCell> cells)
    {
        foreach (var cell in cells)
        {
            if (cell.SlotPosition == SlotPosition)
            {
                var animationObject = Object.Instantiate(exmitterAnimation);
                animationObject.transform.parent = transform;
                animationObject.transform.localPosition = new Vector3(0, 0.2f, -0.1f);
                // The effect instance removes itself after 2.5 s.
                Destroy(animationObject, 2.5f);
            }
        }
    }
}
