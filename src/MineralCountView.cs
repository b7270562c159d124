/*
 * Shows the current player's mineral count in a UI text and redraws it whenever the turn state
 * changes or a new player's turn begins. Start subscribes both handlers and OnDestroy unsubscribes
 * the same pair.
 */
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

public class MineralCountView : MonoBehaviour
{
    public Text CountText;

    private Player _currentPlayer;

    private void Start()
    {
        MessageKit<TurnState>.addObserver(MessageTypes.OnTurnStateChanged, InstanceOnOnTurnStateChanged);
        MessageKit<Player>.addObserver(MessageTypes.OnNextPlayerTurn, InstanceOnOnNextPlayerTurn);

        // Start only records the player and does not draw the text, so the count first appears
        // when one of the two messages arrives.
        _currentPlayer = Singleton<GameWorkflow>.Instance.CurrentPlayerTurn;
    }

    private void OnDestroy()
    {
        MessageKit<TurnState>.removeObserver(MessageTypes.OnTurnStateChanged, InstanceOnOnTurnStateChanged);
        MessageKit<Player>.removeObserver(MessageTypes.OnNextPlayerTurn, InstanceOnOnNextPlayerTurn);
    }

    private void InstanceOnOnNextPlayerTurn(Player currentPlayer)
    {
        // The new player is stored before refreshing, so the text shows their count and not the
        // previous player's.
        _currentPlayer = currentPlayer;

        Refresh();
    }

    private void InstanceOnOnTurnStateChanged(TurnState state)
    {
        Refresh();
    }

    private void Refresh()
    {
        CountText.text = _currentPlayer.MineralsCount.ToString();
    }
}
