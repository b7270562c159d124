/*
 * Wraps a game-service connection held in the UM_GameServiceManager singleton and links the
 * signed-in player to a PlayFab account. Start connects when AutoConnect is set. OnEnable attaches
 * handlers to the singleton's static connect and disconnect events, and OnDisable removes them. On
 * connect, if GOTNetworkManager reports online, the Google auth token from GooglePlayManager is
 * sent to PlayFab for linking. LoginResult waits for account info and then, five seconds later,
 * sets the username from the game-service player.
 */
using PlayFab;
using UnityEngine;

public class GameServiceManager : MonoBehaviour
{
	public bool AutoConnect;
	/// <summary>
	/// Unity calls OnEnable before Start, so the event handlers are already attached when
	/// AutoConnect starts a connection.
	/// </summary>
	void Start()
	{
		if (AutoConnect)
			Connect();

	}

    public bool IsConnected
    {
        get
        {
            // Any state other than CONNECTED, including one still in progress, reads as not
            // connected.
            return SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED;
        }
    }

	public void ConnectToGameCentre()
	{
		Connect();
	}

	public static void Connect()
	{
	
		SA_Singleton<UM_GameServiceManager>.Instance.Connect();
	}
	
	public static void Disconnect()
	{
		SA_Singleton<UM_GameServiceManager>.Instance.Disconnect();
	}
	
	public void ShowLeaderbord()
	{
		SocialManager.ShowLeaderboard(LeaderboardType.BestChallenger1);
	}
	
	public void ShowAchievements()
	{
		SocialManager.ShowAchievements();
	}


	
	void OnEnable()
	{
		// Each subscription is removed in OnDisable, so a disabled or destroyed object stops
		// receiving these static events.
		UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected; 
		UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected; 
	}
	
	void OnDisable()
	{
		UM_GameServiceManager.OnPlayerConnected -= OnPlayerConnected;
		UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
    }
    void OnPlayerDisconnected()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("[GameServiceManager]: Player disconnected from Game Service");
        }
    }

    void OnPlayerConnected()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("[GameServiceManager]: Player connected to Game Service");
        }

        // When offline, the connection is only logged and no account link is attempted.
        if (GOTNetworkManager.IsOnline)
        {

            PlayFabClientAPI.LinkGoogleAccount(new PlayFab.ClientModels.LinkGoogleAccountRequest { AccessToken = SA_Singleton<GooglePlayManager>.Instance.loadedAuthToken}, LinkGoogleAccount, GOTNetworkManager.OnPlayFabError, null);
        }
    }

    private static void LinkGameCenterResponse(PlayFab.ClientModels.LinkGameCenterAccountResult result)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("[GameServiceManager]: Player linked Game Center account");
        }
    }

    private static void LinkGoogleAccount(PlayFab.ClientModels.LinkGoogleAccountResult result)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("[GameServiceManager]: Player linked Game Center account");
        }
    }

    private void LoginResult(PlayFab.ClientModels.LoginResult result)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("[GameServiceManager]: Player login via Game Center");
        }

        // The handler is attached before the result is passed on, so it is already in place when
        // account info arrives.
        GOTNetworkManager.OnPlayerAccountInvoReceived += OnAcountInfoRecieved;
        GOTNetworkManager.OnLoginSuccess(result);
    }

    private void OnAcountInfoRecieved(PlayFab.ClientModels.GetAccountInfoResult result)
    {
        // Invoke finds ChangeUsername by its string name. The handler then detaches itself, so
        // each subscription schedules the rename only once.
        Invoke("ChangeUsername", 5f);
        GOTNetworkManager.OnPlayerAccountInvoReceived -= OnAcountInfoRecieved;
    }

    private void ChangeUsername()
    {
        GOTNetworkManager.PlayerAccount.UpdateUserNameWithoutEvent(SA_Singleton<UM_GameServiceManager>.Instance.Player.Name);
    }
}
