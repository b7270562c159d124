/*
 * Highlights one of three status objects for the current turn phase, switching whenever the turn
 * state changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31.MessageKit;
using Tools;


public class TurnStatusView : MonoBehaviour, ITapAndHoldTrigger
{
    public GameObject State1;
    public GameObject State2;
    public GameObject State3;

    private int stateIndex = 1;
    void Start()
    {
        MessageKit<TurnState>.addObserver(MessageTypes.OnTurnStateChanged, InstanceOnOnTurnStateChanged);
    }

    /// <summary>
    /// CollectMinerals selects State1, AddTileToBoard selects State2, and Action or TradeOutpost
    /// selects State3. Any other state leaves the current highlight unchanged.
    /// </summary>
    void InstanceOnOnTurnStateChanged(TurnState state)
    {
        switch (state)
        {
            case TurnState.CollectMinerals:
                stateIndex = 1;
                ActiveState(State1);
                break;
            case TurnState.AddTileToBoard:
                stateIndex = 2;
                ActiveState(State2);
                break;
            case TurnState.Action:
            case TurnState.TradeOutpost:
                stateIndex = 3;
                ActiveState(State3);
                break;
        }
    }

    /// <summary>
    /// Deactivates every object other than the chosen one before activating it, so exactly one
    /// stays on.
    /// </summary>
    private void ActiveState(GameObject currentState)
    {
        if (State1 != currentState)
        {
            State1.SetActive(false);
        }

        if (State2 != currentState)
        {
            State2.SetActive(false);
        }

        if (State3 != currentState)
        {
            State3.SetActive(false);
        }

        currentState.SetActive(true);
    }


    public void ShowInformationWindow()
    {
        GoTrianLog.LogError("Ktoś wszedł do TurnStatusView");
        throw new System.Exception();
    }

    public void HideInformationWindow()
    {
        // Closes the tap-and-hold modal through UIManager.
        Singleton<UIManager>.Instance._HideModalWindow(ModalWindowType.TapAndHold);
    }

    public void ReturnWhenHide()
    {
    }
}
