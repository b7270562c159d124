/*
 * Drives the detail panel for a tile taken from a stack. It shows both sides as front and back
 * faces, flips between them, previews where the current side fits on the grid and enables dragging
 * it onto the board. ShowDetail finds the board's TileView for each side by key and sets
 * CurrentTileSide, which Rotate, UpdateTilePreview, ShowGridMatchPosition and the drag calls all
 * read. Face art is swapped by collapsing both face previews to zero x scale, cloning each side's
 * editor art, and scaling back to the widths recorded in Start. Show and Hide fade the container's
 * CanvasGroup, and a turn state other than Action or AddTileToBoard hides the panel.
 */
using System;
using GameBoard.Logic;
using GameBoard.Logic.Decks.Tile;
using UnityEngine;
using UnityEngine.UI;
using Prime31.ZestKit;
using Prime31.MessageKit;
using UI.ModalWindows.Actions;

public class TileStackView : Singleton<TileStackView>
{
    /// <summary>
    /// The side being shown and dragged; ShowDetail and Rotate only ever set it to
    /// _currentTileSideA or _currentTileSideB.
    /// </summary>
    public TileView CurrentTileSide { get; private set; }

    public Image FrontImage;
    public Image BackImage;

    public GameObject Container;

    private Tile _currentTile;

    public bool IsShow { get; protected set; }

    private TileView _currentTileSideA;
    private TileView _currentTileSideB;

    /// <summary>
    /// Set by Rotate and SetBackSideNotActive, and cleared by UnlockRotation and SetBackSideActive.
    /// The timed unlock from a rotation also releases a lock that SetBackSideNotActive set during
    /// that half second.
    /// </summary>
    private bool rotationLocked;

    public GameObject tileEditorControllerFront;
    public GameObject tileEditorControllerBack;

    /// <summary>
    /// Widths recorded in Start; ShowTilePreviews scales back to them after a collapse to zero.
    /// </summary>
    private float initFrontScale;
    private float initBackScale;

    public EmissaryActionOperationView emissaryActionOperationView;
    protected override void Start()
    {
        base.Start();

        initBackScale = tileEditorControllerBack.transform.localScale.x;
        initFrontScale = tileEditorControllerFront.transform.localScale.x;
    }

    protected override void OnEnable()
    {
        MessageKit<TurnState>.addObserver(MessageTypes.OnTurnStateChanged, InstanceOnOnTurnStateChanged);
    }

    protected override void OnDisable()
    {
        MessageKit<TurnState>.removeObserver(MessageTypes.OnTurnStateChanged, InstanceOnOnTurnStateChanged);
    }

    private void InstanceOnOnTurnStateChanged(TurnState turnState)
    {
        // Keeps the panel open during Action and AddTileToBoard, and hides nothing until
        // GameWorkflow is initialized.
        if (turnState != TurnState.Action && turnState != TurnState.AddTileToBoard && Singleton<GameWorkflow>.Instance.IsInitialized)
        {
            // Deactivates the board view of side B when side A is shown, and otherwise that of
            // side A.
            if (CurrentTileSide == _currentTileSideA && _currentTileSideB != null)
            {
                _currentTileSideB.gameObject.SetActive(false);
            }
            else if (_currentTileSideA != null)
            {
                _currentTileSideA.gameObject.SetActive(false);
            }
            Hide();
        }
    }

    public void ShowDetail(TileView tileView, Tile tile)
    {
        _currentTile = tile;
        MessageKit.post(MessageTypes.OnStackSelected);
        Show();
        // Both faces start collapsed so that UpdateTilePreview, 0.25 s later, can scale them out
        // with the new art.
        tileEditorControllerBack.transform.localScale = new Vector3(0, tileEditorControllerBack.transform.localScale.y, tileEditorControllerBack.transform.localScale.z);
        tileEditorControllerFront.transform.localScale = new Vector3(0, tileEditorControllerFront.transform.localScale.y, tileEditorControllerFront.transform.localScale.z);

        _currentTileSideA = Singleton<BoardView>.Instance.Tiles.Find(i => i.key == _currentTile.GetSide(TileSideType.Side_A).Key);
        _currentTileSideB = Singleton<BoardView>.Instance.Tiles.Find(i => i.key == _currentTile.GetSide(TileSideType.Side_B).Key);

        // The side opened first follows the currSide that StackPreviewView set on the tile view.
        if (tileView.currSide == TileSideType.Side_B)
        {
            CurrentTileSide = _currentTileSideB;
        }
        else
        {
            CurrentTileSide = _currentTileSideA;
        }




        ChangeSpriteOnImages();
        Invoke("UpdateTilePreview", 0.25f);
        ShowGridMatchPosition();
        // Acts only if the CanvasGroup is already interactable. Show sets that only when its fade
        // completes after 0.7 s, and DelayedHide clears it.
        EnableDragOnTile();
    }

    private void CleanTilePreviews()
    {
        tileEditorControllerFront.GetComponent<TileEditorController>().CleanTile();
        tileEditorControllerBack.GetComponent<TileEditorController>().CleanTile();
    }

    public void CancelIfEmissary()
    {
        if(emissaryActionOperationView.CancelButton.activeSelf)
        {
            emissaryActionOperationView.OnCancelClick();
        }
    }

    public void Rotate()
    {
		if (!rotationLocked)
		{
			rotationLocked = true;

			// Swaps between the two sides by key; both side views must already be set, which only
			// ShowDetail does.
			CurrentTileSide = CurrentTileSide.key == _currentTileSideA.key ? _currentTileSideB : _currentTileSideA;
			MessageKit.post(MessageTypes.OnTileOnStackRotated);

			ChangeSpriteOnImages();
			Rotate2DWithTween();
			ShowGridMatchPosition();
		}
    }

