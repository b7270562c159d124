// Stand-in for the PlayFab client SDK's models (PlayFab.ClientModels): the requests and results the game sends and
// reads, with the members it uses.
using System;
using System.Collections.Generic;

namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        Success = 0,
        Unknown = 1,
        ServiceUnavailable = 1123,
        InvalidParams = 1000,
        AccountNotFound = 1001,
        InvalidUsernameOrPassword = 1142,
        UsernameNotAvailable = 1009,
        EmailAddressNotAvailable = 1006,
        InvalidEmailAddress = 1005,
        InvalidPassword = 1008,
        InvalidUsername = 1007,
        NotAuthenticated = 1074,
        ItemNotFound = 1047,
        InsufficientFunds = 1059,
        APINotEnabledForGameClientAccess = 1082,
        CouponCodeNotFound = 1128,
        UsersAlreadyFriends = 1183,
        AccountAlreadyLinked = 1011,
        LinkedDeviceAlreadyClaimed = 1012
    }

    /// <summary>
    /// Carries no ErrorDetails, the per-field messages that the SDK's PlayFabError holds for
    /// refused parameters, so callers here only ever get the single ErrorMessage.
    /// </summary>
    public class PlayFabError
    {
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public object CustomData;

        public override string ToString() { return Error + ": " + ErrorMessage; }
    }
}

namespace PlayFab.ClientModels
{
    public enum UserDataPermission
    {
        Private,
        Public
    }

    public class PlayFabResultCommon
    {
        public object Request;
        public object CustomData;
    }

    public class UserDataRecord
    {
        public string Value;
        public DateTime LastUpdated;
        public UserDataPermission? Permission;
    }

    public class SharedGroupDataRecord
    {
        public string Value;
        public string LastUpdatedBy;
        public DateTime LastUpdated;
        public UserDataPermission? Permission;
    }

    public class UserTitleInfo
    {
        public string DisplayName;
        public DateTime Created;
    }

    public class UserAccountInfo
    {
        public string PlayFabId;
        public string Username;
        public DateTime Created;
        public UserTitleInfo TitleInfo;
        public UserPrivateAccountInfo PrivateInfo;
    }

    public class UserPrivateAccountInfo
    {
        public string Email;
    }

