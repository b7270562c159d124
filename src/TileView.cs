using GameBoard.Logic;
using Prime31;
using Prime31.MessageKit;
using UnityEngine;

/// <summary>
/// View of one tile. It remembers its original parent and position so it can return there when the
/// clear message arrives.
/// </summary>
public class TileView : ExtendedMonoBehaviour
{
    private const int BoardNewMoveMessage = MessageTypes.OnBoardNewMove;
    private const int ClearMessage = MessageTypes.OnClearLevel4;

    public SpriteRenderer SpriteRenderer;
    /// <summary>
    /// Logic key
    /// </summary>
    public string key;
    /// <summary>
    /// Parent of deck
    /// </summary>
    public Transform DeckParent;
    /// <summary>
    /// SpriteRenderer of cell's border which has blink effect
    /// </summary>
    public SpriteRenderer BorderSpriteRenderer;
    public TileBorderBlinkView BorderBlink;
    /// <summary>
    /// Each cell has a collider which is disabled when board is ready. It represents a means to know where is a user's
    /// finger touch on the board
    /// </summary>
    public Collider2D SlotCollider2D;
    /// <summary>
    /// One of the four types of cell. FACE_CRYSTAL_ROAD_STRAIGHT_FORK
    /// </summary>
    public TileSideType currSide;
    /// <summary>
    /// Where the tile was before any moves on the field. At most scenarios when tile is not on the board and when
    /// it's placed in the deck
    /// </summary>
    private Transform _mainParent;
    private Vector3 _mainPosition;

    protected override void Awake()
    {
        base.Awake();

        // Captured in Awake, before any move re-parents the tile, so OnClear restores the original
        // layout.
        _mainParent = transform.parent;
        _mainPosition = transform.localPosition;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Neither observer is removed when the tile is disabled, so a hidden tile is still updated
        // when a new tile is placed, and the clear message brings it back to the deck; enabled
        // again, the tile hears each message once.
        MessageKit<MoveData>.removeObserver(BoardNewMoveMessage, OnBoardNewMove);
        MessageKit.removeObserver(ClearMessage, OnClear);
        MessageKit<MoveData>.addObserver(BoardNewMoveMessage, OnBoardNewMove);
        MessageKit.addObserver(ClearMessage, OnClear);
    }

    private void OnDestroy()
    {
        MessageKit<MoveData>.removeObserver(BoardNewMoveMessage, OnBoardNewMove);
        MessageKit.removeObserver(ClearMessage, OnClear);
    }

    private void OnClear()
    {
        transform.parent = _mainParent;
        transform.localPosition = _mainPosition;
        // Reactivates the object, since a cleared tile may have been hidden while in play.
        GameObject.SetActive(true);
    }

    /// <summary>
    /// Useful for demonstrating where a tile is gonna be placed 
    /// </summary>
    /// <param name="value">Visibility from 0 to 1</param>
    public void SetTransparent(float value)
    {
        Color color = SpriteRenderer.color;
        color.a = value;
        SpriteRenderer.color = color;
    }

    /// <summary>
    /// A tile is now placed in the deck now
    /// </summary>
    public void EnableSpriteRendererWithoutBlink()
    {
        SpriteRenderer.enabled = true;
        SetTransparent(0.5f);
        SlotCollider2D.enabled = true;
    }
    //==

    /// <summary>
    /// Now turn is over and new tile added on cell. There tile type such as
    /// Building or Teleport of which sprite should be shown when tile is put in the cell
    /// </summary>
    public void EnableSpritesRenderer()
    {
        SpriteRenderer.enabled = true;
        BorderSpriteRenderer.enabled = true;
        BorderBlink.gameObject.SetActive(true);
    }

    /// <summary>
    /// It is being called when user puts a tile on the deck
    /// </summary>
    public void DisableSlotCollider()
    {
        SlotCollider2D.enabled = false;
    }
    
    /// <summary>
    /// Runs the blink effect around the tile's border
    /// </summary>
    public void BlinkAround()
    {
        BorderBlink.RunBlinkAround();
    }

    public void ResetToDefault()
    {
        // Unlike OnClear, this returns the tile to DeckParent at zero offset and rotation, and
        // leaves it hidden at full alpha.
        transform.parent = DeckParent;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        SpriteRenderer.enabled = false;
        BorderBlink.gameObject.SetActive(false);
        SetTransparent(1f);
    }

    private void OnBoardNewMove(MoveData move)
    {
        // Only a new tile on the board locks this tile: the collider goes off and it becomes fully
        // opaque.
        if (move.MoveType != MoveType.NewTileOnBoard)
        {
            return;
        }
        DisableSlotCollider();
        SetTransparent(1f);
    }
}
