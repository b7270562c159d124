/*
 * Keeps the local list of two-player asynchronous challenges in step with the PlayFab shared group
 * "ChallangeAsyncList", where each record is a ChallangeRequest serialized to JSON and stored
 * under its guid. FetchAllChallanges fills Challanges through a cloud script. Each lookup
 * deserializes the stored strings again, so it returns fresh objects rather than shared ones.
 * Creating a challenge first waits in a coroutine for the opponent's account info, then writes a
 * Pendding record. Saving a move zips the board save into the current record and pushes it with
 * SyncChallengeData; if that fails, a confirmation window opens that is answered by
 * PlayerConfirmed or PlayerCanceled. Update does nothing until the first fetch has finished, then
 * refetches every 300 seconds and reloads the board through RefreshCurrentChallangeBoard when the
 * stored record has a different timestamp and the turn is the local player's.
 */
using System;
using Prime31.MessageKit;
using PlayFab.ClientModels;
using PlayFab.Json;
using PlayFab;
using Tools;
using UnityEngine.Analytics;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Globalization;
using GameBoard.Logic.LoadAndSave;
using MiniJSON;
using SaveData;
using GameBoard.Logic;
using System.Linq;

public class ChallangeManager : IConfirmation
{
    /// <summary>
    /// Within this class it is set true only by the first successful fetch, after the one-time
    /// stale cleanup; until then Update returns at once and no periodic refresh happens.
    /// </summary>
    public bool isChallengedFetched = false;

    /// <summary>
    /// Seconds of frame time accumulated since the last periodic fetch; it is reset to 0 when it
    /// reaches _challangeListRefreshTime.
    /// </summary>
    private float _currentChallangeListRefreshTime = 0;
    /// <summary>
    /// Refresh period in seconds: 300 means one refetch about every five minutes of frame time.
    /// </summary>
    private float _challangeListRefreshTime = 300;

    /// <summary>
    /// Records that the one-time removal of stale Pendding challenges has run, so later fetches
    /// skip it.
    /// </summary>
    private bool _clearOldChallangeFinished;
    private string _latestPlayerToPlayDisplayName;

    /// <summary>
    /// Total challenge count reported by the getPlayerChallanges cloud script, overwritten on each
    /// fetch; it is not the size of Challanges.
    /// </summary>
    public static int ChallangesInWorldCount = 0;

    public  ChallangeManager()
    {
        // Starts empty so the counters and queries give zero or empty lists before the first
        // fetch.
        Challanges = new Dictionary<string, SharedGroupDataRecord>();
    }

    /// <summary>
    /// Keys are challenge guids, and each record's Value holds the ChallangeRequest JSON. A fetch
    /// clears and refills this same instance, while RemoveAllChallanges swaps in a new one.
    /// </summary>
    public Dictionary<string, SharedGroupDataRecord> Challanges { get; private set; }

    /// <summary>
    /// Current running challange
    /// </summary>
    public ChallangeRequest CurrentChallange { get; private set; }

    private MoveData _lastMove;

    /// <summary>
    /// Reads the list held by the instance at GOTNetworkManager.ChallangeManager, not this one, and
    /// counts every record whatever its status.
    /// </summary>
    public static int PlayerChallangesCount
    {
        get
        {
            return GOTNetworkManager.ChallangeManager.Challanges.Count;

        }
    }

    /// <summary>
    /// Each call deserializes every stored record twice, once for each role list, so the cost grows
    /// with the size of the list.
    /// </summary>
    public int AcceptedChallangesCount
    {
        get
        {
            return GetChallangeWhereIAmChallanger(ChallangeStatus.Accepted).Count + GetChallangeWhereIWasChallanged(ChallangeStatus.Accepted).Count;
        }
    }

    /// <summary>
    /// Same as AcceptedChallangesCount, but for Pendding records.
    /// </summary>
    public int PenddingChallangesCount
    {
        get
        {
            return GetChallangeWhereIAmChallanger(ChallangeStatus.Pendding).Count + GetChallangeWhereIWasChallanged(ChallangeStatus.Pendding).Count;
        }
    }

    /// <summary>
    /// Counts records whose synced turn equals the local player's seat. The seat is found by
    /// matching the local PlayFabId in Players and is the index plus one.
    /// </summary>
    public int ChallangesWhereIsMyTurnCount
    {
        get
        {
            int tmp_value = 0;

            foreach (KeyValuePair<string, SharedGroupDataRecord> entry in Challanges)
            {
                ChallangeRequest tmp_challenge = JsonUtility.FromJson<ChallangeRequest>(entry.Value.Value);
                int tmp_playerIndex = -1;

                for (int i = 0; i < tmp_challenge.Players.Length; i++)
                {
                    if (tmp_challenge.Players[i].PlayFabId == GOTNetworkManager.PlayerAccount.Remote.PlayFabId)
                    {
                        tmp_playerIndex = i;
                        break;
                    }
                }

                // In a Pendding record where the local player is seat 0, the challenger, the
                // opponent has yet to accept, so the record never counts as the local player's
                // turn.
                if (tmp_playerIndex == 0 && tmp_challenge.Status.Equals(ChallangeStatus.Pendding.ToString()))
                    continue;           

                // The synced turn is CurrentPlayer, counted from 1; the save itself stays zipped.
                int tmp_currentPlayerTurn = tmp_challenge.CurrentPlayer;
                
                // Example: with the local player at Players[1] and CurrentPlayer 2, the check is 2
                // == 1 + 1, so the record is counted.
                if (tmp_currentPlayerTurn == tmp_playerIndex + 1)
                     tmp_value ++;
            }

            return tmp_value;
        }
    }

