/*
 * Shows one virtual currency balance as Prefix followed by the amount. The text updates on every
 * inventory message while the object lives. A refresh is requested at start only when an economy
 * exists.
 */
using Prime31.MessageKit;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInventoryText : MonoBehaviour {

    public Text Text;
    public string Prefix;
    public string Key;

    void Start()
    {
        MessageKit<GetUserInventoryResult>.addObserver(MessageTypes.OnGetUserInventory, OnGetUserInventory);

        if(GOTNetworkManager.Economy != null)
            GOTNetworkManager.Economy.RefreshUserInventory();
    }

    void OnDestroy()
    {
        MessageKit<GetUserInventoryResult>.removeObserver(MessageTypes.OnGetUserInventory, OnGetUserInventory);
    }

    void OnGetUserInventory(GetUserInventoryResult result)
    {
        Text.text = Prefix +" "+ result.VirtualCurrency[Key];
    }
}
