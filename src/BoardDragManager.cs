/*
 * Tracks which board tile the player may drag and moves it with the touch that started the drag. A
 * tile is registered by EnableDrag or SetCurrentTile. Both place it at the preview spot (the UI
 * anchor mapped into main-camera world space), turn it 180 degrees and raise its sorting.
 * LeanTouch finger events then start and stop the drag, and LateUpdate makes the tile follow the
 * finger. Message observers clear the registered tile once a new tile lands on the board, and
 * track whether an action is chosen, which blocks picking up a tile already on a slot. On release
 * the tile goes to TileDragItem.OnFingerUp, whose return path ends in DisableAndResetDragTile.
 */
using System;
using GameBoard.Logic;
using Lean;
using Prime31.MessageKit;
using UnityEngine;

public class BoardDragManager : Singleton<BoardDragManager>
{
    /// <summary>
    /// Set only while a drag is in progress; LateUpdate moves the tile only when both this and the
    /// drag item are non-null.
    /// </summary>
    private LeanFinger _draggingFinger;
    private TileDragItem _currentTileDragItem;
    private TileView _currentTile;
    public Transform TilePreviewPosition;
    /// <summary>
    /// Set by OnActionChosen, and cleared by OnActionCanceled and at each next player turn; while
    /// true, a tile sitting on a slot cannot be picked up again.
    /// </summary>
    private bool _isActionChosen;
    public LayerMask LayerMask = (LayerMask)(-5);
    private Camera _mainCamera;
    public Camera UICamera;

    public bool IsDragEnable { get; protected set; }

    public TileDragItem GetCurrTileDragItem
    {
        get { return _currentTileDragItem; }
    }

    protected override void Start()
    {
        base.Start();
        MessageKit<MoveData>.addObserver(MessageTypes.OnBoardNewMove, new Action<MoveData>(this.OnNewMove));
        MessageKit.addObserver(MessageTypes.OnActionChosen, () => this._isActionChosen = true);
        MessageKit.addObserver(MessageTypes.OnActionCanceled, () => this._isActionChosen = false);
        MessageKit<Player>.addObserver(MessageTypes.OnNextPlayerTurn, new Action<Player>(this.Instance_OnNextPlayerTurn));
        // Cached once for LateUpdate, which converts the finger position with it every moving
        // frame.
        _mainCamera = Camera.main;
    }

    /// <summary>
    /// Unlike SetCurrentTile, this also shows the tile's sprite, turns dragging on and posts
    /// OnDragTileStart.
    /// </summary>
    public void EnableDrag(TileView tile)
    {
        _currentTileDragItem = tile.GetComponent<TileDragItem>();
        _currentTileDragItem.transform.position = GetReturnPosition();
        _currentTileDragItem.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
        _currentTileDragItem.SetUpperSorting();
        tile.EnableSpriteRendererWithoutBlink();
        _currentTile = tile;
        IsDragEnable = true;
        MessageKit.post(MessageTypes.OnDragTileStart);
    }

    public void ResetDragManager()
    {
        IsDragEnable = false;
        _currentTileDragItem = null;
        _currentTile = null;
    }

    public void DisableAndResetDragTile(bool withTween = false)
    {
        // With nothing registered there is nothing to reset. With a tween, the item animates back
        // and its completion calls this method again without the flag, which then clears the
        // manager.
        if (_currentTile == null)
        {
            return;
        }
        if (withTween)
        {
            print("currentTile == null > BackToOriginalTilePlaceAndResetToDefault");
            _currentTileDragItem.BackToOriginalTilePlaceAndResetToDefault(GetReturnPosition());
        }
        else
        {
            ResetDragManager();
        }
    }