    /// <summary>
    /// The analytics event is sent for every finished challenge, but win and loss statistics change
    /// only for matchmaking ones. CurrentChallange must be set here, since it is read without a
    /// null check.
    /// </summary>
    public void FinishChallenge(Player winnerPlayer)
    {
        Analytics.CustomEvent("Challenge Game Finished", null);

        if (!CurrentChallange.IsMatchmaking)
            return;

        // The new values are the cached counts plus one: a cached WinCount of 4 sends Win 5 and
        // submits 5 to the leaderboard.
        int tmp_oldNumberOfWins = GOTNetworkManager.PlayerAccount.WinCount;
        int tmp_oldNumberOfLooses = GOTNetworkManager.PlayerAccount.LoseCount;

     
        // The winner is compared by PlayerId with the local player from GameWorkflow; any other
        // PlayerId counts as a loss.
        if (winnerPlayer.PlayerId == Singleton<GameWorkflow>.Instance.MyPlayer.PlayerId)
        {
            GOTNetworkManager.PlayerAccount.UpdateUserStatistics("Win", tmp_oldNumberOfWins + 1);
            SocialManager.SubmitLeaderboardScore(LeaderboardType.BestChallenger1 , tmp_oldNumberOfWins + 1);
            SocialManager.UnlockAchievement(AchievementType.Challenger);
        }
        else
        {
            GOTNetworkManager.PlayerAccount.UpdateUserStatistics("Lost", tmp_oldNumberOfLooses + 1);
        }
    }

    /// <summary>
    /// Answers the retry button of the window opened when SyncChallengeData fails: the save is
    /// taken from SerializeMoveData.JsonSaveData and sent again.
    /// </summary>
    public void PlayerConfirmed()
    {
        SaveChallange(SerializeMoveData.JsonSaveData);
    }

    /// <summary>
    /// Answers cancelling that window: the sync is not retried, and the game restarts through
    /// GameWorkflow.
    /// </summary>
    public void PlayerCanceled()
    {
        Singleton<GameWorkflow>.Instance.RestartGame(-1);
    }

    /// <summary>
    /// Saves the challange with last request.
    /// </summary>
    public void SaveChallange(SaveDataTemplate saveData)
    {
        // No sync happens while Board is rebuilding from a save, so loading a board does not write
        // it back.
        if (Board.IsBoardLoadingFromSave)
        {
            return;
        }
   
        // Outside a challenge there is no record to write to, so nothing is saved.
        if (CurrentChallange == null)
            return;              

        _lastMove = Board.LatestMove;

        // Avatar ids are cleared on the passed saveData itself, so the caller's object changes too
        // and the stored save carries empty avatar ids.
        for (int i = 0; i < saveData.Players.Length; i++)
        {
            SavePlayerDataTemplate tmp_player = saveData.Players[i];
            tmp_player.AvatarId = string.Empty;           
        }

        CurrentChallange.SaveData = saveData;
        CurrentChallange.SaveDataToSave = Zipper.ZipStringToString(JsonUtility.ToJson(saveData));
        // TimeStemp is UTC and is what the refresh and the seven-day cleanup parse back with
        // ParseExact, so it must keep the configured format and the invariant culture.
        // DisplayLocalTimeStemp is the same moment in local time.
        CurrentChallange.TimeStemp = DateTime.UtcNow.ToString(Singleton<GameConfiguration>.Instance.DateTimeFormat, CultureInfo.InvariantCulture);
        CurrentChallange.DisplayLocalTimeStemp = DateTime.Now.ToString(Singleton<GameConfiguration>.Instance.DateTimeFormat, CultureInfo.InvariantCulture);

        // SyncChallengeData zips SaveData again itself and copies the turn into CurrentPlayer
        // before uploading.
        SyncChallengeData(CurrentChallange);
    }

    private void SendNotificationToEnemy()
    {
        // Picks the first player whose id is not the local one; with two players that is the
        // opponent.
        ChallangePlayer tmp_enemy = CurrentChallange.Players.ToList().Find(i => i.PlayFabId != GOTNetworkManager.PlayerAccount.Remote.PlayFabId);
        SendNotificationToNextPlayer(tmp_enemy.PlayFabId, "It is your turn now, don't make your opponent waiting.", CurrentChallange.Guid);
    }

    /// <summary>
    /// Sends the notification to next player.
    /// </summary>
    private void SendNotificationToNextPlayer(string playFabIdPlayer, string msg, string quid)
    {
        // The field names of this anonymous object are the names the sendNotificationToPlayer
        // cloud function receives.
        var request = new
        {
            playfabIdToSend = playFabIdPlayer,
            message = msg,
            challangeGuid = quid
        };

        GOTNetworkManager.TriggerFunctionWithoutPlayFabError("sendNotificationToPlayer", request);

        GoTrianLog.Log("Trigger notification: " + msg);
    }

    /// <summary>
    /// The class is not a MonoBehaviour, so this runs only when its owner calls it each frame.
    /// </summary>
    public void Update()
    {
        if (!isChallengedFetched)
            return;

        // The timer keeps adding frame time; at 60 frames per second, about 18000 frames pass
        // before the 300-second mark triggers a fetch.
        if (_currentChallangeListRefreshTime < _challangeListRefreshTime)
        {
            _currentChallangeListRefreshTime += Time.deltaTime;
            if (_currentChallangeListRefreshTime >= _challangeListRefreshTime)
            {
                FetchAllChallanges();
                // Resetting to 0 keeps the outer check true, so counting restarts for the next
                // period.
                _currentChallangeListRefreshTime = 0;
                GOTNetworkManager.PlayerAccount.UpdateLastUpdateDateTime();

                // Online status is checked only while a challenge is open, and only for its other
                // players.
                if (CurrentChallange != null)
                {
                    CheckPlayersOnlineStatus();
                }
            }
        }
    }

