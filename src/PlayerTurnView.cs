/*
 * Shows one seat in the in-game turn bar, tied to the player whose PlayerId matches the Inspector
 * value; if no current player has that id, the object deactivates itself. Start subscribes to
 * turn, score, chat and clear events, and OnDestroy removes them. The seat highlights itself when
 * its player is current, refreshes the score on score, round-end and clear events, loads the
 * avatar once addon items exist, and shows preset chat phrases for a few seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Prime31.MessageKit;
using Prime31.ZestKit;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTurnView : MonoBehaviour, ITapAndHoldTrigger
{
    public int PlayerId;
    private Player _player;

    public GameObject SelectiveObject;
    public GameObject HumanPlayerObject;
    public GameObject chatObj;
    public Text ScoreText;
    public Image EmissaryBackground;
    public Image Avatar;

    private int _scoreOnTurn;

    // Use this for initialization
    void Start () {
        if (GameWorkflow.Instance.Players.Exists(i => i.PlayerId == PlayerId)) 
        {
            MessageKit<Player>.addObserver(MessageTypes.OnNextPlayerTurn, InstanceOnOnNextPlayerTurn);
            MessageKit.addObserver(MessageTypes.OnScoreRefresh, InstanceOnOnScoreRefresh);
            MessageKit.addObserver(MessageTypes.OnAllPlayersTurnEnd, Instance_OnAllPlayersTurnEnd);
            MessageKit<Dictionary<string, int>>.addObserver(MessageTypes.OnRecievedMessageFromPlayer, OnRecievedNetworkMessageFromPlayer);
            MessageKit.addObserver(MessageTypes.OnClearLevel4,OnClearLevel4);

            _player = GameWorkflow.Instance.Players.Find(i => i.PlayerId == PlayerId);
            EmissaryBackground.color = _player.Color;

            // The emissary sprite is indexed by PlayerId itself, while avatar lookups below use
            // PlayerId - 1.
            EmissaryBackground.sprite = AddonManager.Instance.emissaryForeground[PlayerId];

            StartCoroutine(GetAvatar());

            // The seat takes its player's position in Players, so the bar follows turn order; the
            // first seat starts highlighted.
            transform.SetSiblingIndex(GameWorkflow.Instance.Players.FindIndex(i => i.PlayerId == PlayerId));
            if (transform.GetSiblingIndex() == 0)
            {
                SelectiveObject.SetActive(true);
            }

            if (!_player.IsAi)
            {
                HumanPlayerObject.SetActive(true);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        MessageKit<Player>.removeObserver(MessageTypes.OnNextPlayerTurn, InstanceOnOnNextPlayerTurn);
        MessageKit.removeObserver(MessageTypes.OnScoreRefresh, InstanceOnOnScoreRefresh);
        MessageKit.removeObserver(MessageTypes.OnAllPlayersTurnEnd, Instance_OnAllPlayersTurnEnd);
        MessageKit<Dictionary<string, int>>.removeObserver(MessageTypes.OnRecievedMessageFromPlayer, OnRecievedNetworkMessageFromPlayer);
        MessageKit.removeObserver(MessageTypes.OnClearLevel4,OnClearLevel4);
    }

    /// <summary>
    /// Polls every 0.3 s until addon items are loaded. The avatar id comes from the current
    /// challenge if there is one, otherwise from the game configuration; both are read at PlayerId
    /// - 1, matching the 1-based numbering DelayedStartGame assigns.
    /// </summary>
    IEnumerator GetAvatar()
    {
        while(AddonManager.Instance.Items.Count == 0)
        {
            yield return new WaitForSeconds(0.3f);
        }
        AddonItem avatar = null;
        if (GOTNetworkManager.ChallangeManager != null && GOTNetworkManager.ChallangeManager.CurrentChallange != null)
        {
            avatar = AddonManager.Instance.Items.Find(i => i.Id == GOTNetworkManager.ChallangeManager.CurrentChallange.Players[PlayerId - 1].AvatarId);
        }
        else
        {
            avatar = AddonManager.Instance.Items.Find(i => i.Id == GameWorkflow.Configuration.Players[PlayerId - 1].AvatarId);
        }

        if (avatar == null)
        {
            // When the avatar isn't loaded yet during a challenge, it is requested and applied
            // later by OnItemFetched.
            if (GOTNetworkManager.ChallangeManager != null && GOTNetworkManager.ChallangeManager.CurrentChallange != null)
            {
                AddonManager.Instance.GetAvatarByAvatarId(GOTNetworkManager.ChallangeManager.CurrentChallange.Players[PlayerId - 1].AvatarId);
                MessageKit<AddonItem>.addObserver(MessageTypes.OnAddonManagerItemFetched, OnItemFetched);
            }
        }
        else
        {
            Avatar.sprite = avatar.IconSprite;    
        }
        
    }

    private void OnItemFetched(AddonItem i)
    {
        // Every seat hears every fetched item, so only the one matching this seat's avatar id is
        // applied.
        if (i.Id == GOTNetworkManager.ChallangeManager.CurrentChallange.Players[PlayerId - 1].AvatarId)
        {
            Avatar.sprite = i.IconSprite;
        }
    }

    public void OnRecievedNetworkMessageFromPlayer(Dictionary<string, int> parameters)
    {
        // Inactive seats ignore chat. "actorId" selects the sender and "messageId" the phrase.
        if(!gameObject.activeSelf) return;

        var player = GameWorkflow.Instance.Players.Find(i => i.PlayerId == parameters["actorId"]);
        if (player == _player)
        {
            StartCoroutine(ShowMessage(parameters["messageId"]));
        }
    }

    private IEnumerator ShowMessage(int msgId)
    {
        // The bubble scales in over 0.3 s and stays for 5 s. It then scales out over 0.3 s, and
        // the 0.4 s wait lets that finish before the bubble is hidden.
        chatObj.SetActive(true);
        chatObj.transform.ZKlocalScaleTo(Vector3.one, 0.3f).start();
        chatObj.transform.GetChild(2).GetComponent<Text>().text = MsgIdToText(msgId);
        yield return new WaitForSeconds(5f);
        chatObj.transform.ZKlocalScaleTo(Vector3.zero, 0.3f).start();
        yield return new WaitForSeconds(0.4f);
        chatObj.SetActive(false);
    }

    string MsgIdToText(int id)
    {
        switch(id)
        {
            // Ids outside 0–7 show an empty bubble.
            default:
                return string.Empty;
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
        }
    }

	private void InstanceOnOnScoreRefresh()
	{
		// A game reloaded in place seats new players.
		_player = GameWorkflow.Instance.Players.Find(i => i.PlayerId == PlayerId);
		ScoreText.text = _player.TotalScore.ToString();
		// Also re-evaluates the highlight against the current player, so a reload restores the
		// right seat.
		InstanceOnOnNextPlayerTurn(Player.GetCurrent());
	}

    void InstanceOnOnNextPlayerTurn(Player currentPlayer)
    {
        SelectiveObject.SetActive(currentPlayer.PlayerId == PlayerId);
    }

    /// <summary>
    /// Round end and clear (OnClearLevel4) only refresh the score and highlight.
    /// </summary>
    private void Instance_OnAllPlayersTurnEnd()
    {
        InstanceOnOnScoreRefresh();
    }

    public void ShowInformationWindow()
    {
        // Information opens the GameOver panel, and HideInformationWindow switches back to
        // GamePlay.
        UIManager.Instance._SwitchPanelTo(PanelType.GameOver);
    }

    public void HideInformationWindow()
    {
        UIManager.Instance._SwitchPanelTo(PanelType.GamePlay);
    }

    public void ReturnWhenHide()
    {
    }

    private void OnClearLevel4()
    {
        InstanceOnOnScoreRefresh();
    }
}
