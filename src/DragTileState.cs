/// <summary>
/// Where a dragged tile is: free, or put on a cell slot.
/// </summary>
public enum DragTileState
{
    Idle,
    OnSlot
}
