/*
 * Shows one integer from the player's title data as Prefix followed by the value. The text updates
 * on every title-data refresh message. A refresh is requested at start only when an account
 * exists, and the subscription ends when the object is destroyed.
 */
using System.Collections.Generic;
using Prime31.MessageKit;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTitleDataText : MonoBehaviour
{

    public Text Text;
    public string Prefix;
    public string Key;

    void Start()
    {
        MessageKit<Dictionary<string, int>>.addObserver(MessageTypes.OnPlayerTitleDataRefresh, OnGetUserInventory);

        // Without an account, the text keeps its current content until another source posts the
        // message.
        if (GOTNetworkManager.PlayerAccount != null)
            GOTNetworkManager.PlayerAccount.RefreshAllTitleData();
    }

    void OnDestroy()
    {
        MessageKit<Dictionary<string, int>>.removeObserver(MessageTypes.OnPlayerTitleDataRefresh, OnGetUserInventory);
    }

    void OnGetUserInventory(Dictionary<string, int> result)
    {
        // Data without Key, as a new player's, shows 0.
        int value;
        result.TryGetValue(Key, out value);
        Text.text = Prefix + " " + value;
    }
}
