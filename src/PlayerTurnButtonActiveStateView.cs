/*
 * On every turn state change, the Button becomes interactable only during a local human's turn and
 * only for states listed in AvailableOnTurnState. An empty list keeps it disabled.
 */
using System.Collections.Generic;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTurnButtonActiveStateView : MonoBehaviour
{
    public List<TurnState> AvailableOnTurnState;

    private Button _button;

    void Start()
    {
        // The Button is fetched before the observer is registered because the handler uses it.
        _button = GetComponent<Button>();
        MessageKit<TurnState>.addObserver(MessageTypes.OnTurnStateChanged, InstanceOnOnTurnStateChanged);
    }

    private void InstanceOnOnTurnStateChanged(TurnState state)
    {
        if (GameWorkflow.Instance.CurrentPlayerTurn.IsAi || GameWorkflow.Instance.CurrentPlayerTurn.IsNetworkPlayer)
        {
            _button.interactable = false;
            return;
        }
        _button.interactable = AvailableOnTurnState.Exists(i => i == state);
    }
}