    /// <summary>
    /// The cloud script picks an opponent. Only when operationStatus is true is a matchmaking
    /// challenge created with that id; otherwise nothing follows except the debug log.
    /// </summary>
    public void SearchMatchmakingPlayer(string avatarId, string backgroundId, string[] dlcAvailable)
    {
        PlayFabClientAPI.RunCloudScript(new RunCloudScriptRequest() { ActionId = "getRandomMatchmakingPlayer" }, 
                                            (RunCloudScriptResult scriptResult) => 
                                            {
                                                Dictionary<string, object> _result = JsonConvert.DeserializeObject<Dictionary<string, object>>(scriptResult.Results.ToString());

                                                // The result must hold a boolean operationStatus
                                                // and, when it is true, a string playerToChallange;
                                                // the casts throw otherwise.
                                                if ((Boolean)_result["operationStatus"])
                                                {
                                                    MessageKit<string>.post(MessageTypes.OnPlayerFoundInMatchmaking, (string)_result["playerToChallange"] );
                                                    CreateChallange((string)_result["playerToChallange"], dlcAvailable, avatarId, backgroundId, true);
                                                }
                                                
                                                if (Debug.isDebugBuild)
                                                    GoTrianLog.Log("[GOTNetworkManager]: Get random player: " + scriptResult.Results);
                                            }, 
                                                GOTNetworkManager.OnPlayFabError, null);
    }

    public bool IsAvailableForMatchmaking {
        get
        {
            return GOTNetworkManager.PlayerAccount.MatchmakingEnabled;
        }
    }

    /// <summary>
    /// Registers the local player through a cloud script and posts OnAddedToMatchmaking on success.
    /// </summary>
    public void AddToMatchmaking()
    {
        PlayFab.PlayFabClientAPI.RunCloudScript(new PlayFab.ClientModels.RunCloudScriptRequest() { ActionId = "addUserToMatchmakingSharedGroupList" }, 
                                                            (PlayFab.ClientModels.RunCloudScriptResult scriptResult) =>
                                                            {
                                                                MessageKit.post(MessageTypes.OnAddedToMatchmaking);

                                                                if (Debug.isDebugBuild)
                                                                    GoTrianLog.Log("[GOTNetworkManager]: Added user to matchmaking shared group: " + scriptResult.Results);
        }, GOTNetworkManager.OnPlayFabError, null);
        // This analytics event is sent as soon as the request is issued, without waiting for its
        // result.
        Analytics.CustomEvent("Player added to matchmaking", null);
    }

    /// <summary>
    /// Counterpart of AddToMatchmaking; it sends no analytics event.
    /// </summary>
    public void RemoveFromMatchmaking()
    {
        PlayFab.PlayFabClientAPI.RunCloudScript(new PlayFab.ClientModels.RunCloudScriptRequest() { ActionId = "removeUserFromMatchmakingSharedGroupList" }, 
                                                            (PlayFab.ClientModels.RunCloudScriptResult scriptResult) =>
                                                            {
                                                                MessageKit.post(MessageTypes.OnRemovedFromMatchmaking);

                                                                if (Debug.isDebugBuild)
                                                                    GoTrianLog.Log("[GOTNetworkManager]: Remove user from matchmaking shared group: " + scriptResult.Results);
        }, GOTNetworkManager.OnPlayFabError, null);
    }

    /// <summary>
    /// Every player other than the local one gets a status check, one call per player.
    /// </summary>
    private void CheckPlayersOnlineStatus()
    {
        List<ChallangePlayer> tmp_otherPlayers = CurrentChallange.Players.ToList().FindAll(i=>i.PlayFabId != GOTNetworkManager.PlayerAccount.Remote.PlayFabId);

        for (int i = 0; i < tmp_otherPlayers.Count; i++)
        {
            GOTNetworkManager.CheckUserOnlineStatus(tmp_otherPlayers[i].PlayFabId);
        }
    }

    /// <summary>
    /// Coroutines need a MonoBehaviour, so the work runs on the Yielder held by YielderBehaviour.
    /// </summary>
    public void CreateChallange(string playFabIdToChallange, string [] dlcAvailable, string avatarId = "", string backgroundId = "", bool isMatchmaking = false)
    {
        Singleton<YielderBehaviour>.Instance.Yielder.StartCoroutine(CreateChallangeCoroutyne(playFabIdToChallange, dlcAvailable, avatarId, backgroundId,isMatchmaking));
    }

