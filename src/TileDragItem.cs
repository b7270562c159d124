/*
 * Puts a dragged tile onto a board cell or sends it back to the preview spot. When the tile enters
 * a trigger tagged TileSlotDrag, it becomes OnSlot, is parented to that cell and turns to the
 * cell's rotation. Leaving that trigger turns it back to 180 degrees and sets it Idle. After
 * BoardDragManager reports the release, OnFingerUp either tweens the tile onto its cell and
 * registers it there, or starts a return tween. That tween's completion resets the tile view,
 * clears BoardDragManager and sets the tile Idle. Sorting layer names switch between the Tile and
 * TileOT families so a lifted tile draws above the others.
 */
using System;
using GameBoard.Logic;
using Lean;
using Prime31.ZestKit;
using UnityEngine;

public class TileDragItem : ExtendedMonoBehaviour
{
    private Transform _tileSlotDrag;
    private Vector3 _originalPosition;
    /// <summary>
    /// True from the start of a return tween until its completion, so repeated return requests
    /// during the 0.3 second move are ignored.
    /// </summary>
    private bool _isReseting;

    public DragTileState State { get; protected set; }

    public TileView TileView { get; protected set; }

    public GridCellView GridCellView { get; protected set; }

    protected override void OnEnable()
    {
        base.OnEnable();
        TileView = GetComponent<TileView>();
    }

    public void OnFingerDown()
    {
    }

    public void OnFingerUp()
    {
        if (State == DragTileState.OnSlot)
        {
            AlignToGrid();
        }
        else
        {
            BackToOriginalTilePlaceAndResetToDefault(Singleton<BoardDragManager>.Instance.GetReturnPosition());
        }
    }

    public void SetUpperSorting()
    {
        // For example, "Tile" becomes "TileOT", and "Tile/A" becomes "TileOT/A" by inserting after
        // the first four characters; other layers are left alone. The length check keeps Substring
        // in range.
        foreach (var sr in GetComponentsInChildren<SpriteRenderer>(false))
        {
            if (sr.sortingLayerName == "Tile")
            {
                sr.sortingLayerName = "TileOT";
            }
            else if (sr.sortingLayerName.Length > 4 && sr.sortingLayerName.Substring(0, 5) == "Tile/")
            {
                sr.sortingLayerName = sr.sortingLayerName.Insert(4, "OT");
            }
        }
    }

    public void SetLowerSorting()
    {
        foreach (var sr in GetComponentsInChildren<SpriteRenderer>(false))
        {
            if (sr.sortingLayerName == "TileOT")
            {
                sr.sortingLayerName = "Tile";
            }
            else if (sr.sortingLayerName.Length > 5 && sr.sortingLayerName.Substring(0, 6) == "TileOT")
            {
                // Removes the two characters after "Tile", undoing SetUpperSorting: "TileOT/A"
                // becomes "Tile/A".
                sr.sortingLayerName = sr.sortingLayerName.Remove(4, 2);
            }
        }
    }

    public void AlignToGrid()
    {
        print(transform + " ### " + GridCellView);
        // Without a cell there is nowhere to snap, so the tile goes back to the preview spot.
        if (GridCellView == null)
        {
            BackToOriginalTilePlaceAndResetToDefault(Singleton<BoardDragManager>.Instance.GetReturnPosition());
            return;
        }

        // Moves in local space, which ShowOnSlot made relative to the cell by parenting; the cell
        // registration and final rotation wait until the 0.1 second tween finishes.
        transform.ZKlocalPositionTo(GridCellView.GetFixedTransformAfterRotation().Position, 0.1f)
            .setCompletionHandler(CompletionAlignToGridHandler)
            .start();
    }

    private void CompletionAlignToGridHandler(ITween<Vector3> tween)
    {
        // The cell may have been cleared during the tween, for example by leaving its trigger, so
        // it is checked again.
        if (GridCellView)
        {
            GridCellView.SetDragTileView(this);
            RotateRelativeToSlot();
        }
    }

    private void RotateRelativeToSlot()
    {
        transform.ZKlocalRotationTo(Quaternion.Euler(GridCellView.GetFixedTransformAfterRotation().Rotation), 0.1f)
            .start();
    }

