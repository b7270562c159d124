/*
 * Connects the game to PlayFab and holds the session objects that other code reads statically. On
 * start it signs in by Android device id and creates an account if needed; LoginToNetwork signs in
 * with a username and password instead. Both paths end in OnLoginSuccess, which requests account
 * info and the cloud script URL, creates the ChallangeManager, links the device and stores the
 * credentials. Account info creates PlayerAccount and Economy and schedules a title data refresh
 * each minute. Failures from most requests go to OnPlayFabError, and Unity's per-frame and
 * scene-load callbacks are forwarded to the ChallangeManager once it exists.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using GameBoard;
using Prime31;
using Prime31.MessageKit;
using Tools;

public class GOTNetworkManager : Singleton<GOTNetworkManager>
{
    //PlayFab ids
    public string TitleId = "YOUR_PLAYFAB_TITLE_ID";
    /// <summary>
    /// Set to true only when the cloud script URL callback runs.
    /// </summary>
    public static bool CloudScriptUrlRecieved = false;
    /// <summary>
    /// Credentials held from LoginToNetwork until SaveLoginData stores and clears them; the
    /// device-id login at start leaves them empty, so nothing is stored.
    /// </summary>
    private static string _usernamUsedInLogin;
    private static string _passwordUsedInLogin;

    //Players Account Information
    ///////////////////////////////////////////////
    public static NetworkAccount PlayerAccount { get; protected set; }
    /// <summary>
    /// NetworkGame is only declared here; no method in this class assigns it.
    /// </summary>
    public static NetworkGame NetworkGame { get; private set; }
    /// <summary>
    /// Created anew on every successful login, so a second login replaces the manager and its
    /// current challenge.
    /// </summary>
    public static ChallangeManager ChallangeManager { get; private set; }
    public static NetworkEconomy Economy {get; private set;}

    //Events
    //////////////////////////////////////////////////
    public delegate void PlayerRegisterSuccess(RegisterPlayFabUserResult result);
    public static event PlayerRegisterSuccess OnPlayerRegisterSuccess;
    public delegate void PlayerLoginSuccess(LoginResult result);
    public static event PlayerLoginSuccess OnPlayerLoginSuccess;
    public delegate void NetworkError(PlayFabError error);
    public static event NetworkError OnNetworkError;
    public delegate void PlayFabCloudScriptUrl(GetCloudScriptUrlResult result);
    public static event PlayFabCloudScriptUrl OnPlayFabCloudScriptUrlReceived;
    public delegate void PlayFabPlayerAccountInfo(GetAccountInfoResult result);
    public static event PlayFabPlayerAccountInfo OnPlayerAccountInvoReceived;

    //Variables
    /////////////////////////////////////////////////
    private static uint length;
    private static byte[] ticket = new byte[1024];

    //Getters
    ///////////////////////////////////////////////
    public static bool IsOnline{
        get{
            // Online means account info has arrived, not merely that login succeeded;
            // PlayerAccount stays null in between.
            return PlayerAccount != null;
        }
    }
    public static bool IsNetworkGameActive{
        get{
            return ChallangeManager != null && ChallangeManager.CurrentChallange != null;
        }
    }

    //Methods
    //////////////////////////////////////////////
    // Use this for initialization
    protected override void Awake ()
    {
        // Runs before Start, so the title id is set before the first login request goes out.
        PlayFabSettings.TitleId = TitleId;
    }

    protected override void Start(){
        base.Start ();
        // With CreateAccount set, a device with no account gets one on the spot; success then
        // takes the same OnLoginSuccess path as a password login.
        PlayFabClientAPI.LoginWithAndroidDeviceID (new LoginWithAndroidDeviceIDRequest () {
            CreateAccount = true,
            AndroidDevice = SystemInfo.deviceModel,
            AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
            TitleId = TitleId,
            OS = SystemInfo.operatingSystem
        }, OnLoginSuccess, OnPlayFabError);
    }

    /// <summary>
    /// A scene load has cleared the message tables: the account and the options listen again, and
    /// the challenge manager hears of the load.
    /// </summary>
    void OnLevelWasLoaded(int level){
        GameOptions.ObserveChallenges ();
        if (PlayerAccount != null) {
            PlayerAccount.ObserveMatchmaking ();
        }
        if (ChallangeManager != null) {
            ChallangeManager.OnLevelWasLoaded (level);
        }
    }

    protected override void Update(){
        if (ChallangeManager != null) {
            // The manager only gets per-frame updates after a login has created it.
            ChallangeManager.Update ();
        }
    }


    public static void RegisterPlayer(string email, string password, string username){
        // The username doubles as the display name. Success only raises OnPlayerRegisterSuccess;
        // it does not log the player in.
        PlayFabClientAPI.RegisterPlayFabUser(new RegisterPlayFabUserRequest{
            Email = email,
            Password = password,
            Username = username,
            TitleId = Instance.TitleId,
            DisplayName = username
        }, OnUserRegisterSuccess, OnPlayFabError);
    }

    public static void LoginToNetwork(string username, string password){
        if (Debug.isDebugBuild) {
            GoTrianLog.Log ("[GOTNetworkManager]: Start login username: " + username);
        }
        // Stored so SaveLoginData can keep them once the login succeeds.
        _usernamUsedInLogin = username;
        _passwordUsedInLogin = password;
        LoginWithPlayFabRequest request = new LoginWithPlayFabRequest () {
            Username = username,
            Password = password,
            TitleId = Instance.TitleId
        };

        // Both callbacks send an analytics event first, then hand on to the shared success and
        // error handlers.
        PlayFabClientAPI.LoginWithPlayFab (request, (LoginResult result) => {
            UnityEngine.Analytics.Analytics.CustomEvent("loginSuccessfull", new Dictionary<string, object>());
            OnLoginSuccess(result);
        }, (PlayFabError error) => {
            Dictionary<string, object> hash = new Dictionary<string, object>{
                { "username", username },
                { "error", error.ErrorMessage }
            };
            UnityEngine.Analytics.Analytics.CustomEvent("loginFail", hash);
            OnPlayFabError(error);
        });

    }

    /// <summary>
    /// The success handler does nothing with the result; only failures have an effect, through
    /// OnPlayFabError.
    /// </summary>
    public static void TriggerFunction(string actionId, object parameters = null){
        PlayFabClientAPI.RunCloudScript (new RunCloudScriptRequest () {
            ActionId = actionId,
            Params = parameters
        }, OnTriggerFunctionOnCloudServer, OnPlayFabError);
    }

    public static void TriggerFunctionWithoutPlayFabError(string actionId, object parameters = null){
        // No error callback is passed, so a failure here skips OnPlayFabError and its MessageKit
        // post and event.
        PlayFabClientAPI.RunCloudScript (new RunCloudScriptRequest () {
            ActionId = actionId,
            Params = parameters
        }, OnTriggerFunctionOnCloudServer, null);
    }

    private static void GetAccuntData(string playFabId){
        PlayFabClientAPI.GetAccountInfo (new GetAccountInfoRequest () {
            PlayFabId = playFabId
        }, OnAccountInfoSuccess, OnPlayFabError);
    }

    private static void GetCoudScriptUrl(){
        PlayFabClientAPI.GetCloudScriptUrl (new GetCloudScriptUrlRequest () {
            Testing = true,
            Version = 1
        }, OnPlayFabCloudScriptUrlRecieved, OnPlayFabError);
    }

    public static void CheckUserOnlineStatus(string playFabId){
        PlayFabClientAPI.GetUserCombinedInfo (new GetUserCombinedInfoRequest () {
            PlayFabId = playFabId,
            GetReadOnlyData = false,
            GetAccountInfo = false,
            GetInventory = false,
            GetVirtualCurrency = false
        }, result => {
            // A player without this key gets no post at all, neither online nor offline.
            if(!result.Data.ContainsKey("LastOnlineOperation")){
                return;
            }

            // Parsed with the configured format and invariant culture; a stored value in another
            // format makes ParseExact throw inside this callback.
            DateTime lastOnlineOperation = DateTime.ParseExact(result.Data["LastOnlineOperation"].Value, Singleton<GameConfiguration>.Instance.DateTimeFormat, CultureInfo.InvariantCulture);
            // A timestamp earlier than five minutes ago counts as offline. Example: stored 12:00
            // and now 12:06 gives offline; now 12:04 gives online. Exactly five minutes counts as
            // online.
            if(DateTime.Compare(lastOnlineOperation, DateTime.UtcNow.AddMinutes(-5)) == -1){
                MessageKit<string>.post(MessageTypes.OnPlayerIsOffline, playFabId);
            }else{
                MessageKit<string>.post(MessageTypes.OnPlayerIsOnline, playFabId);
            }
        }, OnPlayFabError);
    }

    //Events
    //////////////////////////////////////////////////////////////////
    private static void OnUserRegisterSuccess(RegisterPlayFabUserResult result){
        if (OnPlayerRegisterSuccess != null) {
            OnPlayerRegisterSuccess (result);
        }
    }

    public static void OnLoginSuccess(LoginResult result){
        if (Debug.isDebugBuild) {
            GoTrianLog.Log ("[GOTNetworkManager]: login successfull");
        }

        // Subscribers hear of the login before the follow-up requests are sent.
        if (OnPlayerLoginSuccess != null) {
            OnPlayerLoginSuccess (result);
        }
        // PlayerAccount is only set later, when this account info request answers.
        GetAccuntData (result.PlayFabId);
        GetCoudScriptUrl ();
        // The manager exists right after login, before PlayerAccount, so its code cannot rely on
        // IsOnline at this point.
        ChallangeManager = new ChallangeManager ();
        LinkedDeviceToAccount ();
        SaveLoginData ();
    }

    static void SaveLoginData(){
        if (!string.IsNullOrEmpty (_usernamUsedInLogin) && !string.IsNullOrEmpty (_passwordUsedInLogin)) {
            GameOptions.SaveStringVariable (OptionKeyType.PFUserAccount, _usernamUsedInLogin, true);
            GameOptions.SaveStringVariable (OptionKeyType.PFUserPassword, _passwordUsedInLogin, true);
        }

        // Cleared even when nothing was stored, so a later device login cannot store stale
        // credentials.
        _usernamUsedInLogin = string.Empty;
        _passwordUsedInLogin = string.Empty;
    }

    static void LinkedDeviceToAccount(){
        // The device now leads to the account just logged in, so the next start signs in to it.
        PlayFabClientAPI.LinkAndroidDeviceID (new LinkAndroidDeviceIDRequest () {
            AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
            AndroidDevice = SystemInfo.deviceModel,
            OS = SystemInfo.operatingSystem,
            ForceLink = true
        }, null, OnPlayFabError);
    }

    private static void OnAccountInfoSuccess(GetAccountInfoResult result){
        if (Debug.isDebugBuild) {
            GoTrianLog.Log ("[GOTNetworkManager]:Account info successfull recieved");
        }
        PlayerAccount = new NetworkAccount (result.AccountInfo);
        // The player's inventory, currencies and the title's catalog load with the account.
        Economy = new NetworkEconomy ();
        // The method is looked up by name, first after one second and then every 60 seconds.
        Instance.InvokeRepeating ("RefreshPlayerTitleData", 1, 60);
        if (OnPlayerAccountInvoReceived != null) {
            OnPlayerAccountInvoReceived (result);
            MessageKit.post (MessageTypes.OnPlayerAccountInfoReceived);
        }
    }

    /// <summary>
    /// Called only by name through InvokeRepeating, so renaming it stops the refresh silently.
    /// </summary>
    private void RefreshPlayerTitleData(){
        if (PlayerAccount != null) {
            PlayerAccount.RefreshAllTitleData ();
        }
        PlayerAccount.RefreshAllUserStatistics ();
    }

    public static void OnPlayFabError(PlayFabError error){
        if (Debug.isDebugBuild) {
            GoTrianLog.LogError ("[GOTNetworkmanager]: PlayFabError: " + error.Error + " " + error.ErrorMessage);
        }
        // ServiceUnavailable errors are kept off the MessageKit channel, but OnNetworkError
        // subscribers still hear of them.
        if (error.Error != PlayFabErrorCode.ServiceUnavailable) {
            MessageKit<PlayFabError>.post (MessageTypes.OnPlayFabError, error);
        }
        if (OnNetworkError != null) {
            OnNetworkError (error);
        }
    }

    /// <summary>
    /// Empty on purpose of the callers above: cloud script results are ignored.
    /// </summary>
    static void OnTriggerFunctionOnCloudServer(RunCloudScriptResult result){
    }

    static void OnPlayFabCloudScriptUrlRecieved(GetCloudScriptUrlResult result){
        if (OnPlayFabCloudScriptUrlReceived != null) {
            OnPlayFabCloudScriptUrlReceived (result);
        }
        // Set after the subscribers have run, so a handler reading the flag still sees false.
        GOTNetworkManager.CloudScriptUrlRecieved = true;

        RunCloudScriptRequest request = new RunCloudScriptRequest ();
        // Once the URL is known, a cloud action adds the user to a shared challenge group; the
        // result is only logged in debug builds.
        request.ActionId = "addUserToChallangeSharegGroupList";
        PlayFabClientAPI.RunCloudScript (request, (scriptResult) => {
            if (Debug.isDebugBuild) {
                GoTrianLog.Log("[GOTNetworkManager]: Added user do shared challange group: " + scriptResult.Results);
            }
        }, OnPlayFabError);
    }
}

/// <summary>
/// Challenge id and challenger id are fixed at construction because their setters are protected;
/// Players starts as an empty list for callers to fill.
/// </summary>
public class GSChallengeData{
    public string ChallengeId{ get; protected set; }
    public string ChallengerId{ get; protected set; }
    public List<PlayerNetworkTemplate> Players { get; set; }

    public GSChallengeData(string challengeId, string challengerId){
        ChallengeId = challengeId;
        ChallengerId = challengerId;
        Players = new List<PlayerNetworkTemplate> ();
    }
}
