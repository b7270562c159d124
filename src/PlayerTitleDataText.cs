using System.Collections.Generic;
using Prime31.MessageKitNamespace;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows Prefix followed by the title-data value stored under Key, refreshed when
/// PLAYER_TITLE_REFRESHED arrives.
/// </summary>
public class PlayerTitleDataText : MonoBehaviour
{

    public Text Text;
    public string Prefix;
    public string Key;

    void Start()
    {
        MessageKit<Dictionary<string, int>>.addObserver(MessageTypes.OnPlayerTitleDataRefresh, OnGetUserInventory);

        if (GOTNetworkManager.PlayerAccount != null)
            GOTNetworkManager.PlayerAccount.RefreshAllTitleData();
    }

    void OnGetUserInventory(Dictionary<string, int> result)
    {
        // Throws KeyNotFoundException if the refreshed data has no Key.
        Text.text = Prefix + " " + result[Key];
    }
}
