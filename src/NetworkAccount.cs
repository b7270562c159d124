using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Campaign.Logic;
using Prime31.MessageKit;
using PlayFab;
using PlayFab.ClientModels;
using SaveData;
using Tools;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Network representation of current player. Contains all remote data, related with this player Account
/// </summary>
public class NetworkAccount
{
    /// <summary>
    /// Instantiate NetworkAccount for current logged player with UserAccountInfo.
    /// </summary>
    /// <param name="userAccountInfo"></param>
    public NetworkAccount(UserAccountInfo userAccountInfo)
    {
        // Remote is set once here and never replaced; RefreshAllTitleData and the stats calls read
        // its PlayFabId.
        Remote = userAccountInfo;
        Friends = new List<FriendInfo>();

        ObserveMatchmaking();
    }

    /// <summary>
    /// Registers the account for the matchmaking messages, dropping an earlier registration first,
    /// so each message is handled once; called again once a scene load has cleared the tables.
    /// </summary>
    public void ObserveMatchmaking()
    {
        MessageKit.removeObserver(MessageTypes.OnAddedToMatchmaking, OnAddedToMatchmaking);
        MessageKit.removeObserver(MessageTypes.OnRemovedFromMatchmaking, OnRemovedFromMatchmaking);
        MessageKit.addObserver(MessageTypes.OnAddedToMatchmaking, OnAddedToMatchmaking);
        MessageKit.addObserver(MessageTypes.OnRemovedFromMatchmaking, OnRemovedFromMatchmaking);
    }

    private string _displayNameCached;
    /// <summary>
    /// -1 means no avatar known yet; GetUserDataResponse overwrites it once the remote AvatarId
    /// arrives.
    /// </summary>
    private int _avatarId = -1;
    private bool _matchmakingEnabled;
    /// <summary>
    /// Read-only properties of UserAccountInfo from PlayFab
    /// </summary>
    public UserAccountInfo Remote { get; private set; }
    /// <summary>
    /// Friends List of local player
    /// </summary>
    public List<FriendInfo> Friends { get; set; }
    /// <summary>
    /// True = friendlist is loaded.
    /// </summary>
    public bool IsFriendsFetched { get; private set; }
    /// <summary>
    /// Win Count of local player
    /// </summary>
    public int WinCount { get; private set; }
    /// <summary>
    /// Count of matches Lost by local player
    /// </summary>
    public int LoseCount { get; private set; }
    /// <summary>
    /// Locally stored current number of player avatar. "-1" - null.
    /// </summary>
    public int AvatarId
    {
        get
        {
            return _avatarId;
        }
        set
        {
            // The request is sent before the local value changes, and its success callback
            // refreshes title data, which can overwrite _avatarId again with the server value.
            UpdateTitleData("AvatarId", value, UserDataPermission.Public);
            _avatarId = value;
        }
    }

    /// <summary>
    /// Is current user enabled to matchmaking. Determined through Remote User Data.
    /// </summary>
    public bool MatchmakingEnabled
    {
        get { return _matchmakingEnabled; }
    }

    /// <summary>
    /// Returns true until a campaign is known finished. Completion is one shared "true" flag rather
    /// than a per-id list, so any finished campaign unblocks the caller.
    /// </summary>
    public static bool IsCampaignBlocking(int campaignId)
    {
        var idsOfCompletedCampaignsRaw = GameOptions.DecryptStringData(OptionKeyType.CampaignFinished);

        if (GOTNetworkManager.PlayerAccount != null && GOTNetworkManager.PlayerAccount.CampaignData != null)
        {
            // First throws if no campaign has this id, so the id must exist in the local save data
            // whenever an account with CampaignData is present.
            var campaign =
                GOTNetworkManager.PlayerAccount.CampaignData.Campaigns.First(
                    x => x.CampaignId == campaignId);

            if (campaign.IsCompleted)
            {
                idsOfCompletedCampaignsRaw = "true";
            }
        }

        // A missing flag (null) counts as blocking, like any value other than "true".
        return idsOfCompletedCampaignsRaw == null || !idsOfCompletedCampaignsRaw.Equals("true");
    }

    /// <summary>
    /// campaignId is not used; the local flag and the remote "CampaignFinished" key are both
    /// global.
    /// </summary>
    public static void SetCampaignToNotBlock(int campaignId)
    {
        GameOptions.SaveStringVariable(OptionKeyType.CampaignFinished, "true", true);
        if (GOTNetworkManager.PlayerAccount != null)
            GOTNetworkManager.PlayerAccount.UpdateTitleData("CampaignFinished", true, UserDataPermission.Public);
    }