    protected virtual void LateUpdate()
    {
        if (_draggingFinger != null && _currentTileDragItem != null)
        {
            // The tile moves only on frames where the finger moved, so a still finger leaves it
            // where it is.
            if (_draggingFinger.DeltaScreenPosition.x != 0f || _draggingFinger.DeltaScreenPosition.y != 0f)
            {
                Vector3 newPosition = _mainCamera.ScreenToWorldPoint(_draggingFinger.ScreenPosition);
                newPosition.z = 0f;
                float screenResHeight = Screen.currentResolution.height;
                // Lifts the tile above the fingertip by an offset that depends on screen height:
                // at 1080 pixels it is 1080 * 0.0003 + 500 / 1080, about 0.324 + 0.463 = 0.787
                // world units.
                newPosition.y += screenResHeight * 0.0003f + 500f / screenResHeight;
                _currentTileDragItem.transform.position = newPosition;
            }
        }
    }

    protected override void OnEnable()
    {
        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerUp += OnFingerUp;
        LeanTouch.OnFingerHeldDown += OnFingerHeldDown;
        // A tap ends a drag the same way as lifting the finger.
        LeanTouch.OnFingerTap += OnFingerUp;
    }

    protected override void OnDisable()
    {
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerUp -= OnFingerUp;
        LeanTouch.OnFingerHeldDown -= OnFingerHeldDown;
        LeanTouch.OnFingerTap -= OnFingerUp;
    }

    private void OnFingerHeldDown(LeanFinger leanFinger)
    {
    }

    private void OnFingerDown(LeanFinger finger)
    {
        // A tile already on a slot becomes draggable again only when no action is chosen and the
        // touch hits that tile's own rigidbody rather than its rotate button. In other states the
        // drag depends on IsDragEnable, which EnableDrag set.
        if (_currentTileDragItem != null && _currentTileDragItem.State == DragTileState.OnSlot)
        {
            if (_isActionChosen)
            {
                return;
            }
            var ray = finger.GetRay();
            // A cast with no direction from the touch ray's origin finds only the 2D collider under
            // the finger.
            var hit = Physics2D.Raycast(ray.origin, Vector2.zero, float.PositiveInfinity, LayerMask);
            if (hit.rigidbody == null)
            {
                return;
            }
            if (hit.collider.name == "Rotate Button")
            {
                return;
            }
            if (hit.rigidbody.GetComponent<TileDragItem>() != _currentTileDragItem)
            {
                return;
            }

            IsDragEnable = true;
        }
        if (!IsDragEnable)
        {
            return;
        }
        _draggingFinger = finger;
        MessageKit.post(MessageTypes.OnDragTileStart);
    }

    private void OnFingerUp(LeanFinger finger)
    {
        if (!IsDragEnable)
        {
            return;
        }
        _draggingFinger = null;
        MessageKit.post(MessageTypes.OnDragTileStop);
        IsDragEnable = false;
        // The flag is cleared before the handover, so a later up or tap event for the same touch
        // returns early instead of calling OnFingerUp twice.
        _currentTileDragItem.OnFingerUp();
    }

    private void OnNewMove(MoveData move)
    {
        // Only a tile actually placed on the board ends the registration; preview moves keep it.
        if (move.MoveType != MoveType.NewTileOnBoard)
        {
            return;
        }
        ResetDragManager();
    }

    private void Instance_OnNextPlayerTurn(Player currentPlayer)
    {
        _isActionChosen = false;
    }

    public void SetCurrentTile(TileView newCurrentTileView)
    {
        _currentTile = newCurrentTileView;
        _currentTileDragItem = _currentTile.GetComponent<TileDragItem>();
        _currentTileDragItem.transform.position = GetReturnPosition();
        _currentTileDragItem.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
        _currentTileDragItem.SetUpperSorting();
    }

    public Vector3 GetReturnPosition()
    {
        // Converts through viewport coordinates, which both cameras share, so the tile appears at
        // the UI anchor's screen spot even though a different camera draws the UI.
        var positionInUI = UICamera.WorldToViewportPoint(TilePreviewPosition.position);
        return Camera.main.ViewportToWorldPoint(positionInUI);
    }
}