    private IEnumerator CreateChallangeCoroutyne(string playFabIdToChallange, string[] dlcAvailable, string avatarId= "" , string backgroundId = "" ,bool isMatchmaking = false)
    {
        // 0 means no usable reply, -1 means a reply without a non-zero avatar, and any other value
        // is the opponent's avatar number.
        int _challangePlayerAvatar = 0;
        string _challangePlayerDisplayName = string.Empty;
        bool _answered = false;

        PlayFabClientAPI.GetUserCombinedInfo(new GetUserCombinedInfoRequest()
        {
            PlayFabId = playFabIdToChallange,
            GetInventory = false,
            GetReadOnlyData = false,
            UserDataKeys = new List<string> { PlayerUserDataKeys.AvatarId }
        }, result => {
            // Marked first, so a reply that cannot be read still ends the wait below.
            _answered = true;
            _challangePlayerDisplayName = result.AccountInfo.TitleInfo.DisplayName;

            if (result.Data.ContainsKey(PlayerUserDataKeys.AvatarId))
            {
                // The stored avatar id is zipped. An unzipped "7" gives 7, while "0" or text that
                // is not a number leaves 0, which then becomes -1.
                string _unzipedString = Zipper.UnzipStringToString(result.Data[PlayerUserDataKeys.AvatarId].Value);
                int.TryParse(_unzipedString, out _challangePlayerAvatar);

                if (_challangePlayerAvatar == 0)
                    _challangePlayerAvatar = -1;
            }
            else
                _challangePlayerAvatar = -1;
        },
         error =>
         {
             _answered = true;
             GOTNetworkManager.OnPlayFabError(error);
         });


        // An opponent without a display name is challenged all the same; a refused or unreadable
        // reply leaves the avatar at 0, and no challenge is made.
        while(!_answered)
        {
            // Polls every 0.1 seconds with no time limit, so the coroutine waits as long as
            // PlayFab takes to call back.
            yield return new UnityEngine.WaitForSeconds(0.1f);
        }
        if (_challangePlayerAvatar == 0)
            yield break;

        // Seat 0 is the local challenger in red and seat 1 the opponent in blue;
        // GetChallangeForTwoPlayers, IsMyTurnInChallange and the analytics initiator all read this
        // order.
        List<ChallangePlayer> tmp_list = new List<ChallangePlayer>();
        // An empty avatarId or backgroundId falls back to a fixed default id.
        tmp_list.Add(new ChallangePlayer()
        {
            Color = Color.red.ToString(),
            PlayFabId = GOTNetworkManager.PlayerAccount.Remote.PlayFabId,
            IsChallanger = true,
            AvatarId = avatarId.Equals(string.Empty) ? "avatar_standard" : avatarId,
            BackgroundId = backgroundId.Equals(string.Empty) ? "backgroundId" : backgroundId,
            DisplayName = GOTNetworkManager.PlayerAccount.Remote.TitleInfo.DisplayName
        });


        // Colors are stored as the text from Unity's Color.ToString, which CreateAndLaunchNewGame
        // parses back. The opponent gets no BackgroundId, and gets an AvatarId of -1 when no
        // avatar was found.
        tmp_list.Add(new ChallangePlayer()
        {
            Color = Color.blue.ToString(),
            PlayFabId = playFabIdToChallange,
            IsChallanger = false,
            AvatarId = _challangePlayerAvatar.ToString(),
            DisplayName = _challangePlayerDisplayName
        });

        ChallangePlayer[] tmp_players = tmp_list.ToArray();
        Guid tmp_guid = Guid.NewGuid();

        // A new record starts as Pendding with an empty save. A null dlcAvailable is stored as an
        // empty array, and each player gets a ChatData entry with -1.
        ChallangeRequest tmp_challangeRequest = new ChallangeRequest()
        {
            Players = tmp_players,
            TimeStemp = DateTime.UtcNow.ToString(Singleton<GameConfiguration>.Instance.DateTimeFormat, CultureInfo.InvariantCulture),
            DisplayLocalTimeStemp = DateTime.Now.ToString(Singleton<GameConfiguration>.Instance.DateTimeFormat, CultureInfo.InvariantCulture),
            Status = ChallangeStatus.Pendding.ToString(),
            Guid = tmp_guid.ToString(),
            SaveData = new SaveDataTemplate(),
            IsMatchmaking = isMatchmaking,
            DlcAvailable = dlcAvailable == null ? new string[] { } : dlcAvailable,
            ChatData = new ChatData[] { new ChatData(GOTNetworkManager.PlayerAccount.Remote.PlayFabId, -1), new ChatData(playFabIdToChallange, -1) }
        };

        string tmp_json = JsonUtility.ToJson(tmp_challangeRequest);

        Dictionary<string, string> tmp_challengesData = new Dictionary<string, string>()
        {
            { tmp_guid.ToString(), tmp_json }
        };

        // Matchmaking challenges skip the duplicate check. Others stop here with OnChallangeExist,
        // after the opponent lookup has already run.
        if (!isMatchmaking)
        {
            //No challangr to the same dude twice mate.
            if (GetChallangeForTwoPlayers(tmp_challangeRequest.Players[0].PlayFabId, tmp_challangeRequest.Players[1].PlayFabId) != null)
            {
                MessageKit.post(MessageTypes.OnChallangeExist);
                yield break;
            }
        }

        // The record is written under its guid; the success callback posts OnChallangeCreated and
        // refetches, so the new record appears in Challanges.
        PlayFabClientAPI.UpdateSharedGroupData(new UpdateSharedGroupDataRequest() { SharedGroupId = "ChallangeAsyncList", Data = tmp_challengesData, Permission = UserDataPermission.Public }, (UpdateSharedGroupDataResult result) => {
            if (Debug.isDebugBuild)
                GoTrianLog.Log("[ChallangeManager]: Challange was created");

            MessageKit.post(MessageTypes.OnChallangeCreated);
            FetchAllChallanges();

        }, GOTNetworkManager.OnPlayFabError, null);

        // The notification and analytics below are sent right after the write request is issued,
        // without waiting for it to succeed.
        SendNotificationToNextPlayer(tmp_players[1].PlayFabId, "Someone challenge You in Galaxy of Trian!", tmp_guid.ToString());

        // Matchmaking challenges log an extra event, and every created challenge logs
        // createChallange.
        if (isMatchmaking)
        {
            Analytics.CustomEvent("createMatchmakingChallange", new Dictionary<string, object>
            {
               { "initiator", GOTNetworkManager.PlayerAccount.Remote.PlayFabId },
               { "challengedPlayer", tmp_players[1].PlayFabId }
            });
        }

        Analytics.CustomEvent("createChallange", new Dictionary<string, object>
        {
           { "initiator", GOTNetworkManager.PlayerAccount.Remote.PlayFabId },
           { "challengedPlayer", tmp_players[1].PlayFabId }
        });        
    }

