/*
 * Runs the action history strip as a list of ActionHistoryButton entries in myGrid, oldest first.
 * Each spawn coroutine first starts removing the oldest entry when there are four or more. It then
 * closes all entries, waits 0.5 s, instantiates the prefab into the grid and initialises it with
 * its list index. RemoveButton animates all entries, moves the oldest to grid2, destroys it after
 * a delay and renumbers the remaining ids. When a new player turn starts, entries created during
 * that player's previous turn are removed from the front. Entries report hover through
 * OnChildOpened and OnChildClosed.
 */
using System.Collections;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using GameBoard.Logic;
using GameBoard.Logic.Areas;
using Prime31.MessageKit;

/// <summary>
/// Cast to int and written into each entry's Animator "state" parameter, so the order of the values
/// matters.
/// </summary>
public enum HistoryBtnState
{
    idle,
    open,
    close,
    slide,
    slideBack,
    move
}

public class ActionsHistoryView : MonoBehaviour
{
    public GridLayoutGroup myGrid, grid2;
    public GameObject buttonPrefab, ButtonContinueGameObject;
    private List<ActionHistoryButton> myButtons;
    /// <summary>
    /// Set in Start.
    /// </summary>
    public static ActionsHistoryView instance;

    public UI.ModalWindows.CollectedMineralsModalWindow mineralsWindow;

    // Use this for initialization
    void Start()
    {
        instance = this;
        // The list is created before the observer is registered because OnNextPlayerTurn reads its
        // Count.
        myButtons = new List<ActionHistoryButton>();
        MessageKit<Player>.addObserver(MessageTypes.OnNextPlayerTurn, OnNextPlayerTurn);
    }

    private void OnNextPlayerTurn(Player p)
    {
        if (myButtons.Count > 0)
            StartCoroutine(ClearOldButtons(p));
    }

    /// <summary>
    /// Each removal is awaited, so entries leave one at a time. The loop stops at the first entry
    /// created on another player's turn. With entries recorded on turns of players 1, 1, 2, a new
    /// turn for player 1 removes the first two.
    /// </summary>
    IEnumerator ClearOldButtons(Player p)
    {
        while (myButtons.Count > 0 && myButtons[0].myPlayerID == p.PlayerId)
            yield return StartCoroutine(RemoveButton());
    }

    #region Spawners

    /// <summary>
    /// With four entries or more, the oldest is removed first. The 0.6 s wait covers RemoveButton's 0.5 s
    /// close plus its 0.1 s move, so the new entry lands after the shift.
    /// </summary>
    public IEnumerator SpawnButtonArea(IArea a, int r)
    {
        if (myButtons.Count >= 4)
        {
            StartCoroutine(RemoveButton());
            yield return new WaitForSeconds(0.6f);
        }

        foreach (ActionHistoryButton bt in myButtons)
        {
            bt.isOpened = false;
            bt.SetState(HistoryBtnState.close);
        }

        yield return new WaitForSeconds(0.5f);

        // SetParent with worldPositionStays false lets the grid layout place the entry, and the
        // scale is reset to one.
        ActionHistoryButton b = Instantiate(buttonPrefab).GetComponent<ActionHistoryButton>();
        b.transform.SetParent(myGrid.transform, false);
        b.transform.localScale = Vector3.one;
        myButtons.Add(b);
        // The entry is added before Initialise, so Count - 1 is its own index.
        b.Initialise(a, r, this, (myButtons.Count - 1));
    }

    public IEnumerator SpawnButtonExmitter(GridCell cell)
    {
        // Cells without an emissary give no entry. The player is the emissary's owner.
        if (cell.CurrentTileSide == null || cell.CurrentTileSide.EmissarySlot == null || cell.CurrentTileSide.EmissarySlot.Emissary == null) yield break;
        int playerId = cell.CurrentTileSide.EmissarySlot.Emissary.Player.PlayerId;

        if (myButtons.Count >= 4)
        {
            StartCoroutine(RemoveButton());
            yield return new WaitForSeconds(0.6f);
        }

        foreach (ActionHistoryButton bt in myButtons)
        {
            bt.isOpened = false;
            bt.SetState(HistoryBtnState.close);
        }

        yield return new WaitForSeconds(0.5f);

        ActionHistoryButton b = Instantiate(buttonPrefab).GetComponent<ActionHistoryButton>();
        b.transform.SetParent(myGrid.transform, false);
        b.transform.localScale = Vector3.one;
        myButtons.Add(b);
        b.Initialise(playerId, cell, this, (myButtons.Count - 1));
    }