    private void ChangeSpriteOnImages()
    {
        // Resets any tile being dragged, and a turn already in Action is switched back to
        // AddTileToBoard.
        Singleton<BoardDragManager>.Instance.DisableAndResetDragTile();

        if (Singleton<GameWorkflow>.Instance.TurnState == TurnState.Action)
        {
            GameWorkflow.SwitchToNextState(TurnState.Action, TurnState.AddTileToBoard);
        }
    }

    /// <summary>
    /// Faces collapse over 0.25 s. New art is cloned at 0.25 s and grows over 0.25 s after a
    /// further 0.2 s delay, and rotation unlocks at 0.5 s.
    /// </summary>
    private void Rotate2DWithTween()
    {
        var time = 0.25f;
        var easeType = EaseType.Linear;

        HideTilePreviews();
        // Invoked by name, so UpdateTilePreview and UnlockRotation must keep these names.
        Invoke("UpdateTilePreview", time);

        Invoke("UnlockRotation", time * 2);
    }

    private void HideTilePreviews()
    {
        var time = 0.25f;
        var easeType = EaseType.QuintIn;
        tileEditorControllerBack.transform.ZKlocalScaleTo(new Vector3(0, tileEditorControllerBack.transform.localScale.y, tileEditorControllerBack.transform.localScale.z), time).setEaseType(easeType).start();
        tileEditorControllerFront.transform.ZKlocalScaleTo(new Vector3(0, tileEditorControllerFront.transform.localScale.y, tileEditorControllerFront.transform.localScale.z), time).setEaseType(easeType).start();
    }

    private void ShowTilePreviews()
    {
        var time = 0.25f;
        var easeType = EaseType.QuintOut;
        tileEditorControllerBack.transform.ZKlocalScaleTo(new Vector3(initBackScale, tileEditorControllerBack.transform.localScale.y, tileEditorControllerBack.transform.localScale.z), time).setEaseType(easeType).setDelay(0.2f).start();
        tileEditorControllerFront.transform.ZKlocalScaleTo(new Vector3(initFrontScale, tileEditorControllerFront.transform.localScale.y, tileEditorControllerFront.transform.localScale.z), time).setEaseType(easeType).setDelay(0.2f).start();
    }

    private void UpdateTilePreview()
    {
        // Front is whichever side matches CurrentTileSide by key and back is the other, so after a
        // Rotate the two faces swap.
        var front = CurrentTileSide.key == _currentTileSideA.key ? _currentTileSideA : _currentTileSideB;
        var back = front == _currentTileSideA ? _currentTileSideB : _currentTileSideA;
        FrontImage.sprite = front.SpriteRenderer.sprite;
        BackImage.sprite = back.SpriteRenderer.sprite;
        // Each face shows the art of its side.
        tileEditorControllerFront.GetComponent<TileEditorController>().Clone(front.transform.GetChild(2).GetComponent<TileEditorController>());
        tileEditorControllerBack.GetComponent<TileEditorController>().Clone(back.transform.GetChild(2).GetComponent<TileEditorController>());

        ShowTilePreviews();
    }

    private void UnlockRotation()
    {
        rotationLocked = false;
    }

    public void ShowGridMatchPosition()
    {
        // Clears the previous grid preview before drawing the one for the current side, so a flip
        // does not leave both shown.
        Singleton<BoardView>.Instance.HidePreviewSelectedTileOnGrid();
        Singleton<BoardView>.Instance.PreviewSelectedTileOnGrid(CurrentTileSide, _currentTile.GetSide(CurrentTileSide.key));
    }

    public void Show()
    {
        Container.SetActive(true);
        IsShow = true;
        var group = Container.GetComponent<CanvasGroup>();
        group.alpha = 0;

        // Stops any tween still running on the group before the fade-in starts. One example is a
        // fade-out from DelayedHide, whose completion would deactivate the container again.
        var tweensWithTarget = ZestKit.instance.allTweensWithTarget(group);
        foreach (var tween in tweensWithTarget)
        {
            tween.stop(false);
        }

        // The panel becomes interactable only when this fade ends, after the 0.2 s delay plus 0.5
        // s.
        group.ZKalphaTo(1, 0.5f).setDelay(0.2f).setCompletionHandler(setInteractible).start();
    }

    private void setInteractible(ITween<float> obj)
    {
        var group = Container.GetComponent<CanvasGroup>();
        group.interactable = true;
    }

    public void Hide()
    {
        // Previews are cleared at once, the fade-out starts 0.01 s later, and the container is
        // deactivated when it ends.
        CleanTilePreviews();
        Invoke("DelayedHide", 0.01f);
    }

    private void DelayedHide()
    {
        IsShow = false;
        var group = Container.GetComponent<CanvasGroup>();
        group.interactable = false;

        group.ZKalphaTo(0, 0.5f).setCompletionHandler(ContainerSetActiveFalse).start();
    }

    private void ContainerSetActiveFalse(ITween<float> obj)
    {
        Container.SetActive(false);
    }

    public void EnableDragOnTile()
    {
        if (Container.GetComponent<CanvasGroup>().interactable)
        {
            Singleton<BoardDragManager>.Instance.EnableDrag(CurrentTileSide);
        }
    }

    public void SetCurrentTileOnBoardDragManager()
    {
        Singleton<BoardDragManager>.Instance.SetCurrentTile(CurrentTileSide);
    }

    /// <summary>
    /// Only locks rotation; nothing here hides a side.
    /// </summary>
    public void SetBackSideNotActive()
    {
        rotationLocked = true;
    }

    public void SetBackSideActive()
    {
        rotationLocked = false;
    }
}
