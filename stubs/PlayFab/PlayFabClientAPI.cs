// Stand-in for the PlayFab client API (a game server, not rebuilt here). Every call goes to the in-process server
// (PlayFabServer.cs) and answers on a later frame, like the real SDK: the result with its request and custom data,
// or a PlayFabError with the server's code.
using System;
using PlayFab.ClientModels;
using UnityEngine.Standin;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public static class PlayFabClientAPI
    {
        public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.AddFriend(request), request, resultCallback, errorCallback, customData);
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.AddUserVirtualCurrency(request), request, resultCallback, errorCallback, customData);
        }

        public static void AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest request, Action<AndroidDevicePushNotificationRegistrationResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.AndroidDevicePushNotificationRegistration(request), request, resultCallback, errorCallback, customData);
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.GetAccountInfo(request), request, resultCallback, errorCallback, customData);
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.GetCatalogItems(request), request, resultCallback, errorCallback, customData);
        }

        public static void GetCloudScriptUrl(GetCloudScriptUrlRequest request, Action<GetCloudScriptUrlResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.GetCloudScriptUrl(request), request, resultCallback, errorCallback, customData);
        }

        public static void GetContentDownloadUrl(GetContentDownloadUrlRequest request, Action<GetContentDownloadUrlResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.GetContentDownloadUrl(request), request, resultCallback, errorCallback, customData);
        }

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.GetFriendsList(request), request, resultCallback, errorCallback, customData);
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.GetLeaderboard(request), request, resultCallback, errorCallback, customData);
        }

        public static void GetUserCombinedInfo(GetUserCombinedInfoRequest request, Action<GetUserCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.GetUserCombinedInfo(request), request, resultCallback, errorCallback, customData);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.GetUserData(request), request, resultCallback, errorCallback, customData);
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.GetUserInventory(request), request, resultCallback, errorCallback, customData);
        }

        public static void GetUserStatistics(GetUserStatisticsRequest request, Action<GetUserStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.GetUserStatistics(request), request, resultCallback, errorCallback, customData);
        }

        public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest request, Action<LinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.LinkAndroidDeviceID(request), request, resultCallback, errorCallback, customData);
        }

        public static void LinkGoogleAccount(LinkGoogleAccountRequest request, Action<LinkGoogleAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.LinkGoogleAccount(request), request, resultCallback, errorCallback, customData);
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.LoginWithAndroidDeviceID(request), request, resultCallback, errorCallback, customData);
        }

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.LoginWithPlayFab(request), request, resultCallback, errorCallback, customData);
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.PurchaseItem(request), request, resultCallback, errorCallback, customData);
        }

        public static void RedeemCoupon(RedeemCouponRequest request, Action<RedeemCouponResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.RedeemCoupon(request), request, resultCallback, errorCallback, customData);
        }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.RegisterPlayFabUser(request), request, resultCallback, errorCallback, customData);
        }

        public static void RemoveFriend(RemoveFriendRequest request, Action<RemoveFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.RemoveFriend(request), request, resultCallback, errorCallback, customData);
        }

        public static void RunCloudScript(RunCloudScriptRequest request, Action<RunCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.RunCloudScript(request), request, resultCallback, errorCallback, customData);
        }

        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<SendAccountRecoveryEmailResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.SendAccountRecoveryEmail(request), request, resultCallback, errorCallback, customData);
        }

        public static void UpdateSharedGroupData(UpdateSharedGroupDataRequest request, Action<UpdateSharedGroupDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.UpdateSharedGroupData(request), request, resultCallback, errorCallback, customData);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.UpdateUserData(request), request, resultCallback, errorCallback, customData);
        }

        public static void UpdateUserStatistics(UpdateUserStatisticsRequest request, Action<UpdateUserStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.UpdateUserStatistics(request), request, resultCallback, errorCallback, customData);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Answer(() => PlayFabServer.UpdateUserTitleDisplayName(request), request, resultCallback, errorCallback, customData);
        }

        private static void Answer<T>(Func<T> call, object request, Action<T> resultCallback, Action<PlayFabError> errorCallback, object customData) where T : PlayFabResultCommon
        {
            T result = null;
            PlayFabError error = null;
            try
            {
                // The server call runs, and changes the saved state, right here when the API
                // method is called; only the callback waits for the next frame. The real SDK sends
                // an HTTP request and the service acts on it later, so code that reads state
                // straight after a call sees the change sooner here than it would with the real
                // service.
                result = PlayFabServer.Handle(call);
                result.Request = request;
                result.CustomData = customData;
            }
            catch (PlayFabServerError refused)
            {
                // Every refusal arrives as HTTP 400 BadRequest, whatever its error code, while the
                // real SDK copies the HTTP status the service answered with.
                error = new PlayFabError { HttpCode = 400, HttpStatus = "BadRequest", Error = refused.Code, ErrorMessage = refused.Message, CustomData = customData };
            }
            Engine.NextFrame(() =>
            {
                if (error == null && resultCallback != null)
                {
                    resultCallback(result);
                }
                else if (error != null && errorCallback != null)
                {
                    errorCallback(error);
                }
            });
        }
    }
}