    /// <summary>
    /// SaveData must be set, since its turn is read. It is nulled only while the record is
    /// serialized, so the uploaded JSON carries the save zipped in SaveDataToSave, and the
    /// in-memory object gets its readable save back afterwards.
    /// </summary>
    public void SyncChallengeData(ChallangeRequest challenge)
    {
        SaveDataTemplate tmp_challengeData = challenge.SaveData;
        challenge.SaveData = null;
        challenge.SaveDataToSave = Zipper.ZipStringToString(JsonUtility.ToJson(tmp_challengeData));
        // CurrentPlayer mirrors the save's turn, so list queries such as
        // ChallangesWhereIsMyTurnCount can read it without unzipping.
        challenge.CurrentPlayer = tmp_challengeData.CurrentPlayerTurn;

        string tmp_json = JsonUtility.ToJson(challenge);

        challenge.SaveData = tmp_challengeData;

        PlayFabClientAPI.UpdateSharedGroupData(new UpdateSharedGroupDataRequest()
        {
            Data = new Dictionary<string, string>() { { challenge.Guid, tmp_json } },
            SharedGroupId = "ChallangeAsyncList"
        }, (UpdateSharedGroupDataResult a) => {
        Debug.Log("[ChallangeManager]: Updated challenge data");
            MessageKit.post(MessageTypes.OnChallengeUpdateDataSuccessful);
            // The opponent is notified only after the write has succeeded.
            SendNotificationToEnemy();

        }, error => {
            // On failure, this instance is the IConfirmation of the window, so its buttons call
            // PlayerConfirmed or PlayerCanceled.
            MessageKit.post(MessageTypes.OnChallengeUpdateDataTimeout);
            Singleton<UIManager>.Instance._ShowConfirmationWindow(this, Translate.GetTranslate("CHALLENGE_SYNC_TIMEOUT_TITLE"), Translate.GetTranslate("CHALLENGE_SYNC_TIMEOUT_DESC"), Translate.GetTranslate("CONFIRUMATION_BUTTON_TRYAGAIN"));
        }, null);
    }

    /// <summary>
    /// Works like SyncChallengeData with the status set first; a record without a save gets an
    /// empty one, so a turn can still be read.
    /// </summary>
    public void SyncChallengeStatus(ChallangeRequest challange, ChallangeStatus status)
    {
        challange.Status = status.ToString();

        if (challange.SaveData == null)
            challange.SaveData = new SaveDataTemplate();

        SaveDataTemplate tmp_challangeData = challange.SaveData;
        challange.SaveData = null;        
        challange.CurrentPlayer = tmp_challangeData.CurrentPlayerTurn;

        challange.SaveDataToSave = Zipper.ZipStringToString(JsonUtility.ToJson(tmp_challangeData));
        string tmp_json = JsonUtility.ToJson(challange);
        challange.SaveData = tmp_challangeData;

        PlayFabClientAPI.UpdateSharedGroupData(new UpdateSharedGroupDataRequest()
        {
            Data = new Dictionary<string, string>() { { challange.Guid, tmp_json } },
            SharedGroupId = "ChallangeAsyncList"
        }, (UpdateSharedGroupDataResult a) => {
            GoTrianLog.Log("[ChallangeManager]: Challange status changed");
            // Any status other than Accepted posts OnChallangeWasDeclined.
            MessageKit<ChallangeRequest>.post( challange.Status == ChallangeStatus.Accepted.ToString() ? MessageTypes.OnChallangeWasAccepted : MessageTypes.OnChallangeWasDeclined, challange);
            FetchAllChallanges();
        }, GOTNetworkManager.OnPlayFabError, null);

        // The analytics events record seat 0 as the initiator and the local player as
        // challengedPlayer; statuses other than Accepted and Declined log nothing.
        if (status == ChallangeStatus.Accepted)
        { 
            Analytics.CustomEvent("challangeAccepted", new Dictionary<string, object>
            {
                { "initiator", challange.Players[0].PlayFabId },
                { "challengedPlayer", GOTNetworkManager.PlayerAccount.Remote.PlayFabId },
                { "guid", challange.Guid }
            });
        }
        else if (status == ChallangeStatus.Declined)
        {
            Analytics.CustomEvent("challangeDeclined", new Dictionary<string, object>
            {
                { "initiator", challange.Players[0].PlayFabId },
                { "challengedPlayer", GOTNetworkManager.PlayerAccount.Remote.PlayFabId },
                { "gui", challange.Guid }
            });
        }
    }

    /// <summary>
    /// Sends one delete per record, then empties the local list at once instead of waiting for the
    /// replies.
    /// </summary>
    public void RemoveAllChallanges()
    {
        foreach (KeyValuePair<string, SharedGroupDataRecord> entry in Challanges)
        {
            RemoveChallange(entry.Key);
        }

        Challanges = new Dictionary<string, SharedGroupDataRecord>();
    }

    /// <summary>
    /// A key written with a null value is removed from the shared group. No error callback is
    /// passed, so a failed delete is not reported here.
    /// </summary>
    public void RemoveChallange(string challangeId)
    {
        Dictionary<string, string> tmp_challengesData = new Dictionary<string, string>()
        {
            { challangeId, null }
        };

        UpdateSharedGroupDataRequest tmp_request = new UpdateSharedGroupDataRequest
        {
            SharedGroupId = "ChallangeAsyncList",
            Data = tmp_challengesData
        };
        
        PlayFabClientAPI.UpdateSharedGroupData(tmp_request, result => {

            GoTrianLog.Log("[ChallangeManager]: challange was delted!");

        }, null);

        // The counter is decremented and the list refetched as soon as the request is issued, not
        // when the delete is confirmed.
        GameOptions.NumberOfActiveNetworkEvents --;
        FetchAllChallanges();
    }