    public void RotateToDefault()
    {
        transform.ZKlocalRotationTo(Quaternion.Euler(new Vector3(0f, 0f, 180f)), 0.1f).start();
        // Leaving a slot during the Action phase sends the turn back to AddTileToBoard.
        if (Singleton<GameWorkflow>.Instance.TurnState == TurnState.Action)
            GameWorkflow.SwitchToNextState(TurnState.Action, TurnState.AddTileToBoard);
        // The cell's preview is returned and the cell forgotten only while no move exists or the
        // latest move is still a preview; otherwise GridCellView is kept.
        if (Board.Moves.Count <= 0 || Board.LatestMove.MoveType == MoveType.NewTileInPreviewOnBoard)
        {
            if (GridCellView != null)
            {
                GridCellView.ReturnPreivewTile();
            }
            GridCellView = null;
        }
    }

    public void BackToOriginalTilePlaceAndResetToDefault(Vector3 position)
    {
        if (_isReseting)
        {
            return;
        }
        _isReseting = true;

        if (GridCellView != null)
        {
            Board.CellPositions[GridCellView.SlotPosition].ResetToDefault();
            if (Board.LatestMove.MoveType == MoveType.NewTileInPreviewOnBoard)
            {
                GridCellView.ReturnPreivewTile();
            }
            GridCellView = null;
        }
        TileView.SlotCollider2D.enabled = false;

        var seq = new TweenParty(0.3f);
        seq.addTween(transform.ZKpositionTo(Singleton<BoardDragManager>.Instance.GetReturnPosition(), 0.3f));
        seq.setCompletionHandler(CompletionHandler).start();
        // Raised sorting keeps the tile above other tiles while it flies back.
        SetUpperSorting();
    }

    private void CompletionHandler(ITween<float> tween)
    {
        // Called without a tween, this clears BoardDragManager's registered tile and drag flag.
        Singleton<BoardDragManager>.Instance.DisableAndResetDragTile();

        if (TileView != null)
        {
            TileView.ResetToDefault();
        }
        _isReseting = false;
        State = DragTileState.Idle;
    }

    public void ShowOnSlot(GridCellView gridCell, bool withAlign = false)
    {
        GridCellView = gridCell;

        // Keeping the world position while reparenting avoids a jump, and later local moves and
        // rotations become relative to the cell.
        transform.SetParent(GridCellView.transform, true);
        State = DragTileState.OnSlot;
        RotateRelativeToSlot();
    }

    protected virtual void OnTriggerEnter2D(Collider2D c)
    {
        if (!c.CompareTag("TileSlotDrag"))
        {
            return;
        }
        // GetComponentInParent checks the collider's own object first, so this is the collider's
        // transform, kept for matching in OnTriggerExit2D.
        _tileSlotDrag = c.GetComponentInParent<Transform>();
        if (_tileSlotDrag == null)
        {
            return;
        }
        ShowOnSlot(_tileSlotDrag.GetComponentInParent<GridCellView>());
        // The cell's tap collider stays off while the tile is over it and is turned back on in
        // OnTriggerExit2D.
        _tileSlotDrag.GetComponentInParent<GridCellView>().TapCollider.enabled = false;
    }

    protected virtual void OnTriggerExit2D(Collider2D c)
    {
        if (!c.CompareTag("TileSlotDrag"))
        {
            return;
        }
        // Leaving some other slot's trigger is ignored; only exiting the stored slot releases the
        // tile.
        if (c.GetComponentInParent<Transform>() != _tileSlotDrag)
        {
            return;
        }
        _tileSlotDrag.GetComponentInParent<GridCellView>().TapCollider.enabled = true;
        _tileSlotDrag = null;
        RotateToDefault();
        State = DragTileState.Idle;
    }
}

/// <summary>
/// Holds values read from a cell: Position is used as a local position target and Rotation as Euler
/// angles for the tile's local rotation.
/// </summary>
public class FixedTransformDataAfterRotation
{
    public Vector3 Rotation;
    public Vector3 Position;
}
