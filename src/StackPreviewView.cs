/*
 * Shows a preview of the next tile on one of two tile stacks, with a fill bar for how many tiles
 * remain, and opens the detail panel for that tile. RefreshStack reads the next tile from the
 * stack chosen by SideStack. It finds the matching TileView on the board by key, copies its
 * sprite, and a moment later clones its editor art into tileEditorController. Board, move,
 * animation and load-from-save messages all trigger that refresh, and those subscriptions last
 * from OnEnable to OnDisable. A click runs ShowDetalil, which checks the player, turn state and
 * tutorial block before ShowDetailsCoreLogic shrinks both stacks and hands the tile to
 * TileStackView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using GameBoard.Logic;
using GameBoard.Logic.Decks.Tile;
using UnityEngine;
using Prime31.ZestKit;
using Prime31.MessageKit;
using Tools;
using UI;
using UI.ModalWindows.Actions;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class StackPreviewView : ExtendedMonoBehaviour, IConfirmation
{
    /// <summary>
    /// Picks which stack this view reads: FIRST uses the first stack's getters and counts, any
    /// other value uses the second stack's.
    /// </summary>
    public TileStackSide SideStack;
    public TileEditorController tileEditorController;


    public GameObject DebugStackCount;
    public TileStackView TileStackView;
    public RectTransform FirstStackRectTransform;
    public RectTransform SecondStackRectTransform;
    public Image CurrentTileImage;
    protected Tile CurrentTile { get; set; }
    protected TileView CurrentTileView { get; set; }
    protected TileSideType CurrentTileSide { get; set; }

    /// <summary>
    /// Only ever reset to 0, by ShowDetailsCoreLogic.
    /// </summary>
    private int currSide;
    public Image ProgressImage;

    /// <summary>
    /// Set and cleared by the tutorial block and unblock messages. While true, ShowDetalil ignores
    /// clicks, but ShowDetailsByTutorial still opens the panel.
    /// </summary>
    private bool _blockedByTutorial;

    /// <summary>
    /// The tutorial observers are added here rather than in OnEnable, so OnDisable does not remove
    /// them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        MessageKit.addObserver(MessageTypes.OnStackBlocked, BlockStack);
        MessageKit.addObserver(MessageTypes.OnStackUnblocked, UnblockStacks);
    }

    private void BlockStack()
    {
        _blockedByTutorial = true;
    }

    private void UnblockStacks()
    {
        _blockedByTutorial = false;
    }

    /// <summary>
    /// Reads the player from GameWorkflow rather than from the argument. AI and network turns
    /// shrink both stacks to 0.6 and human turns restore them to 1, each over 0.5 s after a 0.2 s
    /// delay. ShowDetalil needs an x scale of exactly 1, so this is also what reopens the stacks
    /// after a preview shrank them to 0.45.
    /// </summary>
    void OnNextPlayerTurn(Player currentPlayer)
    {
        if (Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.IsAi || Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.IsNetworkPlayer)
        {
            FirstStackRectTransform.ZKlocalScaleTo(new Vector3(0.6f, 0.6f, 0.6f), 0.5f).setDelay(0.2f).start();
            SecondStackRectTransform.ZKlocalScaleTo(new Vector3(0.6f, 0.6f, 0.6f), 0.5f).setDelay(0.2f).start();
        }
        else
        {
            FirstStackRectTransform.ZKlocalScaleTo(new Vector3(1, 1, 1), 0.5f).setDelay(0.2f).start();
            SecondStackRectTransform.ZKlocalScaleTo(new Vector3(1, 1, 1), 0.5f).setDelay(0.2f).start();
        }
    }

    void InstanceOnOnTurnStateChanged(TurnState state)
    {

    }


    /// <summary>
    /// Works like RefreshStack but shows the given side, with no load-from-save check and no
    /// empty-stack branch. When no tile is left, the image keeps its last sprite and only the
    /// progress bar changes.
    /// </summary>
    public void RefreshStackWithForcedSide(TileSideType side)
    {
        CurrentTile = this.SideStack == TileStackSide.FIRST ? Board.Stack.GetNextFromFirstStack() : Board.Stack.GetNextFromSecoundStack();
        if (CurrentTile != null)
        {
            CurrentTileView = Singleton<BoardView>.Instance.Tiles.Find(i => i.key == CurrentTile.GetSide(side).Key);
            CurrentTileImage.sprite = CurrentTileView.SpriteRenderer.sprite;
            CurrentTileImage.enabled = true;
            CurrentTileView.currSide = side;
            CurrentTileSide = side;
            Invoke("DelayedClone", 0.1f);
        }
        UpdateProgressBar();
    }

    public void RefreshStack()
    {

		// OnBoardLoadFromSaveFinished calls this again once loading ends.
		if (Board.IsBoardLoadingFromSave) { return; }
        
        CurrentTile = this.SideStack == TileStackSide.FIRST ? Board.Stack.GetNextFromFirstStack() : Board.Stack.GetNextFromSecoundStack();
        if (CurrentTile != null)
        {
            // find the exmiter and show the B side
            if(CurrentTile.GetSide(TileSideType.Side_A).TradeOutpost || CurrentTile.GetSide(TileSideType.Side_A).Exmiter
                || CurrentTile.GetSide(TileSideType.Side_A).Teleport || CurrentTile.GetSide(TileSideType.Side_A).TrianExtractor)
            {
                // Any one of the four flags on side A is enough. The view, its currSide and
                // CurrentTileSide must all name the same side, since TileStackView.ShowDetail
                // reads currSide to pick the face shown first.
                CurrentTileView = Singleton<BoardView>.Instance.Tiles.Find(i => i.key == CurrentTile.GetSide(TileSideType.Side_B).Key);
                CurrentTileView.currSide = TileSideType.Side_B;
                CurrentTileSide = TileSideType.Side_B;
            }
            else
            {
                CurrentTileView = Singleton<BoardView>.Instance.Tiles.Find(i => i.key == CurrentTile.GetSide(TileSideType.Side_A).Key);
                CurrentTileView.currSide = TileSideType.Side_A;
                CurrentTileSide = TileSideType.Side_A;
            }
            CurrentTileImage.sprite = CurrentTileView.SpriteRenderer.sprite;
            // Shown again after the stack was empty, as after a restart at a game's end.
            CurrentTileImage.enabled = true;
            // DelayedClone is invoked by name, so renaming it breaks the call without a compile
            // error, and CurrentTileView must still be set when it runs 0.1 s later.
            Invoke("DelayedClone", 0.1f);
        }
        else
        {
            // With no tile left, the template sprite is assigned but the image is hidden, and the
            // fill bar still updates below.
            CurrentTileImage.sprite = Singleton<UIManager>.Instance.EmptStackTileTemplate;
            CurrentTileImage.enabled = false;
        }
        UpdateProgressBar();
    }

    /// <summary>
    /// The stack shows the art of the side it previews.
    /// </summary>
    void DelayedClone()
    {
        // Copies the editor art from the tile view's child at index 2, so the tile prefab must
        // keep its TileEditorController at that index.
        tileEditorController.Clone(CurrentTileView.transform.GetChild(2).GetComponent<TileEditorController>());
    }

    /// <summary>
    /// Fill is available over total for the chosen stack: with 12 of 48 tiles available, the bar is
    /// filled to 0.25. The debug label only gets the count when DebugStackCount is assigned.
    /// </summary>
    void UpdateProgressBar()
    {
        var totalCount = SideStack == TileStackSide.FIRST ? Board.Stack.First.Count : Board.Stack.Secound.Count;
        var stackCount = SideStack == TileStackSide.FIRST ? Board.Stack.FirstStackAvailableCount : Board.Stack.SecoundStackAvailableCount;

        ProgressImage.fillAmount = stackCount / (float)totalCount;
        if (DebugStackCount != null)
        {
            var text = DebugStackCount.GetComponent<Text>();
            text.text = stackCount.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Skips every check in ShowDetalil, including the tutorial block and the scale test.
    /// </summary>
    public void ShowDetailsByTutorial()
    {

        ShowDetailsCoreLogic();
    }

    public void ShowDetalil()
    {
        // A stack shrunk to 0.6 on another player's turn, or to 0.45 while its tile is previewed,
        // ignores clicks. Testing the first stack's scale gates both views alike.
        if (FirstStackRectTransform.localScale.x != 1) { return; }
        if (_blockedByTutorial) { return; }

        // In a network game only the local player may open the tile, and then only during
        // AddTileToBoard and not on an AI turn. Each refusal shows a translated message.
        if (GOTNetworkManager.IsNetworkGameActive && Singleton<GameWorkflow>.Instance.CurrentPlayerTurn != Singleton<GameWorkflow>.Instance.MyPlayer)
        {
            Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("WAIT_NETWORK_PLAYER"));
            return;
        }

        if (Singleton<GameWorkflow>.Instance.TurnState != TurnState.AddTileToBoard)
        {
            Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("WRONG_TILE_ACTION"));
            return;
        }

        if (Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.IsAi)
        {
            Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("WAIT_AI_PLAYER"));
            return;
        }
        ShowDetailsCoreLogic();

    }

    void ShowDetailsCoreLogic()
    {
        // A second open while the panel is showing does nothing.
        if (Singleton<TileStackView>.Instance.IsShow) { return; }
        ShowInformationWhenStackIsEmpty();

        // With no tile left, this refresh hides the image and updates the bar, and no panel opens.
        if (CurrentTile == null)
        {
            RefreshStack();
            return;
        }
        // The tile is marked before the detail panel opens and before the refresh below reads the
        // stack again.
        CurrentTile.IsInPreview = true;
        var scale = 0.45f;

        // 0.45 is below 1, so ShowDetalil refuses further clicks until OnNextPlayerTurn scales the
        // stacks back.
        FirstStackRectTransform.ZKlocalScaleTo(new Vector3(scale, scale, 1), 0.5f).start();
        SecondStackRectTransform.ZKlocalScaleTo(new Vector3(scale, scale, 1), 0.5f).start();

        this.TileStackView.ShowDetail(CurrentTileView, CurrentTile);
        currSide = 0;
        RefreshStack();
    }

    void ShowInformationWhenStackIsEmpty()
    {
        // Uses the available count, not the stack's total size.
        var stackCount = SideStack == TileStackSide.FIRST ? Board.Stack.FirstStackAvailableCount : Board.Stack.SecoundStackAvailableCount;
        if (stackCount > 0) { return; }

        // Clears the preview's cloned art before the empty-stack message appears.
        tileEditorController.CleanTile();
        Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("TILESTACK_EMPTY_DESCRIPTION"));
    }

    void OnTurnEnd()
    {

    }

    void Board_OnBoardInit()
    {
        RefreshStack();
    }

    void Board_OnBoardNewMove(MoveData newMove)
    {
        // Other move types leave the preview as it is.
        if (newMove.MoveType == MoveType.NewTileOnBoard)
        {
            RefreshStack();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Every observer added here has a matching removal in OnDisable. Adding one without the
        // other leaves a handler bound to a disabled or destroyed view.
        MessageKit.addObserver(MessageTypes.OnBoardInit, Board_OnBoardInit);
        MessageKit<MoveData>.addObserver(MessageTypes.OnBoardNewMove, Board_OnBoardNewMove);
        MessageKit<TurnState>.addObserver(MessageTypes.OnTurnStateChanged, InstanceOnOnTurnStateChanged);
        MessageKit.addObserver(MessageTypes.OnTurnEnd, OnTurnEnd);
        MessageKit<Player>.addObserver(MessageTypes.OnNextPlayerTurn, OnNextPlayerTurn);
        MessageKit.addObserver(MessageTypes.OnAnimateStatusUpdate, OnAnimationStateChanged);
        MessageKit.addObserver(MessageTypes.OnDebugInformationOn, OnDebugInformationOn);
        MessageKit.addObserver(MessageTypes.OnDebugInformationOff, OnDebugInformationOff);
        MessageKit.addObserver(MessageTypes.OnBoardLoadFromSaveFinished, OnBoardLoadFromSaveFinished);
        // Refreshes at once so the preview is current whenever the view becomes active.
        RefreshStack();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        MessageKit.removeObserver(MessageTypes.OnBoardInit, Board_OnBoardInit);
        MessageKit<MoveData>.removeObserver(MessageTypes.OnBoardNewMove, Board_OnBoardNewMove);
        MessageKit<TurnState>.removeObserver(MessageTypes.OnTurnStateChanged, InstanceOnOnTurnStateChanged);
        MessageKit.removeObserver(MessageTypes.OnTurnEnd, OnTurnEnd);
        MessageKit<Player>.removeObserver(MessageTypes.OnNextPlayerTurn, OnNextPlayerTurn);
        MessageKit.removeObserver(MessageTypes.OnAnimateStatusUpdate, OnAnimationStateChanged);
        MessageKit.removeObserver(MessageTypes.OnDebugInformationOn, OnDebugInformationOn);
        MessageKit.removeObserver(MessageTypes.OnDebugInformationOff, OnDebugInformationOff);
        MessageKit.removeObserver(MessageTypes.OnBoardLoadFromSaveFinished, OnBoardLoadFromSaveFinished);
    }

    private void OnBoardLoadFromSaveFinished()
    {
        RefreshStack();
    }

    public void PlayerConfirmed()
    {

    }

    public void PlayerCanceled()
    {

    }

    public void OnAnimationStateChanged()
    {
        RefreshStack();
    }

    private void OnDebugInformationOn()
    {
        DebugStackCount.SetActive(true);
    }

    private void OnDebugInformationOff()
    {
        DebugStackCount.SetActive(false);
    }
}