    /// <summary>
    /// Gathers the local player's Pendding records from both roles and removes those of the given
    /// status whose TimeStemp is more than seven days old; it runs once, from the first fetch.
    /// </summary>
    private void RemoveOldPlayerChallangeByStatus(ChallangeStatus status)
    {
        List<ChallangeRequest> tmp_challangeAsChallanger = GetChallangeWhereIAmChallanger(ChallangeStatus.Pendding);
        List<ChallangeRequest> tmp_challangeAsChallanged = GetChallangeWhereIWasChallanged(ChallangeStatus.Pendding);
        List<ChallangeRequest> tmp_requestToRemove = new List<ChallangeRequest>();

        for ( int i = 0; i< tmp_challangeAsChallanger.Count; i++)
        {
            ChallangeRequest tmp_challange = tmp_challangeAsChallanger[i];

            if (tmp_challange.Status != status.ToString())
                continue;

            //To prevent doubling a challanges when challange inintior play as pvp.
            if(!tmp_requestToRemove.Exists(j=> j == tmp_challange))
                tmp_requestToRemove.Add(tmp_challange);
        }

        for (int i = 0; i < tmp_challangeAsChallanged.Count; i++)
        {
            ChallangeRequest tmp_challange = tmp_challangeAsChallanged[i];

            if (tmp_challange.Status != status.ToString())
                continue;

            //To prevent doubling a challanges when challange inintior play as pvp.
            if (!tmp_requestToRemove.Exists(j => j == tmp_challange))
                tmp_requestToRemove.Add(tmp_challange);
        }

        for (int i = 0; i < tmp_requestToRemove.Count; i++)
        {
            ChallangeRequest tmp_challange = tmp_requestToRemove[i];
            // TimeStemp is refreshed by each save, so the age is measured from the last save
            // rather than from creation. ParseExact throws if the text does not match the
            // configured format.
            DateTime tmp_challangeDate = DateTime.ParseExact(tmp_challange.TimeStemp, Singleton<GameConfiguration>.Instance.DateTimeFormat, CultureInfo.InvariantCulture);

            // Example: a record last saved on day 1 at 10:00 UTC is removed by a cleanup that runs
            // after day 8 at 10:00 UTC.
            if (DateTime.Compare(tmp_challangeDate.AddDays(7), DateTime.UtcNow) < 0)
            {
                if (Debug.isDebugBuild)
                    GoTrianLog.Log("[ChallangeManager]: Remove old challange with id: " + tmp_challange.Guid + " created in: " + tmp_challange.TimeStemp);
                RemoveChallange(tmp_requestToRemove[i].Guid);
            }
        }
    }

    /// <summary>
    /// The match ignores order: seat 0 must be one of the two ids and seat 1 one of the two ids, so
    /// A against B and B against A both count. Every record needs at least two players.
    /// </summary>
    private ChallangeRequest GetChallangeForTwoPlayers(string playFabIdFirst, string playFabIdSecound)
    {
        foreach (KeyValuePair<string, SharedGroupDataRecord> entry in Challanges)
        {
            ChallangeRequest tmp_challange = JsonUtility.FromJson<ChallangeRequest>(entry.Value.Value);
            // SaveData.JSON receives the whole JSON string of the record.
            tmp_challange.SaveData.JSON = entry.Value.Value;

            if (tmp_challange.Players[0].PlayFabId != playFabIdFirst && tmp_challange.Players[0].PlayFabId != playFabIdSecound)               
                continue;
            
            if (tmp_challange.Players[1].PlayFabId == playFabIdFirst || tmp_challange.Players[1].PlayFabId == playFabIdSecound)
                return tmp_challange;
        }

        return null;
    }

    /// <summary>
    /// Finds records where the id sits in seat 0 or seat 1, whatever its role or the status.
    /// </summary>
    private List<ChallangeRequest> GetChallangesByPlayFabId(string playFabId)
    {
        List<ChallangeRequest> tmp_challanges = new List<ChallangeRequest>();

        foreach (KeyValuePair<string, SharedGroupDataRecord> entry in Challanges)
        {
            ChallangeRequest tmp_challange = JsonUtility.FromJson<ChallangeRequest>(entry.Value.Value);
            tmp_challange.SaveData.JSON = entry.Value.Value;

            if (tmp_challange.Players[0].PlayFabId == playFabId || tmp_challange.Players[1].PlayFabId == playFabId)
                tmp_challanges.Add(tmp_challange);
        }

        return tmp_challanges;
    }

    /// <summary>
    /// With showAll, the status argument is ignored and every record where the local player has
    /// IsChallanger set is returned.
    /// </summary>
    public List<ChallangeRequest> GetChallangeWhereIAmChallanger(ChallangeStatus status, bool showAll = false)
    {
        List<ChallangeRequest> tmp_result = null;

        if (!showAll)
            tmp_result = GetChallangerByPlayFabId(GOTNetworkManager.PlayerAccount.Remote.PlayFabId).FindAll(i => i.Status == status.ToString());
        else
            tmp_result = GetChallangerByPlayFabId(GOTNetworkManager.PlayerAccount.Remote.PlayFabId);

        return tmp_result; 
    }

    /// <summary>
    /// Same as GetChallangeWhereIAmChallanger, for records where the local player is listed without
    /// IsChallanger.
    /// </summary>
    public List<ChallangeRequest> GetChallangeWhereIWasChallanged(ChallangeStatus status, bool showAll = false)
    {
        List<ChallangeRequest> tmp_result = null;

        if (!showAll)
            tmp_result = GetChallangedByPlayFabId(GOTNetworkManager.PlayerAccount.Remote.PlayFabId).FindAll(i => i.Status == status.ToString());
        else
            tmp_result = GetChallangedByPlayFabId(GOTNetworkManager.PlayerAccount.Remote.PlayFabId);

        return tmp_result;
    }

