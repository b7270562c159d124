/*
 * Requests one page of a statistic's leaderboard from PlayFab and broadcasts the entries through
 * MessageKit. Errors go to the shared network error handler.
 */
using Prime31.MessageKit;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

namespace Network {
    public static class Leaderboard {
        /// <summary>
        /// The statistic name is the enum member's name. Example: maxResultCount 10 with
        /// startPosition 20 asks for ten entries starting at position 20; 0 starts at the top.
        /// </summary>
        public static void GetLeaderboard(int maxResultCount, UserStatisticKeyType key, int startPosition = 0){
            PlayFabClientAPI.GetLeaderboard (new GetLeaderboardRequest () {
                MaxResultsCount = maxResultCount,
                StartPosition = startPosition,
                StatisticName = key.ToString()
            }, OnGetLeaderboardResponse, GOTNetworkManager.OnPlayFabError);
        }

        private static void OnGetLeaderboardResponse(GetLeaderboardResult result){
            // The raw entry list is posted; listeners subscribe to OnLeaderboardRecieved to
            // receive it.
            Prime31.MessageKit.MessageKit<List<PlayerLeaderboardEntry>>.post (MessageTypes.OnLeaderboardRecieved, result.Leaderboard);
        }
    }
}
