/*
 * On each next player turn, sets the wait message and shows or hides GObject. Active is applied
 * when the current player is AI or networked, and !Active for a local player. Both translated
 * texts are looked up once in Awake.
 */
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTurnActiveStateView : MonoBehaviour
{
    public GameObject GObject;
    public bool Active;
    public Text Text;

    private string _aiInformationText;
    private string _networkPlayerinformationText;

    void Awake()
    {
        _aiInformationText = Translate.GetTranslate("GAME_WAIT_FOR_AI");
        _networkPlayerinformationText = Translate.GetTranslate("GAME_WAIT_FOR_NETWORK_PLAYER");
    }

    void Start()
    {
        MessageKit<Player>.addObserver(MessageTypes.OnNextPlayerTurn, InstanceOnOnNextPlayerTurn);
    }

    private void InstanceOnOnNextPlayerTurn(Player currentPlayer)
    {
        if (currentPlayer.IsAi)
        {
            Text.text = _aiInformationText;
        }

        // A player marked both AI and networked gets the network text, since it is written last.
        // For a local player the text is left as it was.
        if (currentPlayer.IsNetworkPlayer)
        {
            Text.text = _networkPlayerinformationText;
        }

        if (currentPlayer.IsAi || currentPlayer.IsNetworkPlayer)
        {
            GObject.SetActive(Active);
        }
        else
        {
            GObject.SetActive(!Active);
        }
    }
}