    /// <summary>
    /// The role is read from each player's IsChallanger flag, not from seat order.
    /// </summary>
    private List<ChallangeRequest> GetChallangedByPlayFabId(string playFabId)
    {
        List<ChallangeRequest> tmp_result = new List<ChallangeRequest>();

        foreach (KeyValuePair<string, SharedGroupDataRecord> entry in Challanges)
        {
            ChallangeRequest tmp_challange = JsonUtility.FromJson<ChallangeRequest>(entry.Value.Value);
            tmp_challange.SaveData.JSON = entry.Value.Value;
            List<ChallangePlayer> tmp_challangePlayers = tmp_challange.Players.ToList();
            
            if (tmp_challangePlayers.Exists(i => i.PlayFabId == playFabId && !i.IsChallanger))
                tmp_result.Add(tmp_challange);
        }

        return tmp_result;
    }

    private List<ChallangeRequest> GetChallangerByPlayFabId(string playFabId)
    {
        List<ChallangeRequest> tmp_result = new List<ChallangeRequest>();

        foreach (KeyValuePair<string, SharedGroupDataRecord> entry in Challanges)
        {
            ChallangeRequest tmp_challange = JsonUtility.FromJson<ChallangeRequest>(entry.Value.Value);
            List<ChallangePlayer> tmp_challangePlayers = tmp_challange.Players.ToList();

            if (tmp_challangePlayers.Exists(i => i.PlayFabId == playFabId && i.IsChallanger))
                tmp_result.Add(tmp_challange);
        }

        return tmp_result;
    }

    public void FetchAllChallanges()
    {
        Singleton<YielderBehaviour>.Instance.Yielder.StartCoroutine(FetchAllChallangesCoroutyne());
    }

    /// <summary>
    /// Waits here, polling every 0.1 seconds, until GOTNetworkManager reports the cloud script URL
    /// as received.
    /// </summary>
    public IEnumerator FetchAllChallangesCoroutyne()
    {
        while(!GOTNetworkManager.CloudScriptUrlRecieved)
        {
            yield return new UnityEngine.WaitForSeconds(0.1f);
        }


        PlayFabClientAPI.RunCloudScript(new RunCloudScriptRequest() { ActionId = "getPlayerChallanges" },
                    (RunCloudScriptResult result) => {

                        // The result is read as an object with allChallangesCount and a data
                        // object that maps each guid to an object whose Value is the record JSON.
                        Dictionary<string, object> fieldContent = Json.Deserialize(result.Results.ToString()) as Dictionary<string, object>;
                        ChallangesInWorldCount = Int32.Parse(fieldContent["allChallangesCount"].ToString());
                        Dictionary<string, object> challangeData = fieldContent["data"] as Dictionary<string, object>;

                        // The same dictionary instance is cleared and refilled, so anyone holding
                        // it from an earlier message sees the new contents.
                        Challanges.Clear();

                        foreach (KeyValuePair<string, object> entry in challangeData)
                        {
                            Challanges.Add(entry.Key, new SharedGroupDataRecord() { Value = (entry.Value as Dictionary<string, object>)["Value"].ToString() });
                        }

                        GoTrianLog.Log("[ChallangeManager]: Challanges list fetched. ChallangesInWorld count: " + ChallangesInWorldCount + " Challanges Player: " + PlayerChallangesCount);
                        MessageKit<Dictionary<string, SharedGroupDataRecord>>.post(MessageTypes.OnChallangesListRecievied, Challanges);
                        // Posted twice, with and without the dictionary, for listeners of either
                        // signature.
                        MessageKit.post(MessageTypes.OnChallangesListRecievied);

                        // Runs on every fetch. If it throws because the current challenge is no
                        // longer listed, the one-time cleanup and isChallengedFetched below are
                        // not reached.
                        RefreshCurrentChallangeBoard();
                        if (_clearOldChallangeFinished)
                            return;

                        // The cleanup runs only after the first fetch, which also sets
                        // isChallengedFetched and so starts the periodic polling in Update.
                        RemoveOldPlayerChallangeByStatus(ChallangeStatus.Pendding);
                        _clearOldChallangeFinished = true;
                        isChallengedFetched = true;

                    }, GOTNetworkManager.OnPlayFabError, null);        
    }

    /// <summary>
    /// Deserializes records one by one until the guid matches. Callers must know the guid is
    /// listed, since a miss throws SystemException.
    /// </summary>
    public ChallangeRequest GetChallangeByGUID(string guid)
    {
        foreach (KeyValuePair<string, SharedGroupDataRecord> entry in Challanges)
        {
            ChallangeRequest tmp_challange = JsonUtility.FromJson<ChallangeRequest>(entry.Value.Value);
            tmp_challange.SaveData.JSON = entry.Value.Value;

            if (tmp_challange.Guid == guid)
                return tmp_challange;
        }

        throw new SystemException("ChallangeRequest not found");
    }

    /// <summary>
    /// Needs SaveData to hold the unzipped save; RefreshCurrentChallangeBoard fills it before
    /// calling.
    /// </summary>
    public bool IsMyTurnInChallange(ChallangeRequest challange)
    {     
        int tmp_currentPlayerTurn = challange.SaveData.CurrentPlayerTurn;

        // A turn of 0 counts as the local player's turn, whoever the local player is.
        if (tmp_currentPlayerTurn == 0)
            return true;

        // Turns are 1-based seats, so turn 2 reads Players[1].
        string tmp_playFabId = challange.Players[tmp_currentPlayerTurn - 1].PlayFabId;

        return tmp_playFabId == GOTNetworkManager.PlayerAccount.Remote.PlayFabId;
    }

