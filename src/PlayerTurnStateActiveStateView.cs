/*
 * On each turn state change, hides all gObjects during AI or network turns. During a local turn it
 * sets them to ActiveState only for listed states.
 */
using System.Collections.Generic;
using Prime31.MessageKit;
using UnityEngine;

public class PlayerTurnStateActiveStateView : MonoBehaviour
{
    public List<GameObject> gObjects;
    public List<TurnState> AvailableOnTurnState;

    public bool ActiveState = true;

	void Start ()
	{
	    MessageKit<TurnState>.addObserver(MessageTypes.OnTurnStateChanged, InstanceOnOnTurnStateChanged);
	}

    private void InstanceOnOnTurnStateChanged(TurnState state)
    {
        if (GameWorkflow.Instance.CurrentPlayerTurn.IsAi || GameWorkflow.Instance.CurrentPlayerTurn.IsNetworkPlayer)
        {
            SetActive(false);
            return;
        }  
        
        // Unlisted states leave the objects as they are, so they change again only on an AI or
        // network turn or a listed state.
        if (AvailableOnTurnState.Exists(i => i == state))
        {
            SetActive(ActiveState);
        }
    }

    private void SetActive(bool activeState)
    {
        foreach (var gObject in gObjects)
        {
            gObject.SetActive(activeState);
        }
    }
}