    public class FriendInfo
    {
        public string FriendPlayFabId;
        public string Username;
        public string TitleDisplayName;
        public int AvatarId;
    }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public string DisplayName;
        public int StatValue;
        public int Position;
    }

    public class CatalogItem
    {
        public string ItemId;
        public string ItemClass;
        public string CatalogVersion;
        public string DisplayName;
        public string ItemImageUrl;
        public string CustomData;
        public Dictionary<string, uint> VirtualCurrencyPrices;
    }

    public class ItemInstance
    {
        public string ItemId;
        public string ItemInstanceId;
        public string ItemClass;
        public string CatalogVersion;
        public string DisplayName;
        public DateTime? PurchaseDate;
        public string UnitCurrency;
        public uint UnitPrice;
    }

    public class LoginWithAndroidDeviceIDRequest
    {
        public string TitleId;
        public string AndroidDeviceId;
        public string OS;
        public string AndroidDevice;
        public bool? CreateAccount;
    }

    public class LoginWithPlayFabRequest
    {
        public string TitleId;
        public string Username;
        public string Password;
    }

    public class LoginResult : PlayFabResultCommon
    {
        public string SessionTicket;
        public string PlayFabId;
        public bool NewlyCreated;
        public DateTime? LastLoginTime;
    }

    public class RegisterPlayFabUserRequest
    {
        public string TitleId;
        public string Username;
        public string Email;
        public string Password;
        public string DisplayName;
    }

    public class RegisterPlayFabUserResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public string SessionTicket;
        public string Username;
    }

    public class GetAccountInfoRequest
    {
        public string PlayFabId;
        public string Username;
        public string Email;
        public string TitleDisplayName;
    }

    public class GetAccountInfoResult : PlayFabResultCommon
    {
        public UserAccountInfo AccountInfo;
    }

    public class GetCloudScriptUrlRequest
    {
        public int? Version;
        public bool? Testing;
    }

    public class GetCloudScriptUrlResult : PlayFabResultCommon
    {
        public string Url;
    }

    public class RunCloudScriptRequest
    {
        public string ActionId;
        public object Params;
    }

    public class RunCloudScriptResult : PlayFabResultCommon
    {
        public string ActionId;
        public int Version;
        public object Results;
    }

    public class GetUserCombinedInfoRequest
    {
        public string PlayFabId;
        public bool? GetAccountInfo;
        public bool? GetInventory;
        public bool? GetVirtualCurrency;
        public bool? GetUserData;
        public List<string> UserDataKeys;
        public bool? GetReadOnlyData;
    }

    public class GetUserCombinedInfoResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public UserAccountInfo AccountInfo;
        public List<ItemInstance> Inventory;
        public Dictionary<string, int> VirtualCurrency;
        public Dictionary<string, UserDataRecord> Data;
        public Dictionary<string, UserDataRecord> ReadOnlyData;
    }

    public class GetUserDataRequest
    {
        public List<string> Keys;
        public string PlayFabId;
    }

    public class GetUserDataResult : PlayFabResultCommon
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
        public List<string> KeysToRemove;
        public UserDataPermission? Permission;
    }

    public class UpdateUserDataResult : PlayFabResultCommon
    {
    }

    public class UpdateUserStatisticsRequest
    {
        public Dictionary<string, int> UserStatistics;
    }

    public class UpdateUserStatisticsResult : PlayFabResultCommon
    {
    }

    public class GetUserStatisticsRequest
    {
    }

    public class GetUserStatisticsResult : PlayFabResultCommon
    {
        public Dictionary<string, int> UserStatistics;
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon
    {
        public string DisplayName;
    }

    public class SendAccountRecoveryEmailRequest
    {
        public string Email;
        public string TitleId;
    }

    public class SendAccountRecoveryEmailResult : PlayFabResultCommon
    {
    }

    public class AddFriendRequest
    {
        public string FriendPlayFabId;
        public string FriendUsername;
        public string FriendEmail;
        public string FriendTitleDisplayName;
    }

    public class AddFriendResult : PlayFabResultCommon
    {
        public bool Created;
    }

    public class RemoveFriendRequest
    {
        public string FriendPlayFabId;
    }

    public class RemoveFriendResult : PlayFabResultCommon
    {
    }

    public class GetFriendsListRequest
    {
        public bool? IncludeSteamFriends;
        public bool? IncludeFacebookFriends;
    }

    public class GetFriendsListResult : PlayFabResultCommon
    {
        public List<FriendInfo> Friends;
    }

    public class UpdateSharedGroupDataRequest
    {
        public string SharedGroupId;
        public Dictionary<string, string> Data;
        public List<string> KeysToRemove;
        public UserDataPermission? Permission;
    }

    public class UpdateSharedGroupDataResult : PlayFabResultCommon
    {
    }

    public class GetLeaderboardRequest
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
    }

    public class GetLeaderboardResult : PlayFabResultCommon
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class GetUserInventoryRequest
    {
    }

    public class GetUserInventoryResult : PlayFabResultCommon
    {
        public List<ItemInstance> Inventory;
        public Dictionary<string, int> VirtualCurrency;
    }

    public class RedeemCouponRequest
    {
        public string CouponCode;
        public string CatalogVersion;
    }

    public class RedeemCouponResult : PlayFabResultCommon
    {
        public List<ItemInstance> GrantedItems;
    }

    public class AddUserVirtualCurrencyRequest
    {
        public string VirtualCurrency;
        public int Amount;
    }

    public class ModifyUserVirtualCurrencyResult : PlayFabResultCommon
    {
    }

    public class PurchaseItemRequest
    {
        public string ItemId;
        public string VirtualCurrency;
        public int Price;
        public string CatalogVersion;
    }

    public class PurchaseItemResult : PlayFabResultCommon
    {
        public List<ItemInstance> Items;
    }

    public class GetCatalogItemsRequest
    {
        public string CatalogVersion;
    }

    public class GetCatalogItemsResult : PlayFabResultCommon
    {
        public List<CatalogItem> Catalog;
    }

    public class GetContentDownloadUrlRequest
    {
        public string Key;
    }

    public class GetContentDownloadUrlResult : PlayFabResultCommon
    {
        public string URL;
    }

    public class AndroidDevicePushNotificationRegistrationRequest
    {
        public string DeviceToken;
        public bool? SendPushNotificationConfirmation;
        public string ConfirmationMessege;
    }

    public class AndroidDevicePushNotificationRegistrationResult : PlayFabResultCommon
    {
    }

    public class LinkAndroidDeviceIDRequest
    {
        public string AndroidDeviceId;
        public string OS;
        public string AndroidDevice;
        public bool? ForceLink;
    }

    public class LinkAndroidDeviceIDResult : PlayFabResultCommon
    {
    }

    public class LinkGoogleAccountRequest
    {
        public string AccessToken;
    }

    public class LinkGoogleAccountResult : PlayFabResultCommon
    {
    }

    public class LinkGameCenterAccountResult : PlayFabResultCommon
    {
    }
}
