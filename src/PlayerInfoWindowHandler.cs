/*
 * Shows a greeting with the player's name. When online at start, the container is shown. Otherwise
 * it is hidden and the handler subscribes to GOTNetworkManager.OnPlayerAccountInvoReceived, and
 * OnDisable unsubscribes. Update rewrites the greeting every frame from PlayerAccount's display
 * name, which replaces the username written by the event handler.
 */
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoWindowHandler : ExtendedMonoBehaviour {
    public GameObject Container;
    public Text PlayerName;

    public bool active;

    protected override void Start ()
    {
        base.Start();
        if (GOTNetworkManager.IsOnline)
        {
            Container.SetActive(true);
        }
        else
        {
            Container.SetActive(false);
            GOTNetworkManager.OnPlayerAccountInvoReceived += GOTNetworkManager_OnPlayerAccountInfoReceived;
        }
    }

    protected override void Update()
    {
        base.Update();
        UpdatePlayerName();
    }

    private void GOTNetworkManager_OnPlayerAccountInfoReceived(GetAccountInfoResult result)
    {
        // Visibility after the account info arrives follows the inspector field active, not the
        // online state.
        Container.SetActive(active);
        print("### " + result.AccountInfo.Username);
        if (GOTNetworkManager.PlayerAccount != null)
        {
            PlayerName.text = "Hello " + result.AccountInfo.Username;
        }
    }

    void UpdatePlayerName()
    {
        if (GOTNetworkManager.PlayerAccount != null)
        {
            // Runs every frame while an account exists.
            PlayerName.text = "Hello " + GOTNetworkManager.PlayerAccount.Remote.TitleInfo.DisplayName;
        }
    }

    private void OnDisable()
    {
        GOTNetworkManager.OnPlayerAccountInvoReceived -= GOTNetworkManager_OnPlayerAccountInfoReceived;
    }
}