    /// <summary>
    /// Reloads the board only when the fetched record makes it the local player's turn and its
    /// TimeStemp differs from the one held, meaning another save has been written since.
    /// </summary>
    private void RefreshCurrentChallangeBoard()
    {
        if (CurrentChallange == null)
            return;

        ChallangeRequest tmp_newChallangeData = GetChallangeByGUID(CurrentChallange.Guid);
        // The fetched save is zipped; the turn and the reload read it unzipped.
        tmp_newChallangeData.SaveData = JsonUtility.FromJson<SaveDataTemplate>(Zipper.UnzipStringToString(tmp_newChallangeData.SaveDataToSave));

        if (!IsMyTurnInChallange(tmp_newChallangeData))
            return;

        DateTime tmp_currentChallangeTimestemp = DateTime.ParseExact(CurrentChallange.TimeStemp, Singleton<GameConfiguration>.Instance.DateTimeFormat, CultureInfo.InvariantCulture);
        DateTime tmp_newChallangeTimestemp = DateTime.ParseExact(tmp_newChallangeData.TimeStemp, Singleton<GameConfiguration>.Instance.DateTimeFormat, CultureInfo.InvariantCulture);

        // Equal timestamps mean no save since the last load, so the running board is kept.
        if (DateTime.Compare(tmp_currentChallangeTimestemp, tmp_newChallangeTimestemp) == 0)
        {
            if (Debug.isDebugBuild)
                GoTrianLog.Log("[ChallangeManager]: Challange not changed on this time");

            return;
        }

        if (Debug.isDebugBuild)
            GoTrianLog.Log("[ChallangeManager]: Challange refreshing");

        // The fetched record replaces CurrentChallange before the reload, so its timestamp becomes
        // the new baseline for the next comparison.
        CurrentChallange = tmp_newChallangeData;
        Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.RefreshingBoard);

        LoadAndLaunchGame(CurrentChallange);
    }  

    /// <summary>
    /// The configuration is only tested for null: null starts a new game from the challenge's
    /// players, and anything else reloads from the challenge's own SaveData.
    /// </summary>
    public void LaunchGame(GamePlayConfiguration configuration, ChallangeRequest challange)
    {
        if (configuration == null)
        {
            CreateAndLaunchNewGame(challange);     
        }
        else
        {
            LoadAndLaunchGame(challange);
        }
    }

    private void CreateAndLaunchNewGame(ChallangeRequest request)
    {
        CurrentChallange = request;

        GamePlayConfiguration tmp_configuration = new GamePlayConfiguration()
        {
            Players = new List<PlayerTemplate>()
        };

        // PlayerId is the 1-based seat, matching the turn numbers that the sync stores.
        for (int i = 0; i < request.Players.Length; i++)
        {
            ChallangePlayer tmp_Player = request.Players[i];

            // Parses Color.ToString text: "RGBA(1.000, 0.000, 0.000, 1.000)" splits on commas into
            // "RGBA(1.000", " 0.000", " 0.000" and " 1.000)". Substring(5) drops "RGBA(", the
            // other parts are trimmed and the last loses ")", which gives 1, 0, 0, 1.
            string[] stringColorChanel = tmp_Player.Color.Split(',');
            stringColorChanel[0] = stringColorChanel[0].Substring(5);
            stringColorChanel[1] = stringColorChanel[1].Trim();
            stringColorChanel[2] = stringColorChanel[2].Trim();
            stringColorChanel[3] = stringColorChanel[3].Trim();
            stringColorChanel[3] = stringColorChanel[3].TrimEnd(')');

            Color tmp_playerColor =  new Color(float.Parse(stringColorChanel[0]), float.Parse(stringColorChanel[1]), float.Parse(stringColorChanel[2]), float.Parse(stringColorChanel[3]));

            // Only remote players get a PlayerNetwork, while the local player's seat gets null,
            // and no player is AI-controlled.
            tmp_configuration.Players.Add(new PlayerTemplate()
            {
                PlayerNetwork = tmp_Player.PlayFabId != GOTNetworkManager.PlayerAccount.Remote.PlayFabId ? new PlayerNetwork(GOTNetworkManager.PlayerAccount.PlayfabIDToFriendName(tmp_Player.PlayFabId), tmp_Player.PlayFabId) : null,
                PlayerId = i + 1,
                AiType = AiType.None,
                PlayerColor = tmp_playerColor
            });
        }

        tmp_configuration.Excludes = new List<ExcludeType>();
        // A null SaveData and an empty Excludes list start the game fresh.
        tmp_configuration.SaveData = null;
        GameWorkflow.Configuration = tmp_configuration;

        Singleton<GameWorkflow>.Instance.InitGamePlay(tmp_configuration);
    }

    /// <summary>
    /// Pairs configuration player i with challenge seat i, so the save's players must follow the
    /// order of Players and hold no more entries.
    /// </summary>
    private void LoadAndLaunchGame(ChallangeRequest request)
    {       
        CurrentChallange = request;

            GameWorkflow.Configuration =  request.SaveData.CreateGamePlayConfiguration();

            for (int i = 0; i < GameWorkflow.Configuration.Players.Count; i++)
            {
                PlayerTemplate tmp_playerConfig = GameWorkflow.Configuration.Players[i];
                ChallangePlayer tmp_challangePlayer = request.Players[i];

                tmp_playerConfig.PlayerNetwork = tmp_challangePlayer.PlayFabId != GOTNetworkManager.PlayerAccount.Remote.PlayFabId ? new PlayerNetwork(GOTNetworkManager.PlayerAccount.PlayfabIDToFriendName(tmp_challangePlayer.PlayFabId), tmp_challangePlayer.PlayFabId) : null;
            }

        // Outside the Game scene, all MessageKit listeners are cleared before the scene loads
        // asynchronously. Inside it, GameWorkflow restarts after GameWorkflow.Configuration has
        // been replaced.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Game")
        {
            MessageKitManager.clearAllMessageTables();
            SceneManager.LoadSceneAsync(Scenes.GAME);
        }
        else
        {
            Singleton<GameWorkflow>.Instance.RestartGame(-1);
        }
    }

    /// <summary>
    /// Loading scene index 0 clears the current challenge, so later saves and periodic refreshes
    /// have none to act on. The class is not a MonoBehaviour, so its owner must forward this call.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        if (level == 0)
        {
            CurrentChallange = null;
        }
    }

}
