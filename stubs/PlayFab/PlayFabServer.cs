// Stand-in for the PlayFab title server (a game's server: a plain stand-in, not rebuilt). It runs in process and
// keeps its state in server.json in the folder named by PLAYFAB_STANDIN_DATA (default: a folder under the system's
// temp folder), so a second run, or a second login in the same run, sees the same server. It answers the client
// calls the game makes and runs the cloud-script actions the game triggers; no network address is used.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
    /// <summary>A request the server refuses, with the code and message the client gets.</summary>
    public class PlayFabServerError : Exception
    {
        public PlayFabServerError(PlayFabErrorCode code, string message) : base(message)
        {
            Code = code;
        }

        public PlayFabErrorCode Code { get; private set; }
    }

    public static class PlayFabServer
    {
        private const string ChallengeGroup = "ChallangeAsyncList";
        private const string MatchmakingGroup = "MatchmakingList";

        /// <summary>What the server keeps.</summary>
        private class State
        {
            public int NextId = 1;
            public List<Account> Accounts = new List<Account>();
            public Dictionary<string, SharedGroup> SharedGroups = new Dictionary<string, SharedGroup>();
            public List<CatalogItem> Catalog = new List<CatalogItem>();
            public Dictionary<string, List<ItemInstance>> Coupons = new Dictionary<string, List<ItemInstance>>();
            public Dictionary<string, int> VirtualCurrencies = new Dictionary<string, int>();
        }

        private class Account
        {
            public string PlayFabId;
            public string Username;
            public string Email;
            public string PasswordHash;
            public string DisplayName;
            public DateTime Created;
            public List<string> DeviceIds = new List<string>();
            public List<string> PushTokens = new List<string>();
            public List<string> GoogleTokens = new List<string>();
            public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public List<string> Friends = new List<string>();
            public List<ItemInstance> Inventory = new List<ItemInstance>();
            public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
        }

        private class SharedGroup
        {
            public List<string> Members = new List<string>();
            public Dictionary<string, SharedGroupDataRecord> Data = new Dictionary<string, SharedGroupDataRecord>();
        }

        private static State state;

        /// <summary>The player this client is signed in as; each login replaces it, as the SDK's session does.</summary>
        private static string session;

        public static string Folder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("PLAYFAB_STANDIN_DATA");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "playfab-standin") : folder;
            }
        }

        private static string StateFile
        {
            get { return Path.Combine(Folder, "server.json"); }
        }

        /// <summary>
        /// Runs one call against the state as it is on disk, and writes the state back when the
        /// call went through.
        /// </summary>
        public static T Handle<T>(Func<T> call)
        {
            state = File.Exists(StateFile) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(StateFile)) : NewState();
            var result = call();
            Directory.CreateDirectory(Folder);
            File.WriteAllText(StateFile, JsonConvert.SerializeObject(state, Formatting.Indented));
            return result;
        }

        /// <summary>The title's data and content files, shipped beside the stand-in.</summary>
        private static string TitleFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "PlayFab"); }
        }

        /// <summary>A new server carries the title's catalog and currencies from TitleData.json.</summary>
        private static State NewState()
        {
            var titleData = JsonConvert.DeserializeObject<State>(File.ReadAllText(Path.Combine(TitleFolder, "TitleData.json")));
            return new State { Catalog = titleData.Catalog, VirtualCurrencies = titleData.VirtualCurrencies };
        }

        // Accounts and sign-in

        public static LoginResult LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request)
        {
            // The request's TitleId, OS and AndroidDevice are never read, so this one state
            // answers whatever title is named; the real service addresses each call to the title
            // with that ID.
            Require(request.AndroidDeviceId, "AndroidDeviceId");
            var account = state.Accounts.FirstOrDefault(a => a.DeviceIds.Contains(request.AndroidDeviceId));
            var created = false;
            if (account == null)
            {
                if (request.CreateAccount != true)
                {
                    throw new PlayFabServerError(PlayFabErrorCode.AccountNotFound, "User not found");
                }
                account = NewAccount();
                account.DeviceIds.Add(request.AndroidDeviceId);
                created = true;
            }
            return SignIn(account, created);
        }

        public static LoginResult LoginWithPlayFab(LoginWithPlayFabRequest request)
        {
            Require(request.Username, "Username");
            Require(request.Password, "Password");
            var account = state.Accounts.FirstOrDefault(a => Same(a.Username, request.Username));
            if (account == null)
            {
                throw new PlayFabServerError(PlayFabErrorCode.AccountNotFound, "User not found");
            }
            if (account.PasswordHash != Hash(request.Password))
            {
                throw new PlayFabServerError(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password");
            }
            return SignIn(account, false);
        }

        public static RegisterPlayFabUserResult RegisterPlayFabUser(RegisterPlayFabUserRequest request)
        {
            Require(request.Username, "Username");
            Require(request.Email, "Email");
            Require(request.Password, "Password");
            if (state.Accounts.Any(a => Same(a.Username, request.Username) || (request.DisplayName != null && Same(a.DisplayName, request.DisplayName))))
            {
                throw new PlayFabServerError(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
            }
            if (state.Accounts.Any(a => Same(a.Email, request.Email)))
            {
                throw new PlayFabServerError(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
            }
            var account = NewAccount();
            account.Username = request.Username;
            account.Email = request.Email;
            account.PasswordHash = Hash(request.Password);
            account.DisplayName = request.DisplayName;
            // The game goes on as the player it signed in as; the new account is used by logging in to it.
            return new RegisterPlayFabUserResult { PlayFabId = account.PlayFabId, SessionTicket = Ticket(account), Username = account.Username };
        }

        public static SendAccountRecoveryEmailResult SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request)
        {
            var account = state.Accounts.FirstOrDefault(a => request.Email != null && Same(a.Email, request.Email));
            if (account == null)
            {
                throw new PlayFabServerError(PlayFabErrorCode.InvalidParams, "Email address not found");
            }
            // Nothing is sent: the stub only writes a log line, where the real service mails a
            // recovery message to the address.
            UnityEngine.Debug.Log("[PlayFab stand-in] account recovery e-mail to " + account.Email);
            return new SendAccountRecoveryEmailResult();
        }

        public static GetAccountInfoResult GetAccountInfo(GetAccountInfoRequest request)
        {
            var caller = Caller();
            var account = request.PlayFabId != null ? Find(request.PlayFabId)
                : request.Username != null ? state.Accounts.FirstOrDefault(a => Same(a.Username, request.Username))
                : request.Email != null ? state.Accounts.FirstOrDefault(a => Same(a.Email, request.Email))
                : request.TitleDisplayName != null ? state.Accounts.FirstOrDefault(a => Same(a.DisplayName, request.TitleDisplayName))
                : caller;
            if (account == null)
            {
                throw new PlayFabServerError(PlayFabErrorCode.AccountNotFound, "User not found");
            }
            return new GetAccountInfoResult { AccountInfo = Info(account) };
        }

        public static UpdateUserTitleDisplayNameResult UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request)
        {
            var caller = Caller();
            Require(request.DisplayName, "DisplayName");
            if (state.Accounts.Any(a => a != caller && Same(a.DisplayName, request.DisplayName)))
            {
                throw new PlayFabServerError(PlayFabErrorCode.UsernameNotAvailable, "Name not available");
            }
            caller.DisplayName = request.DisplayName;
            return new UpdateUserTitleDisplayNameResult { DisplayName = caller.DisplayName };
        }

        /// <summary>A device leads to one account; ForceLink takes it from the account it led to before.</summary>
        public static LinkAndroidDeviceIDResult LinkAndroidDeviceID(LinkAndroidDeviceIDRequest request)
        {
            var caller = Caller();
            Require(request.AndroidDeviceId, "AndroidDeviceId");
            var other = state.Accounts.FirstOrDefault(a => a != caller && a.DeviceIds.Contains(request.AndroidDeviceId));
            if (other != null && request.ForceLink != true)
            {
                throw new PlayFabServerError(PlayFabErrorCode.LinkedDeviceAlreadyClaimed, "This device is linked to another player");
            }
            if (other != null)
            {
                other.DeviceIds.Remove(request.AndroidDeviceId);
            }
            if (!caller.DeviceIds.Contains(request.AndroidDeviceId))
            {
                caller.DeviceIds.Add(request.AndroidDeviceId);
            }
            return new LinkAndroidDeviceIDResult();
        }

        public static LinkGoogleAccountResult LinkGoogleAccount(LinkGoogleAccountRequest request)
        {
            var caller = Caller();
            Require(request.AccessToken, "AccessToken");
            // The access token itself is stored and compared as the Google identity, with no check
            // against Google, while the real service uses the token to find the Google account it
            // links. Here a new token for the same Google account counts as a different account,
            // and the same token on two players is what gives AccountAlreadyLinked.
            if (state.Accounts.Any(a => a != caller && a.GoogleTokens.Contains(request.AccessToken)))
            {
                throw new PlayFabServerError(PlayFabErrorCode.AccountAlreadyLinked, "Google account already linked to another player");
            }
            if (!caller.GoogleTokens.Contains(request.AccessToken))
            {
                caller.GoogleTokens.Add(request.AccessToken);
            }
            return new LinkGoogleAccountResult();
        }

        public static AndroidDevicePushNotificationRegistrationResult AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest request)
        {
            var caller = Caller();
            Require(request.DeviceToken, "DeviceToken");
            if (!caller.PushTokens.Contains(request.DeviceToken))
            {
                caller.PushTokens.Add(request.DeviceToken);
            }
            return new AndroidDevicePushNotificationRegistrationResult();
        }

        // Player data, statistics and friends

        public static GetUserDataResult GetUserData(GetUserDataRequest request)
        {
            var caller = Caller();
            var account = request.PlayFabId != null ? Find(request.PlayFabId) : caller;
            return new GetUserDataResult { Data = Visible(account, caller, request.Keys) };
        }

        public static UpdateUserDataResult UpdateUserData(UpdateUserDataRequest request)
        {
            var caller = Caller();
            foreach (var entry in request.Data ?? new Dictionary<string, string>())
            {
                if (entry.Value == null)
                {
                    caller.Data.Remove(entry.Key);
                }
                else
                {
                    caller.Data[entry.Key] = new UserDataRecord { Value = entry.Value, LastUpdated = DateTime.UtcNow, Permission = request.Permission ?? UserDataPermission.Private };
                }
            }
            foreach (var key in request.KeysToRemove ?? new List<string>())
            {
                caller.Data.Remove(key);
            }
            return new UpdateUserDataResult();
        }

        public static GetUserCombinedInfoResult GetUserCombinedInfo(GetUserCombinedInfoRequest request)
        {
            var caller = Caller();
            var account = request.PlayFabId != null ? Find(request.PlayFabId) : caller;
            var own = account == caller;
            // GetReadOnlyData is ignored and ReadOnlyData always comes back empty, because this
            // server keeps no read-only data; the real call returns the data the title wrote as
            // read-only for the player.
            return new GetUserCombinedInfoResult
            {
                PlayFabId = account.PlayFabId,
                AccountInfo = request.GetAccountInfo != false ? Info(account) : null,
                Inventory = request.GetInventory != false && own ? account.Inventory : null,
                VirtualCurrency = request.GetVirtualCurrency != false && own ? account.VirtualCurrency : null,
                Data = request.GetUserData != false ? Visible(account, caller, request.UserDataKeys) : new Dictionary<string, UserDataRecord>(),
                ReadOnlyData = new Dictionary<string, UserDataRecord>()
            };
        }

        public static GetUserStatisticsResult GetUserStatistics(GetUserStatisticsRequest request)
        {
            return new GetUserStatisticsResult { UserStatistics = new Dictionary<string, int>(Caller().Statistics) };
        }

        public static UpdateUserStatisticsResult UpdateUserStatistics(UpdateUserStatisticsRequest request)
        {
            var caller = Caller();
            foreach (var entry in request.UserStatistics ?? new Dictionary<string, int>())
            {
                caller.Statistics[entry.Key] = entry.Value;
            }
            return new UpdateUserStatisticsResult();
        }

        public static GetLeaderboardResult GetLeaderboard(GetLeaderboardRequest request)
        {
            Caller();
            Require(request.StatisticName, "StatisticName");
            var ranked = state.Accounts.Where(a => a.Statistics.ContainsKey(request.StatisticName))
                .OrderByDescending(a => a.Statistics[request.StatisticName])
                .Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, StatValue = a.Statistics[request.StatisticName], Position = i });
            return new GetLeaderboardResult { Leaderboard = ranked.Skip(request.StartPosition).Take(request.MaxResultsCount ?? 10).ToList() };
        }

        public static AddFriendResult AddFriend(AddFriendRequest request)
        {
            var caller = Caller();
            var friend = request.FriendPlayFabId != null ? state.Accounts.FirstOrDefault(a => a.PlayFabId == request.FriendPlayFabId)
                : request.FriendUsername != null ? state.Accounts.FirstOrDefault(a => Same(a.Username, request.FriendUsername))
                : request.FriendEmail != null ? state.Accounts.FirstOrDefault(a => Same(a.Email, request.FriendEmail))
                : request.FriendTitleDisplayName != null ? state.Accounts.FirstOrDefault(a => Same(a.DisplayName, request.FriendTitleDisplayName))
                : null;
            if (friend == null || friend == caller)
            {
                throw new PlayFabServerError(PlayFabErrorCode.AccountNotFound, "User not found");
            }
            if (caller.Friends.Contains(friend.PlayFabId))
            {
                throw new PlayFabServerError(PlayFabErrorCode.UsersAlreadyFriends, "Users are already friends");
            }
            caller.Friends.Add(friend.PlayFabId);
            return new AddFriendResult { Created = true };
        }

        public static RemoveFriendResult RemoveFriend(RemoveFriendRequest request)
        {
            if (!Caller().Friends.Remove(request.FriendPlayFabId ?? string.Empty))
            {
                throw new PlayFabServerError(PlayFabErrorCode.AccountNotFound, "Friend not found");
            }
            return new RemoveFriendResult();
        }

        public static GetFriendsListResult GetFriendsList(GetFriendsListRequest request)
        {
            // IncludeSteamFriends and IncludeFacebookFriends are ignored and AvatarId is never
            // set, so it stays zero; only players added through AddFriend are listed.
            var friends = Caller().Friends.Select(Find).Select(f => new FriendInfo { FriendPlayFabId = f.PlayFabId, Username = f.Username, TitleDisplayName = f.DisplayName });
            return new GetFriendsListResult { Friends = friends.ToList() };
        }

        public static UpdateSharedGroupDataResult UpdateSharedGroupData(UpdateSharedGroupDataRequest request)
        {
            var caller = Caller();
            var group = Group(request.SharedGroupId);
            foreach (var entry in request.Data ?? new Dictionary<string, string>())
            {
                if (entry.Value == null)
                {
                    group.Data.Remove(entry.Key);
                }
                else
                {
                    group.Data[entry.Key] = new SharedGroupDataRecord { Value = entry.Value, LastUpdatedBy = caller.PlayFabId, LastUpdated = DateTime.UtcNow, Permission = request.Permission ?? UserDataPermission.Private };
                }
            }
            foreach (var key in request.KeysToRemove ?? new List<string>())
            {
                group.Data.Remove(key);
            }
            return new UpdateSharedGroupDataResult();
        }

        // Catalog, inventory, currency and content

        public static GetCatalogItemsResult GetCatalogItems(GetCatalogItemsRequest request)
        {
            Caller();
            return new GetCatalogItemsResult { Catalog = state.Catalog.Where(i => request.CatalogVersion == null || i.CatalogVersion == request.CatalogVersion).ToList() };
        }

        public static GetUserInventoryResult GetUserInventory(GetUserInventoryRequest request)
        {
            var caller = Caller();
            return new GetUserInventoryResult { Inventory = caller.Inventory.ToList(), VirtualCurrency = new Dictionary<string, int>(caller.VirtualCurrency) };
        }

        /// <summary>The title lets no client grant itself currency.</summary>
        public static ModifyUserVirtualCurrencyResult AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request)
        {
            Caller();
            throw new PlayFabServerError(PlayFabErrorCode.APINotEnabledForGameClientAccess, "This method is not enabled for clients of this title");
        }

        /// <summary>For a test only: the signed-in player gets this much of a currency, as the title's own tools would give it.</summary>
        public static void AddVirtualCurrencyForTest(string currency, int amount)
        {
            Handle(() =>
            {
                var caller = Caller();
                return caller.VirtualCurrency[currency] = Balance(caller, currency) + amount;
            });
        }

        public static PurchaseItemResult PurchaseItem(PurchaseItemRequest request)
        {
            var caller = Caller();
            var item = state.Catalog.FirstOrDefault(i => i.ItemId == request.ItemId && (request.CatalogVersion == null || i.CatalogVersion == request.CatalogVersion));
            uint price;
            if (item == null || request.VirtualCurrency == null || item.VirtualCurrencyPrices == null || !item.VirtualCurrencyPrices.TryGetValue(request.VirtualCurrency, out price))
            {
                throw new PlayFabServerError(PlayFabErrorCode.ItemNotFound, "Item not found");
            }
            if (price != request.Price)
            {
                throw new PlayFabServerError(PlayFabErrorCode.InvalidParams, "Price does not match the catalog");
            }
            if (Balance(caller, request.VirtualCurrency) < price)
            {
                throw new PlayFabServerError(PlayFabErrorCode.InsufficientFunds, "Insufficient funds");
            }
            caller.VirtualCurrency[request.VirtualCurrency] = Balance(caller, request.VirtualCurrency) - (int)price;
            var granted = Grant(caller, item);
            granted.UnitCurrency = request.VirtualCurrency;
            granted.UnitPrice = price;
            return new PurchaseItemResult { Items = new List<ItemInstance> { granted } };
        }

        public static RedeemCouponResult RedeemCoupon(RedeemCouponRequest request)
        {
            var caller = Caller();
            List<ItemInstance> items;
            if (request.CouponCode == null || !state.Coupons.TryGetValue(request.CouponCode, out items))
            {
                throw new PlayFabServerError(PlayFabErrorCode.CouponCodeNotFound, "Coupon code not found");
            }
            state.Coupons.Remove(request.CouponCode);
            var granted = items.Select(i => Grant(caller, state.Catalog.First(c => c.ItemId == i.ItemId))).ToList();
            return new RedeemCouponResult { GrantedItems = granted };
        }

        /// <summary>The title's content files lie in the Content folder beside the title data.</summary>
        public static GetContentDownloadUrlResult GetContentDownloadUrl(GetContentDownloadUrlRequest request)
        {
            Caller();
            var file = Path.Combine(TitleFolder, "Content", request.Key ?? string.Empty);
            if (request.Key == null || !File.Exists(file))
            {
                throw new PlayFabServerError(PlayFabErrorCode.ItemNotFound, "Content not found: " + request.Key);
            }
            // The URL is a file: URI for the local copy under the Content folder, built by Uri
            // from the path, not an HTTP address as the real service returns. A reader that only
            // handles HTTP will not load it.
            return new GetContentDownloadUrlResult { URL = new Uri(file).AbsoluteUri };
        }

        // Cloud script

        public static GetCloudScriptUrlResult GetCloudScriptUrl(GetCloudScriptUrlRequest request)
        {
            Caller();
            // The URL uses a cloudscript: scheme that reaches no server, and nothing here reads it
            // back, because RunCloudScript answers in process; the real SDK addresses
            // RunCloudScript to the URL this call returns. With no Version given it ends in /1,
            // for example cloudscript:TITLE/1/testing when Testing is true.
            return new GetCloudScriptUrlResult { Url = "cloudscript:" + PlayFabSettings.TitleId + "/" + (request.Version ?? 1) + (request.Testing == true ? "/testing" : string.Empty) };
        }

        /// <summary>The actions the game triggers; each answers with JSON text, which the game parses.</summary>
        public static RunCloudScriptResult RunCloudScript(RunCloudScriptRequest request)
        {
            var caller = Caller();
            var parameters = request.Params != null ? JObject.FromObject(request.Params) : new JObject();
            object results;
            // Only these six action IDs, matched exactly and case-sensitively, are answered, by
            // code written into this stub, where the real service runs the title's uploaded
            // script; any other ID is refused with InvalidParams.
            switch (request.ActionId)
            {
                case "addUserToChallangeSharegGroupList":
                    results = Join(ChallengeGroup, caller, true);
                    break;
                case "addUserToMatchmakingSharedGroupList":
                    results = Matchmaking(caller, true);
                    break;
                case "removeUserFromMatchmakingSharedGroupList":
                    results = Matchmaking(caller, false);
                    break;
                case "getPlayerChallanges":
                    var challenges = Group(ChallengeGroup).Data;
                    results = new
                    {
                        allChallangesCount = challenges.Count,
                        data = challenges.Where(e => Involves(e.Value.Value, caller.PlayFabId))
                            .ToDictionary(e => e.Key, e => new { e.Value.Value, e.Value.LastUpdatedBy, e.Value.LastUpdated })
                    };
                    break;
                case "getRandomMatchmakingPlayer":
                    var others = Group(MatchmakingGroup).Members.Where(m => m != caller.PlayFabId).ToList();
                    results = others.Count == 0
                        ? (object)new { operationStatus = false }
                        : new { operationStatus = true, playerToChallange = others[new Random().Next(others.Count)] };
                    break;
                case "sendNotificationToPlayer":
                    results = Notify((string)parameters["playfabIdToSend"], (string)parameters["message"]);
                    break;
                default:
                    throw new PlayFabServerError(PlayFabErrorCode.InvalidParams, "Unknown cloud script action " + request.ActionId);
            }
            return new RunCloudScriptResult { ActionId = request.ActionId, Version = 1, Results = JsonConvert.SerializeObject(results) };
        }

        private static object Join(string groupId, Account caller, bool join)
        {
            var members = Group(groupId).Members;
            members.Remove(caller.PlayFabId);
            if (join)
            {
                members.Add(caller.PlayFabId);
            }
            return new { operationStatus = true, members = members.Count };
        }

        /// <summary>Opting in or out is kept in the group and in the player's public MatchmakingEnabled.</summary>
        private static object Matchmaking(Account caller, bool enabled)
        {
            caller.Data["MatchmakingEnabled"] = new UserDataRecord { Value = enabled.ToString(), LastUpdated = DateTime.UtcNow, Permission = UserDataPermission.Public };
            return Join(MatchmakingGroup, caller, enabled);
        }

        private static bool Involves(string challenge, string playFabId)
        {
            try
            {
                var players = JObject.Parse(challenge)["Players"] as JArray;
                return players != null && players.Any(p => (string)p["PlayFabId"] == playFabId);
            }
            catch (JsonException)
            {
                return false;
            }
        }

        /// <summary>A push goes to every device the player registered; there is none to reach without one.</summary>
        private static object Notify(string playFabId, string message)
        {
            var target = state.Accounts.FirstOrDefault(a => a.PlayFabId == playFabId);
            var devices = target == null ? 0 : target.PushTokens.Count;
            // Nothing is delivered: the push is only logged, and operationStatus tells whether the
            // target has at least one registered token, not whether a message reached a device.
            UnityEngine.Debug.Log("[PlayFab stand-in] push to " + playFabId + " on " + devices + " device(s): " + message);
            return new { operationStatus = devices > 0, devices };
        }

        // Helpers

        private static Account NewAccount()
        {
            // Each player starts with the title's currencies at their initial balance.
            var account = new Account { PlayFabId = (state.NextId++).ToString("X8"), Created = DateTime.UtcNow, VirtualCurrency = new Dictionary<string, int>(state.VirtualCurrencies) };
            state.Accounts.Add(account);
            return account;
        }

        private static LoginResult SignIn(Account account, bool created)
        {
            session = account.PlayFabId;
            // LastLoginTime is the time of this login, where the real service reports the player's
            // previous login.
            return new LoginResult { PlayFabId = account.PlayFabId, SessionTicket = Ticket(account), NewlyCreated = created, LastLoginTime = DateTime.UtcNow };
        }

        private static string Ticket(Account account)
        {
            return account.PlayFabId + "-" + Guid.NewGuid().ToString("N");
        }

        private static Account Caller()
        {
            // Who is calling comes only from the session field, which holds the last player signed
            // in through this process; the session ticket is never sent back or checked, while the
            // real service identifies the caller of each request by the ticket it carries.
            var caller = session == null ? null : state.Accounts.FirstOrDefault(a => a.PlayFabId == session);
            if (caller == null)
            {
                throw new PlayFabServerError(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            }
            return caller;
        }

        private static Account Find(string playFabId)
        {
            var account = state.Accounts.FirstOrDefault(a => a.PlayFabId == playFabId);
            if (account == null)
            {
                throw new PlayFabServerError(PlayFabErrorCode.AccountNotFound, "User not found");
            }
            return account;
        }

        private static UserAccountInfo Info(Account account)
        {
            return new UserAccountInfo
            {
                PlayFabId = account.PlayFabId,
                Username = account.Username,
                Created = account.Created,
                TitleInfo = new UserTitleInfo { DisplayName = account.DisplayName, Created = account.Created },
                PrivateInfo = new UserPrivateAccountInfo { Email = account.Email }
            };
        }

        /// <summary>A player sees all of their own data and the public data of others.</summary>
        private static Dictionary<string, UserDataRecord> Visible(Account account, Account caller, List<string> keys)
        {
            return account.Data.Where(e => (keys == null || keys.Count == 0 || keys.Contains(e.Key)) && (account == caller || e.Value.Permission == UserDataPermission.Public))
                .ToDictionary(e => e.Key, e => e.Value);
        }

        private static SharedGroup Group(string id)
        {
            Require(id, "SharedGroupId");
            SharedGroup group;
            if (!state.SharedGroups.TryGetValue(id, out group))
            {
                group = state.SharedGroups[id] = new SharedGroup();
            }
            return group;
        }

        private static int Balance(Account account, string currency)
        {
            int balance;
            return account.VirtualCurrency.TryGetValue(currency, out balance) ? balance : 0;
        }

        private static ItemInstance Grant(Account account, CatalogItem item)
        {
            var instance = new ItemInstance { ItemId = item.ItemId, ItemInstanceId = Guid.NewGuid().ToString("N"), ItemClass = item.ItemClass, CatalogVersion = item.CatalogVersion, DisplayName = item.DisplayName, PurchaseDate = DateTime.UtcNow };
            account.Inventory.Add(instance);
            return instance;
        }

        private static void Require(string value, string name)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new PlayFabServerError(PlayFabErrorCode.InvalidParams, name + " is required");
            }
        }

        private static bool Same(string a, string b)
        {
            return a != null && b != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static string Hash(string password)
        {
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(password)));
        }
    }
}