    public CampaignsDTO CampaignData
    {
        get
        {
            // The server's copy of the campaign state.
            return SaveDataManager.CampaignState.CloudSaveData;
        }
    }


    private void OnAddedToMatchmaking()
    {
        _matchmakingEnabled = true;
    }

    private void OnRemovedFromMatchmaking()
    {
        _matchmakingEnabled = false;
    }

    [System.Obsolete("Use SaveDataManager instead")]
    public void FetchCampaignData()
    {
        PlayFabClientAPI.GetUserData(new GetUserDataRequest
        {
            Keys = new List<string>() {
            "CampaignState"
            },
            PlayFabId = this.Remote.PlayFabId
        },
            null,
            GOTNetworkManager.OnPlayFabError
            );
    }

    public void SaveCampaignData(string json)
    {
        // Writes under "CampaignStatus", while FetchCampaignData reads "CampaignState"; the two
        // keys differ.
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest
        {
            Data = new Dictionary<string, string>
            {
                {"CampaignStatus", json}
            },
            Permission = UserDataPermission.Private,
        },
            null,
            GOTNetworkManager.OnPlayFabError
            );
    }


    public void UpdateLastUpdateDateTime()
    {
        var data = new Dictionary<string, string>
        {
            {"LastOnlineOperation", System.DateTime.UtcNow.ToString(Singleton<GameConfiguration>.Instance.DateTimeFormat, CultureInfo.InvariantCulture)}
        };
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest
        {
            Data = data,
            Permission = UserDataPermission.Public
        },
         null,
         GOTNetworkManager.OnPlayFabError);
    }
    /// <summary>
    /// Sends a user statistics update request to PlayFab.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void UpdateUserStatistics(string key, int value)
    {
        Dictionary<string, int> stats = new Dictionary<string, int> { { key, value } };
        PlayFabClientAPI.UpdateUserStatistics(new UpdateUserStatisticsRequest
        {
            UserStatistics = stats
        },
        UpdateUserStatisticsCallback,
        GOTNetworkManager.OnPlayFabError
        );
    }

    private static void UpdateUserStatisticsCallback(UpdateUserStatisticsResult result)
    {
        if (Debug.isDebugBuild)
        {
            GoTrianLog.Log("[NetworkAccount]: User Statistics updated");
        }
    }

    /// <summary>
    /// Requests all user statistics from PlayFab.
    /// </summary>
    public void RefreshAllUserStatistics()
    {
        PlayFabClientAPI.GetUserStatistics(new GetUserStatisticsRequest(), OnUserStatisticsRecievied, GOTNetworkManager.OnPlayFabError);
    }

    private void OnUserStatisticsRecievied(GetUserStatisticsResult result)
    {
		// An empty result leaves WinCount and LoseCount unchanged and posts no message.
		if (result.UserStatistics.Count == 0)
			return;
        if (result.UserStatistics.ContainsKey("Win"))
        {
            WinCount = result.UserStatistics["Win"];
        }
        if (result.UserStatistics.ContainsKey("Lost"))
        {
            LoseCount = result.UserStatistics["Lost"];
        }
        // Stats absent from the result are posted with their previous values, 0 at start.
        var response = new Dictionary<string, int>
        {
            {"Win", WinCount },
            {"Lost", LoseCount },
        };
        MessageKit<Dictionary<string, int>>.post(MessageTypes.OnPlayerUserStatisticsRefresh, response);
    }

    /// <summary>
    /// Update User Data in PlayFab.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <param name="permission"></param>
    public void UpdateTitleData(string key, object value, UserDataPermission permission)
    {
        Dictionary<string,string> data = new Dictionary<string, string>
        {
            {key, Zipper.ZipStringToString(value.ToString())}
        };
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest
        {
            Data = data,
            Permission = permission
        },
        UpdateUserDataCallback,
        GOTNetworkManager.OnPlayFabError
        );
    }

    public void UpdateUserDataCallback(UpdateUserDataResult result)
    {
        // Each successful write triggers a full reread, so listeners of
        // NetworkAccountTitleInfoDownloaded fire after every update.
        RefreshAllTitleData();
        if (Debug.isDebugBuild)
        {
            GoTrianLog.Log("[NetworkAccount]: Title data in player was updated");
        }
    }

    public void RefreshAllTitleData()
    {
        PlayFabClientAPI.GetUserData(new GetUserDataRequest
        {
            Keys = new List<string>
            {
                "AvatarId",
                "MatchmakingEnabled"
            },
            PlayFabId = Remote.PlayFabId
        },
        GetUserDataResponse,
        GOTNetworkManager.OnPlayFabError
        );
    }

    /// <summary>
    /// A stored avatar id: a plain integer is taken as is; anything else is treated as zipped
    /// text. If unzipping does not yield an integer, int.Parse throws.
    /// </summary>
    private static int ParseAvatarId(string avatarIdData)
    {
        int avatarId;
        if (!int.TryParse(avatarIdData, out avatarId))
        {
            avatarId = int.Parse(Zipper.UnzipStringToString(avatarIdData));
        }
        return avatarId;
    }

    private void GetUserDataResponse(GetUserDataResult result)
    {
        if (result.Data.Count == 0)
            return;
        if (result.Data.ContainsKey("AvatarId"))
        {
            _avatarId = ParseAvatarId(result.Data["AvatarId"].Value);
        }
        if (result.Data.ContainsKey("MatchmakingEnabled"))
        {
            // MatchmakingEnabled is parsed without unzipping, so a value written through
            // UpdateTitleData would make bool.Parse throw.
            _matchmakingEnabled = bool.Parse(result.Data["MatchmakingEnabled"].Value);
        }
        var response = new Dictionary<string, int>
        {
            {"AvatarId", _avatarId },
            {"MatchmakingEnabled", _matchmakingEnabled ? 1 : 0 },
        };
        MessageKit<Dictionary<string, int>>.post(MessageTypes.OnPlayerTitleDataRefresh, response);
    }

    public void UpdateUserName(string username)
    {
        // The name is cached so OnUpdateUsernameResponse can retry with a suffix.
        _displayNameCached = username;
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest
        {
            DisplayName = username
        }, OnUserTitleDisplayUpdated, OnUpdateUsernameResponse
        );
    }

    public void UpdateUserNameWithoutEvent(string username)
    {
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest
        {
            DisplayName = username
        }, null, GOTNetworkManager.OnPlayFabError
        );
    }
    private void OnUpdateUsernameResponse(PlayFabError error)
    {
        // On a taken name a random two-digit suffix (10 to 99) is appended and the call retried,
        // e.g. "Bob" becomes "Bob42". Each further refusal appends more digits, and the retry loop
        // has no limit. Any other error goes to the error observers.
        if (error.Error == PlayFabErrorCode.UsernameNotAvailable)
        {
            //Rename player username with random numbers, for avoiding some issues
            _displayNameCached = _displayNameCached + Random.Range(10, 100);
            UpdateUserName(_displayNameCached);
        }
        else
        {
            GOTNetworkManager.OnPlayFabError(error);
        }
    }

    private static void OnUserTitleDisplayUpdated(UpdateUserTitleDisplayNameResult result)
    {
        // The account's name is the one shown from now on.
        GOTNetworkManager.PlayerAccount.Remote.TitleInfo.DisplayName = result.DisplayName;
        MessageKit.post(MessageTypes.OnUserNameTitleUpdate);
        if (Debug.isDebugBuild)
        {
            GoTrianLog.Log("[NetworkAccount]: title username updated");
        }
    }

    /// <summary>
    /// Send Password Recovery email to player email.
    /// </summary>
    /// <param name="email"></param>
    public static void ResetPassword(string email)
    {
        var resetPasswordRequest = new SendAccountRecoveryEmailRequest
        {
            Email = email,
            TitleId = Singleton<GOTNetworkManager>.Instance.TitleId
        };
        PlayFabClientAPI.SendAccountRecoveryEmail(resetPasswordRequest, result =>
        {
            MessageKit.post(MessageTypes.OnRecoveryEmailSended);
        }, GOTNetworkManager.OnPlayFabError);
    }


    /// <summary>
    /// Add friend to local player data with playfabId, username, email or displayname.
    /// </summary>
    /// <param name="friendPlayFabId">Optional - leave string.Empty for not using</param>
    /// <param name="friendUsername">Optional - leave string.Empty for not using</param>
    /// <param name="friendEmail">Optional - leave string.Empty for not using</param>
    /// <param name="friendTitleDisplayName">Optional - leave string.Empty for not using</param>
    public void AddFriend(string friendPlayFabId, string friendUsername, string friendEmail, string friendTitleDisplayName)
    {
        PlayFabClientAPI.AddFriend(new AddFriendRequest
        {
            FriendEmail = friendEmail != string.Empty ? friendEmail : null,
            FriendPlayFabId = friendPlayFabId != string.Empty ? friendPlayFabId : null,
            FriendTitleDisplayName = friendTitleDisplayName != string.Empty ? friendTitleDisplayName : null,
            FriendUsername = friendUsername != string.Empty ? friendUsername : null,
        }, OnFriendsResultCallback, GOTNetworkManager.OnPlayFabError);
    }

    private static void OnFriendsResultCallback(AddFriendResult result)
    {
        if (Debug.isDebugBuild)
        {
            GoTrianLog.Log("[NetworkAccount][Friends]: Friend added successful ");
        }
        Analytics.CustomEvent("newFriend", new Dictionary<string, object>());
        MessageKit.post(MessageTypes.OnFriendAddSuccessfull);
    }

    /// <summary>
    /// Remove friend from local player data with playfabId
    /// </summary>
    /// <param name="friendPlayFabId"></param>
    public void RemoveFriend(string friendPlayFabId)
    {
        PlayFabClientAPI.RemoveFriend(new RemoveFriendRequest
        {
            FriendPlayFabId = friendPlayFabId
        }, OnFriendRemoveResultCallback, GOTNetworkManager.OnPlayFabError);
    }

    private void OnFriendRemoveResultCallback(RemoveFriendResult result)
    {
        if (Debug.isDebugBuild)
        {
            GoTrianLog.Log("[NetworkAccount][Friends]: Friend remove successful");
        }
        MessageKit.post(MessageTypes.OnFriendRemoveSuccessful);
    }

    /// <summary>
    /// Fetch Friendlist with Local Player account.
    /// </summary>
    /// <param name="includeSteamFriends"></param>
    /// <param name="includeFacebookFriends"></param>
    public void GetFriendList(bool includeSteamFriends = false, bool includeFacebookFriends = false)
    {
        PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest
        {
            IncludeFacebookFriends = includeFacebookFriends,
            IncludeSteamFriends = includeSteamFriends
        }, OnFriendsResultCallback, GOTNetworkManager.OnPlayFabError);
    }

    private void OnFriendsResultCallback(GetFriendsListResult result)
    {
        if (Debug.isDebugBuild)
        {
            GoTrianLog.Log("[NetworkAccount][Friend]: Friends list recieved");
        }
        Friends = result.Friends;
        CompleteFriendLists();
    }

    /// <summary>
    /// Recieve friend list and company with AvatarIds for showing in FriendList view.
    /// </summary>
    public void CompleteFriendLists()
    {
        for (var i = 0; i < Friends.Count; i++)
        {
            var friend = Friends[i];
            GoTrianLog.LogWarning("Check  " + friend.TitleDisplayName);
            // One request per friend with no error handler; failures are silent and the replies
            // can arrive in any order.
            PlayFabClientAPI.GetUserData(new GetUserDataRequest
            {
                PlayFabId = friend.FriendPlayFabId,
                Keys = new List<string>
                {
                    "AvatarId",
                }
            }, OnFriendDataRecieved, null);
        }
        // This is set as soon as the requests are sent, before any avatar data has come back.
        IsFriendsFetched = true;
    }

    private void OnFriendDataRecieved(GetUserDataResult result)
    {
        // Matches the reply to its friend by the PlayFabId of the original request; Find returns
        // null if the friend list was replaced meanwhile.
        var profile = Friends.Find(i => i.FriendPlayFabId == (result.Request as GetUserDataRequest).PlayFabId);
        if (result.Data.ContainsKey("AvatarId"))
        {
            // Written zipped by UpdateTitleData, like the player's own avatar id.
            profile.AvatarId = ParseAvatarId(result.Data["AvatarId"].Value);
        }
        else
        {
            profile.AvatarId = -1;
        }
        GoTrianLog.LogWarning("GET    " + profile.TitleDisplayName + " " + profile.AvatarId);
        // Missing avatars are set to -1, never 0, so this posts once every friend has answered.
        if (Friends.All(i => i.AvatarId != 0))
        {
            MessageKit<List<FriendInfo>>.post(MessageTypes.OnFirendListRecieved, Friends);
        }
        MessageKit.post(MessageTypes.OnFriendsListRecievedSuccessful);
    }

    public string PlayfabIDToFriendName(string playfabID)
    {
        foreach (var info in GOTNetworkManager.PlayerAccount.Friends.Where(f => f.FriendPlayFabId == playfabID))
        {
            return info.TitleDisplayName;
        }
        // Non-friends get the raw id back right away; the display name arrives later through
        // FriendsOnGetUsernameFromPlayfabID.
        return PlayfabIdToName(playfabID);
    }

    private string PlayfabIdToName(string playfabID)
    {
        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest
        {
            PlayFabId = playfabID
        }, OnGetAccountInfoRecieved, GOTNetworkManager.OnPlayFabError);
        return playfabID;
    }

    private void OnGetAccountInfoRecieved(GetAccountInfoResult result)
    {
        MessageKit<string>.post(MessageTypes.OnDisplayNameRecived, result.AccountInfo.TitleInfo.DisplayName);
    }
}
