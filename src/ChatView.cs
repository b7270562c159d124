/*
 * Passes quick-chat message ids to every PlayerTurnView in a network game. On Start it replays the
 * latest message in the current challenge once, tagged with the opponent's id. SendChatMessage
 * records an outgoing id with the challenge and sends it to the views tagged with the local
 * player's id. Both paths build a dictionary with "actorId" and "messageId" keys and hand the same
 * instance to each view in turnViews order.
 */
using UnityEngine;

public class ChatView : MonoBehaviour
{
    public PlayerTurnView[] turnViews;

    void Start()
    {
        ChallangeRequest challange = GOTNetworkManager.ChallangeManager.CurrentChallange;
        if (challange != null)
        {
            if (challange.AnyMessageAvailable)
            {
                int lastPlayerMsgId = challange.GetLastMessageId(false);
                // -1 means the challenge has no message to replay, so the views get no call.
                if (lastPlayerMsgId != -1)
                {
                    var dict = new System.Collections.Generic.Dictionary<string, int>();
                    // The actor is the first entry in Players whose id differs from the local
                    // player's id.
                    dict.Add("actorId", Singleton<GameWorkflow>.Instance.Players.Find(i => i.PlayerId != Singleton<GameWorkflow>.Instance.MyPlayer.PlayerId).PlayerId);
                    dict.Add("messageId", lastPlayerMsgId);

                    foreach (var item in turnViews)
                        item.OnRecievedNetworkMessageFromPlayer(dict);
                }
            }
        }
    }

    void Update()
    {
    }

    public void SendChatMessage(int id)
    {
        // Outside a network game nothing is recorded and no view is told.
        if (!GOTNetworkManager.IsNetworkGameActive)
            return;
        if (GOTNetworkManager.ChallangeManager.CurrentChallange != null)
        {
            GOTNetworkManager.ChallangeManager.CurrentChallange.SentMessage(id);
        }

        // The views are told even when there is no current challenge.
        var dict = new System.Collections.Generic.Dictionary<string, int>();
        dict.Add("actorId", Singleton<GameWorkflow>.Instance.MyPlayer.PlayerId);
        dict.Add("messageId", id);

        foreach (var item in turnViews)
            item.OnRecievedNetworkMessageFromPlayer(dict);
    }

    /// <summary>
    /// Ids 0 to 7 map to fixed phrases, and any other id gives an empty string.
    /// </summary>
    private string MsgIdToText(int id)
    {
        switch (id)
        {
            case 0:
                return "Noob!";
            case 1:
                return "Play already!";
            case 2:
                return "Hello";
            case 3:
                return "What happened?";
            case 4:
                return "wait";
            case 5:
                return "Good job";
            case 6:
                return "I don't know";
            case 7:
                return "Thanks";
            default:
                return string.Empty;
        }
    }

    void OnEnable()
    {
        // This deactivates the object each time it is enabled while no network game is active.
        if (!GOTNetworkManager.IsNetworkGameActive)
            gameObject.SetActive(false);
    }
}
