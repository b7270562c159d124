/*
 * Pans and zooms the main camera over the game board from LeanTouch input. MessageKit board and
 * drag messages switch free movement on and off, recenter the camera after a save loads, and
 * recompute the board's extent. The static helpers that move or center the camera use the camera
 * cached in Start, so they depend on Start having run. Tile focus uses two coroutines that animate
 * the orthographic size between ZoomInOrtographicSize and DefaultOrtographicSize, and IsZoomIn
 * records which state is current.
 */
using System.Collections;
using System.Collections.Generic;
using GameBoard.Logic;
using Lean;
using Prime31.MessageKit;
using Prime31.ZestKit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraMove : Singleton<CameraMove>
{
    public EventSystem eventSystem;
    /// <summary>
    /// Static so the static positioning helpers can reach it; it is only set in Start, so calls
    /// made before then find it null.
    /// </summary>
    private static Camera _mainCamera;

    /// <summary>
    /// Gates both panning in Update and pinch zoom in LateUpdate; a tile drag turns it off, and
    /// dropping the tile turns it back on.
    /// </summary>
    private bool _enableMove;

    public bool IsMoving { get; set; }
    public bool IsZoomIn;

    /// <summary>
    /// Board extent in world units, filled by FindCameraBoundaries; the starting values of 100 and
    /// -100 are inverted so that the first cell seen replaces them.
    /// </summary>
    private float minX;
    private float maxX;
    private float minY;
    private float maxY;
    
    public float MinZoomSize = 3.5f;
    public float MaxZoomSize = 5f;
    public float ZoomInOrtographicSize = 2.5f;
    public float DefaultOrtographicSize = 3.5f;

    private void Zoom()
    {
        if (LeanTouch.PinchScale > 0 && LeanTouch.PinchScale != 1f)
        {
            // PinchScale above 1 means fingers spreading, so dividing shrinks the orthographic
            // size and zooms in; a scale of 1.25 on size 5 gives 4. A scale of 1 is no pinch and
            // leaves a zoom set elsewhere alone; a zero scale is skipped to avoid dividing by it.
            _mainCamera.orthographicSize /= LeanTouch.PinchScale;
            _mainCamera.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, MinZoomSize, MaxZoomSize);
        }
    }
    
    protected override void Awake()
    {
    }

    protected override void Start()
    {
        base.Start();

        _mainCamera = Camera.main;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        MessageKit.addObserver(MessageTypes.OnDragTileStart, OnDragStart);
        MessageKit.addObserver(MessageTypes.OnDragTileStop, OnDragStop);
        MessageKit<Player>.addObserver(MessageTypes.OnNextPlayerTurn, OnNextTurn);
        MessageKit.addObserver(MessageTypes.OnBoardLoadFromSaveFinished, OnBoardLoadFinished);

        // Reset to the inverted starting values on each enable, before any boundary scan runs.
        minX = 100f;
        maxX = -100f;
        minY = 100f;
        maxY = -100f;
        OnBoardLoadFinished();
        Debug.Log("CameraMove OnEnable Transform LocalPosition:" + this.Transform.localPosition);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        MessageKit.removeObserver(MessageTypes.OnDragTileStart, OnDragStart);
        MessageKit.removeObserver(MessageTypes.OnDragTileStop, OnDragStop);
        MessageKit<Player>.removeObserver(MessageTypes.OnNextPlayerTurn, OnNextTurn);
        MessageKit.removeObserver(MessageTypes.OnBoardLoadFromSaveFinished, OnBoardLoadFinished);
    }

    protected override void Update()
    {
        // No panning while a saved board is being rebuilt.
        if (Board.IsBoardLoadingFromSave) return;
        
        //Camera Free Move
        base.Update();
        if (!_enableMove) return;

        // Two or more fingers form the pinch handled in LateUpdate, so panning stops here to keep
        // that gesture from also dragging the board.
        if (LeanTouch.Fingers.Count > 1) return;
        if (LeanTouch.Fingers.Count > 0 && LeanTouch.Fingers[0].IsOverGui) return;
        if (eventSystem.IsPointerOverGameObject())
        {
            return;
        }
        if (Board.IsReady && Board.OnBoardTilesCount > 1)
        {
            // Moving by the negated drag delta makes the board follow the finger; the confirmation
            // view is then told to update its position after the move.
            if (LeanTouch.DragDelta == Vector2.zero) return;
            LeanTouch.MoveObject(transform, -LeanTouch.DragDelta);
            Singleton<ResourcePlacementConfirmationView>.Instance.UpdatePositionAfterDrag();
        }
        // Once input gets past the GUI checks, any enabled tile drag is disabled and reset,
        // whether or not the board was panned.
        if (Singleton<BoardDragManager>.Instance.IsDragEnable)
        {
            Singleton<BoardDragManager>.Instance.DisableAndResetDragTile();
        }
    }

    private void LateUpdate()
    {
        if (!_enableMove) return;
        if (!eventSystem.IsPointerOverGameObject())
        {
            Zoom();
        }
    }

    public void EnableMove()
    {
        _enableMove = true;
    }

    public void DisableMove()
    {
        _enableMove = false;
    }

    /// <summary>
    /// Tweens over 0.5 seconds with ZestKit and keeps the camera's current z, so only x and y
    /// change.
    /// </summary>
    public static void MoveAtposition(Vector3 position)
    {
        var newPosition = position;
        newPosition.z = _mainCamera.transform.position.z;
  
        _mainCamera.transform.ZKpositionTo(newPosition, 0.5f).start();
    }

    /// <summary>
    /// Snaps at once, unlike MoveAtposition, and changes only x and y of the world position.
    /// </summary>
    public static void CenterAtPosition(Vector3 position)
    {
        var cameraPosition = _mainCamera.transform.position;
        cameraPosition.x = position.x;
        cameraPosition.y = position.y;

        _mainCamera.transform.position = cameraPosition;
    }
    
    /// <summary>
    /// Uses the local position and looks up Camera.main on each call instead of using the cached
    /// camera, so it works from OnEnable, which runs before Start.
    /// </summary>
    public static void CenterAtLocalPosition(Vector3 position)
    {
        var cameraPosition = Camera.main.transform.localPosition;
        cameraPosition.x = position.x;
        cameraPosition.y = position.y;

        Camera.main.transform.localPosition = cameraPosition;
    }

    public void CenterAtLatestTileAndZoomIn()
    {
        // Aims 0.8 units below the latest tile, then starts the zoom-in, which runs alongside the
        // 0.5 second pan.
        MoveAtposition(BoardView.LatestTileInPreview + (Vector3.down * 0.8f));
        StartCoroutine(ZoomInTile());
    }

    public void ZoomOutToDefault()
    {
        if (IsZoomIn)
            StartCoroutine(ZoomOutTile());
    }

    /// <summary>
    /// Places the camera at a fixed local spot with z at -10; OnEnable also calls this directly.
    /// </summary>
    void OnBoardLoadFinished()
    {
        CenterAtLocalPosition(new Vector3(3.22f, 0.73f, -10f));
    }

    /// <summary>
    /// Lerps from the starting size down to ZoomInOrtographicSize over 0.5 seconds: with a start of
    /// 3.5 and a target of 2.5, t is 0.5 after 0.25 seconds, giving a size of 3. Once time passes
    /// zero, Lerp clamps t to 0, the size lands exactly on the target and the loop ends. If the
    /// size is already at or below the target, the size does not change, but IsZoomIn is still set.
    /// </summary>
    IEnumerator ZoomInTile()
    {
        var time = 0.5f;
        var originalOrtographicSize = _mainCamera.orthographicSize;
        IsZoomIn = true;
        
        while (_mainCamera.orthographicSize > ZoomInOrtographicSize)
        {
            time -= Time.deltaTime;
            _mainCamera.orthographicSize = Mathf.Lerp(ZoomInOrtographicSize, originalOrtographicSize, time / 0.5f);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Mirrors ZoomInTile, growing toward DefaultOrtographicSize; the final lines pin the exact
    /// default and clear IsZoomIn only after the size has settled.
    /// </summary>
    IEnumerator ZoomOutTile()
    {
        var time = 0.5f;
        var originalOrtographicSize = _mainCamera.orthographicSize;
        
        while (_mainCamera.orthographicSize < DefaultOrtographicSize)
        {
            time -= Time.deltaTime;
            _mainCamera.orthographicSize = Mathf.Lerp(DefaultOrtographicSize, originalOrtographicSize, time / 0.5f);
            yield return new WaitForEndOfFrame();
        }

        _mainCamera.orthographicSize = DefaultOrtographicSize;
        IsZoomIn = false;
    }

    private void OnDragStart()
    {
        DisableMove();
    }

    /// <summary>
    /// Dropping a tile re-enables panning and rescans the cells for the new extent.
    /// </summary>
    private void OnDragStop()
    {
        EnableMove();
        FindCameraBoundaries();
    }

    /// <summary>
    /// Scans every cell's world position for the smallest and largest x and y, then widens each
    /// side by one unit. With cells at x 0 and 4, minX becomes -1 and maxX becomes 5. With no cells
    /// the inverted start values remain, so after padding minX is 99 and maxX is 99 as well.
    /// </summary>
    private void FindCameraBoundaries()
    {
        minX = 100f;
        maxX = -100f;
        minY = 100f;
        maxY = -100f;

        foreach (var gridCellView in Singleton<BoardView>.Instance.CellsLocation)
        {
            if (gridCellView.Value.transform.position.x < minX)
            {
                minX = gridCellView.Value.transform.position.x;
            }

            if (gridCellView.Value.transform.position.x > maxX)
            {
                maxX = gridCellView.Value.transform.position.x;
            } 
            
            if (gridCellView.Value.transform.position.y < minY)
            {
                minY = gridCellView.Value.transform.position.y;
            }

            if (gridCellView.Value.transform.position.y > maxY)
            {
                maxY = gridCellView.Value.transform.position.y;
            }
        }

        minX -= 1;
        maxX += 1;
        minY -= 1;
        maxY += 1;
    }

    private void OnNextTurn(Player p)
    {
        FindCameraBoundaries();
    }
}