    public IEnumerator SpawnButtonMinerals(int num, int playerID)
    {
        if (myButtons.Count >= 4)
        {
            StartCoroutine(RemoveButton());
            yield return new WaitForSeconds(0.6f);
        }

        foreach (ActionHistoryButton bt in myButtons)
        {
            bt.isOpened = false;
            bt.SetState(HistoryBtnState.close);
        }

        yield return new WaitForSeconds(0.5f);

        ActionHistoryButton b = Instantiate(buttonPrefab).GetComponent<ActionHistoryButton>();
        b.transform.SetParent(myGrid.transform, false);
        b.transform.localScale = Vector3.one;
        myButtons.Add(b);
        b.Initialise(num, playerID, this, (myButtons.Count - 1), mineralsWindow);
    }

    #endregion

    #region Remove

    IEnumerator RemoveButton()
    {
        // Spawns start RemoveButton without waiting for it, so several can run at once. For that
        // reason the count is checked again after each wait.
        if (myButtons.Count == 0) yield break;

        foreach (ActionHistoryButton b in myButtons)
        {
            b.isOpened = false;
            b.SetState(HistoryBtnState.close);
        }
        yield return new WaitForSeconds(0.5f);

        foreach (ActionHistoryButton b in myButtons)
            b.SetState(HistoryBtnState.move);

        if (myButtons.Count == 0) yield break;

        // Moving the oldest entry to grid2 takes it out of myGrid's layout, so the remaining
        // entries shift.
        myButtons[0].transform.SetParent(grid2.transform, false);

        yield return new WaitForSeconds(0.1f);

        foreach (ActionHistoryButton b in myButtons)
            b.SetState(HistoryBtnState.idle);

        if (myButtons.Count == 0) yield break;

        // The object is destroyed 0.5 s later, but it leaves the list at once.
        Destroy(myButtons[0].gameObject, 0.5f);
        myButtons.RemoveAt(0);

        int i = 0;

        // Ids are renumbered to match indices, so after index 0 is removed, ids 1, 2, 3 become 0,
        // 1, 2.
        foreach (ActionHistoryButton b in myButtons)
        {
            b.id = i; i++;
        }
    }
    #endregion

    #region OnAction
    /// <summary>
    /// A separate coroutine runs for each cell, and each does its own wait and removal check.
    /// </summary>
    public void OnExmitterAction(IEnumerable<GridCell> cells)
    {
        foreach (GridCell cell in cells)
            StartCoroutine(SpawnButtonExmitter(cell));
    }
    #endregion

    #region OpenCloseButtons
    /// <summary>
    /// Entries after id slide aside and entries before it close. The opened entry's own state is
    /// set by the caller.
    /// </summary>
    public void OnChildOpened(int id)
    {
        for (int i = (id + 1); i < myButtons.Count; i++)
        {
            myButtons[i].isOpened = false;
            myButtons[i].SetState(HistoryBtnState.slide);
        }

        for (int i = (id - 1); i >= 0; i--)
        {
            myButtons[i].isOpened = false;
            myButtons[i].SetState(HistoryBtnState.close);
        }
    }

    /// <summary>
    /// Only later entries slide back; earlier ones were already closed by OnChildOpened.
    /// </summary>
    public void OnChildClosed(int id)
    {
        for (int i = (id + 1); i < myButtons.Count; i++)
        {
            myButtons[i].isOpened = false;
            myButtons[i].SetState(HistoryBtnState.slideBack);
        }
    }
    #endregion
}
