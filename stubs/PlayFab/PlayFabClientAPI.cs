// Stand-in for the PlayFab client SDK (PlayFabClientAPI, PlayFabSettings, PlayFabError): each call is worked out at once on the in-memory title (PlayFabTitle) and answered in the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
        public static PlayFabLogLevel LogLevel;
    }

    /// <summary>
    /// Both interfaces are empty in this stub, while the SDK's transport plugin interface declares
    /// the members that carry requests.
    /// </summary>
    public interface ITransportPlugin { }
    public interface IPlayFabPlugin { }

    /// <summary>
    /// Only a few codes are declared, and C# numbers them from zero, while the SDK's enum gives
    /// each code the service's own number (InvalidParams is 1000 there), so casting a code to int
    /// gives other values here.
    /// </summary>
    public enum PlayFabErrorCode
    {
        ConnectionError, InvalidParams, InvalidTitleId, NotAuthenticated, AccountNotFound, AccountBanned, AccountDeleted, AccountAlreadyLinked, AccountNotLinked,
        LinkedIdentifierAlreadyClaimed, InvalidUsernameOrPassword, InvalidEmailOrPassword, InvalidFacebookToken, InvalidSteamTicket,
        InvalidUsername, InvalidPassword, InvalidEmailAddress, UsernameNotAvailable, EmailAddressNotAvailable, DuplicateEmail, NameNotAvailable,
        ItemNotFound, StoreNotFound, WrongVirtualCurrency, WrongPrice, InsufficientFunds, CouponCodeNotFound, ContainerNotOwned, InvalidReceipt
    }

    /// <summary>
    /// Unlike the SDK's error, this one has no HttpCode, HttpStatus or ErrorDetails.
    /// </summary>
    public class PlayFabError
    {
        public string ApiEndpoint;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public string GenerateErrorReport() => ApiEndpoint + ": " + ErrorMessage;
    }

    /// The SDK's own per-frame object: it hands each answer to its callback in the Update after the call.
    public class PlayFabHttp : MonoBehaviour
    {
        static PlayFabHttp instance;
        readonly List<Action> pending = new List<Action>();

        internal static void Send(Action answer)
        {
            if (instance == null) instance = new GameObject("PlayFabHttp").AddComponent<PlayFabHttp>();
            instance.pending.Add(answer);
        }

        void Update()
        {
            for (int n = pending.Count; n > 0 && pending.Count > 0; n--)
            {
                var answer = pending[0];
                pending.RemoveAt(0);
                answer();
            }
        }
    }

    public static class PlayFabClientAPI
    {
        class Fail : Exception
        {
            public readonly PlayFabErrorCode code;
            public Fail(PlayFabErrorCode code, string message) : base(message) { this.code = code; }
        }

        static PlayFabTitle.Account player;
        static string session;

        public static bool IsClientLoggedIn() => player != null;
        public static void ForgetAllCredentials() { player = null; session = null; }

        static void Answer<T>(string api, Func<T> work, Action<T> ok, ErrorCallback fail, bool signedIn = true)
        {
            T result = default;
            PlayFabError error = null;
            try
            {
                if (Application.internetReachability == NetworkReachability.NotReachable) throw new Fail(PlayFabErrorCode.ConnectionError, "Cannot reach the PlayFab service");
                if (signedIn && player == null) throw new Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                result = work();
            }
            catch (Fail f) { error = new PlayFabError { ApiEndpoint = "/Client/" + api, Error = f.code, ErrorMessage = f.Message }; }
            PlayFabHttp.Send(() => { if (error == null) ok?.Invoke(result); else fail?.Invoke(error); });
        }

        static void Reject<T>(string api, PlayFabErrorCode code, string message, Action<T> ok, ErrorCallback fail) => Answer<T>(api, () => throw new Fail(code, message), ok, fail, false);

        static void Require(bool ok, PlayFabErrorCode code, string message) { if (!ok) throw new Fail(code, message); }

        // ---- sign-in ----
        static void Login(string api, string titleId, string key, Func<PlayFabTitle.Account, bool> match, bool create, Action<PlayFabTitle.Account> claim,
            GetPlayerCombinedInfoRequestParams info, Action<LoginResult> ok, ErrorCallback fail, Action<PlayFabTitle.Account> password = null)
        {
            Answer(api, () =>
            {
                Require(!string.IsNullOrEmpty(titleId ?? PlayFabSettings.TitleId), PlayFabErrorCode.InvalidTitleId, "Must have PlayFabSettings.TitleId set to call this method");
                Require(!string.IsNullOrEmpty(key), PlayFabErrorCode.InvalidParams, "The sign-in identifier is required");
                var account = PlayFabTitle.accounts.FirstOrDefault(match);
                Require(account != null || create, PlayFabErrorCode.AccountNotFound, "User not found");
                if (account == null) claim(account = PlayFabTitle.NewAccount());
                password?.Invoke(account);
                return SignIn(account, info);
            }, ok, fail, false);
        }

        static LoginResult SignIn(PlayFabTitle.Account account, GetPlayerCombinedInfoRequestParams info)
        {
            player = account;
            session = account.id + "-" + Guid.NewGuid().ToString("N");
            // Only InfoResultPayload is filled, unlike the service, whose login result also gives
            // the PlayFabId, the session ticket and whether the account was just created.
            return new LoginResult { InfoResultPayload = Combined(account, info) };
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest r, Action<LoginResult> ok, ErrorCallback fail) =>
            Login("LoginWithCustomID", r.TitleId, r.CustomId, a => a.customId == r.CustomId, r.CreateAccount == true, a => a.customId = r.CustomId, r.InfoRequestParameters, ok, fail);

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest r, Action<LoginResult> ok, ErrorCallback fail) =>
            Login("LoginWithAndroidDeviceID", r.TitleId, r.AndroidDeviceId, a => a.androidId == r.AndroidDeviceId, r.CreateAccount == true, a => a.androidId = r.AndroidDeviceId, r.InfoRequestParameters, ok, fail);

        public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest r, Action<LoginResult> ok, ErrorCallback fail) =>
            Login("LoginWithIOSDeviceID", r.TitleId, r.DeviceId, a => a.iosId == r.DeviceId, r.CreateAccount == true, a => a.iosId = r.DeviceId, r.InfoRequestParameters, ok, fail);

        public static void LoginWithPlayFab(LoginWithPlayFabRequest r, Action<LoginResult> ok, ErrorCallback fail) =>
            Login("LoginWithPlayFab", r.TitleId, r.Username, a => a.username != null && string.Equals(a.username, r.Username, StringComparison.OrdinalIgnoreCase), false, null, r.InfoRequestParameters, ok, fail,
                a => Require(a.password == r.Password, PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password"));

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest r, Action<LoginResult> ok, ErrorCallback fail) =>
            Login("LoginWithEmailAddress", r.TitleId, r.Email, a => a.email != null && string.Equals(a.email, r.Email, StringComparison.OrdinalIgnoreCase), false, null, r.InfoRequestParameters, ok, fail,
                a => Require(a.password == r.Password, PlayFabErrorCode.InvalidEmailOrPassword, "Invalid email address or password"));

        public static void LoginWithFacebook(LoginWithFacebookRequest r, Action<LoginResult> ok, ErrorCallback fail)
        {
            string fbUser = Facebook.Unity.FB.UserOfToken(r.AccessToken);
            if (fbUser == null) Reject("LoginWithFacebook", PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook access token", ok, fail);
            else Login("LoginWithFacebook", r.TitleId, fbUser, a => a.facebookId == fbUser, r.CreateAccount == true, a => a.facebookId = fbUser, r.InfoRequestParameters, ok, fail);
        }

        public static void LoginWithSteam(LoginWithSteamRequest r, Action<LoginResult> ok, ErrorCallback fail)
        {
            string steamUser = Steamworks.SteamLocalUser.UserOfTicket(r.SteamTicket);
            if (steamUser == null) Reject("LoginWithSteam", PlayFabErrorCode.InvalidSteamTicket, "Steam ticket could not be validated", ok, fail);
            else Login("LoginWithSteam", r.TitleId, steamUser, a => a.steamId == steamUser, r.CreateAccount == true, a => a.steamId = steamUser, r.InfoRequestParameters, ok, fail);
        }

        // ---- account management ----
        static void CheckCredentials(string username, string email, string password, string exceptId)
        {
            Require(string.IsNullOrEmpty(username) || (username.Length >= 3 && username.Length <= 20 && username.All(char.IsLetterOrDigit)), PlayFabErrorCode.InvalidUsername, "Username must be 3 to 20 letters or digits");
            Require(email != null && email.IndexOf('@') > 0 && email.IndexOf('@') < email.Length - 1, PlayFabErrorCode.InvalidEmailAddress, "Email address is not valid");
            Require(password != null && password.Length >= 6 && password.Length <= 100, PlayFabErrorCode.InvalidPassword, "Password must be between 6 and 100 characters");
            Require(string.IsNullOrEmpty(username) || !PlayFabTitle.accounts.Any(a => a.id != exceptId && string.Equals(a.username, username, StringComparison.OrdinalIgnoreCase)), PlayFabErrorCode.UsernameNotAvailable, "Username not available");
            Require(!PlayFabTitle.accounts.Any(a => a.id != exceptId && string.Equals(a.email, email, StringComparison.OrdinalIgnoreCase)), PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
        }

        /// <summary>
        /// The result comes back empty, while the service's register result gives the new
        /// PlayFabId, the session ticket and the username.
        /// </summary>
        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest r, Action<RegisterPlayFabUserResult> ok, ErrorCallback fail) => Answer("RegisterPlayFabUser", () =>
        {
            Require(!string.IsNullOrEmpty(r.TitleId ?? PlayFabSettings.TitleId), PlayFabErrorCode.InvalidTitleId, "Must have PlayFabSettings.TitleId set to call this method");
            CheckCredentials(r.Username, r.Email, r.Password, null);
            var a = PlayFabTitle.NewAccount();
            a.username = string.IsNullOrEmpty(r.Username) ? null : r.Username;
            a.email = r.Email;
            a.password = r.Password;
            if (!string.IsNullOrEmpty(r.DisplayName)) a.displayName = r.DisplayName;
            SignIn(a, null);
            return new RegisterPlayFabUserResult();
        }, ok, fail, false);

        public static void AddUsernamePassword(AddUsernamePasswordRequest r, Action<AddUsernamePasswordResult> ok, ErrorCallback fail) => Answer("AddUsernamePassword", () =>
        {
            Require(player.email == null, PlayFabErrorCode.AccountAlreadyLinked, "This account already has a username and password");
            Require(!string.IsNullOrEmpty(r.Username), PlayFabErrorCode.InvalidUsername, "Username is required");
            CheckCredentials(r.Username, r.Email, r.Password, player.id);
            player.username = r.Username;
            player.email = r.Email;
            player.password = r.Password;
            return new AddUsernamePasswordResult();
        }, ok, fail);

        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest r, Action<SendAccountRecoveryEmailResult> ok, ErrorCallback fail) => Answer("SendAccountRecoveryEmail", () =>
        {
            Require(PlayFabTitle.accounts.Any(a => string.Equals(a.email, r.Email, StringComparison.OrdinalIgnoreCase)), PlayFabErrorCode.AccountNotFound, "No account with that email address");
            PlayFabTitle.RecoveryEmails.Add(r.Email);
            return new SendAccountRecoveryEmailResult();
        }, ok, fail, false);

        static void Link(Func<PlayFabTitle.Account, string> idOf, Action<PlayFabTitle.Account, string> set, string id, bool force)
        {
            var other = PlayFabTitle.accounts.FirstOrDefault(a => a != player && idOf(a) == id);
            Require(other == null || force, PlayFabErrorCode.LinkedIdentifierAlreadyClaimed, "This identifier is already linked to another account");
            if (other != null) set(other, null);
            set(player, id);
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest r, Action<LinkFacebookAccountResult> ok, ErrorCallback fail) => Answer("LinkFacebookAccount", () =>
        {
            string fbUser = Facebook.Unity.FB.UserOfToken(r.AccessToken);
            Require(fbUser != null, PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook access token");
            Require(player.facebookId == null || player.facebookId == fbUser, PlayFabErrorCode.AccountAlreadyLinked, "This account is already linked to another Facebook user");
            Link(a => a.facebookId, (a, v) => a.facebookId = v, fbUser, r.ForceLink == true);
            return new LinkFacebookAccountResult();
        }, ok, fail);

        public static void UnlinkFacebookAccount(UnlinkFacebookAccountRequest r, Action<UnlinkFacebookAccountResult> ok, ErrorCallback fail) => Answer("UnlinkFacebookAccount", () =>
        {
            Require(player.facebookId != null, PlayFabErrorCode.AccountNotLinked, "No Facebook account is linked");
            player.facebookId = null;
            return new UnlinkFacebookAccountResult();
        }, ok, fail);

        public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest r, Action<LinkAndroidDeviceIDResult> ok, ErrorCallback fail) =>
            Answer("LinkAndroidDeviceID", () => { Link(a => a.androidId, (a, v) => a.androidId = v, r.AndroidDeviceId, r.ForceLink == true); return new LinkAndroidDeviceIDResult(); }, ok, fail);

        public static void LinkIOSDeviceID(LinkIOSDeviceIDRequest r, Action<LinkIOSDeviceIDResult> ok, ErrorCallback fail) =>
            Answer("LinkIOSDeviceID", () => { Link(a => a.iosId, (a, v) => a.iosId = v, r.DeviceId, r.ForceLink == true); return new LinkIOSDeviceIDResult(); }, ok, fail);

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest r, Action<UpdateUserTitleDisplayNameResult> ok, ErrorCallback fail) => Answer("UpdateUserTitleDisplayName", () =>
        {
            Require(r.DisplayName != null && r.DisplayName.Length >= 3 && r.DisplayName.Length <= 25, PlayFabErrorCode.InvalidParams, "DisplayName must be between 3 and 25 characters");
            Require(!PlayFabTitle.accounts.Any(a => a != player && a.displayName == r.DisplayName), PlayFabErrorCode.NameNotAvailable, "Name not available");
            player.displayName = r.DisplayName;
            return new UpdateUserTitleDisplayNameResult { DisplayName = r.DisplayName };
        }, ok, fail);

        public static void GetAccountInfo(GetAccountInfoRequest r, Action<GetAccountInfoResult> ok, ErrorCallback fail) =>
            Answer("GetAccountInfo", () => new GetAccountInfoResult { AccountInfo = AccountInfo(player) }, ok, fail);

        public static void GetPlayerProfile(GetPlayerProfileRequest r, Action<GetPlayerProfileResult> ok, ErrorCallback fail) =>
            Answer("GetPlayerProfile", () => new GetPlayerProfileResult { PlayerProfile = Profile(r.PlayFabId == null ? player : Find(r.PlayFabId)) }, ok, fail);

        /// <summary>
        /// Returns this stub's own session string rather than a token issued for Photon by the
        /// service.
        /// </summary>
        public static void GetPhotonAuthenticationToken(GetPhotonAuthenticationTokenRequest r, Action<GetPhotonAuthenticationTokenResult> ok, ErrorCallback fail) =>
            Answer("GetPhotonAuthenticationToken", () => new GetPhotonAuthenticationTokenResult { PhotonCustomAuthenticationToken = session }, ok, fail);

        static PlayFabTitle.Account Find(string id) => PlayFabTitle.accounts.FirstOrDefault(a => a.id == id) ?? throw new Fail(PlayFabErrorCode.AccountNotFound, "User not found");

        static UserAccountInfo AccountInfo(PlayFabTitle.Account a) => new UserAccountInfo
        {
            PlayFabId = a.id, Username = a.username,
            PrivateInfo = new UserPrivateAccountInfo { Email = a.email },
            TitleInfo = new UserTitleInfo { DisplayName = a.displayName },
            CustomIdInfo = a.customId == null ? null : new UserCustomIdInfo { CustomId = a.customId },
            AndroidDeviceInfo = a.androidId == null ? null : new UserAndroidDeviceInfo { AndroidDeviceId = a.androidId },
            IosDeviceInfo = a.iosId == null ? null : new UserIosDeviceInfo { IosDeviceId = a.iosId },
            FacebookInfo = a.facebookId == null ? null : new UserFacebookInfo { FacebookId = a.facebookId },
            SteamInfo = a.steamId == null ? null : new UserSteamInfo { SteamId = a.steamId },
        };

        static PlayerProfileModel Profile(PlayFabTitle.Account a) => new PlayerProfileModel { PlayerId = a.id, DisplayName = a.displayName };

        static GetPlayerCombinedInfoResultPayload Combined(PlayFabTitle.Account a, GetPlayerCombinedInfoRequestParams p)
        {
            p = p ?? new GetPlayerCombinedInfoRequestParams();
            return new GetPlayerCombinedInfoResultPayload
            {
                AccountInfo = p.GetUserAccountInfo ? AccountInfo(a) : null,
                PlayerProfile = p.GetPlayerProfile ? Profile(a) : null,
                UserData = p.GetUserData ? new Dictionary<string, UserDataRecord>(a.data) : null,
                UserDataVersion = a.dataVersion,
                UserInventory = p.GetUserInventory ? a.inventory.ToList() : null,
                UserVirtualCurrency = p.GetUserVirtualCurrency ? new Dictionary<string, int>(a.currency) : null,
            };
        }

        // ---- title data, catalog, stores, news ----
        public static void GetTitleData(GetTitleDataRequest r, Action<GetTitleDataResult> ok, ErrorCallback fail) =>
            Answer("GetTitleData", () => new GetTitleDataResult { Data = new Dictionary<string, string>(PlayFabTitle.Data) }, ok, fail);

        /// <summary>
        /// The request's CatalogVersion is ignored, so the one in-memory catalog is returned
        /// whatever version is asked for.
        /// </summary>
        public static void GetCatalogItems(GetCatalogItemsRequest r, Action<GetCatalogItemsResult> ok, ErrorCallback fail) =>
            Answer("GetCatalogItems", () => new GetCatalogItemsResult { Catalog = PlayFabTitle.Catalog.ToList() }, ok, fail);

        public static void GetStoreItems(GetStoreItemsRequest r, Action<GetStoreItemsResult> ok, ErrorCallback fail) => Answer("GetStoreItems", () =>
        {
            Require(r.StoreId != null && PlayFabTitle.Stores.ContainsKey(r.StoreId), PlayFabErrorCode.StoreNotFound, "Store not found: " + r.StoreId);
            return new GetStoreItemsResult { Store = PlayFabTitle.Stores[r.StoreId].ToList() };
        }, ok, fail);

        public static void GetTitleNews(GetTitleNewsRequest r, Action<GetTitleNewsResult> ok, ErrorCallback fail) =>
            Answer("GetTitleNews", () => new GetTitleNewsResult { News = PlayFabTitle.News.OrderByDescending(n => n.Timestamp).ToList() }, ok, fail);

        // ---- player data, inventory, statistics ----
        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest r, Action<GetPlayerCombinedInfoResult> ok, ErrorCallback fail) =>
            Answer("GetPlayerCombinedInfo", () => new GetPlayerCombinedInfoResult { InfoResultPayload = Combined(player, r.InfoRequestParameters) }, ok, fail);

        /// <summary>
        /// The request's PlayFabId is ignored, so this always reads the signed-in player's data,
        /// while the service can read another player's data by that id.
        /// </summary>
        public static void GetUserData(GetUserDataRequest r, Action<GetUserDataResult> ok, ErrorCallback fail) =>
            Answer("GetUserData", () => new GetUserDataResult { Data = player.data.Where(d => r.Keys == null || r.Keys.Contains(d.Key)).ToDictionary(d => d.Key, d => d.Value), DataVersion = player.dataVersion }, ok, fail);

        public static void UpdateUserData(UpdateUserDataRequest r, Action<UpdateUserDataResult> ok, ErrorCallback fail) => Answer("UpdateUserData", () =>
        {
            foreach (var d in r.Data ?? new Dictionary<string, string>())
                if (d.Value == null) player.data.Remove(d.Key);
                else player.data[d.Key] = new UserDataRecord { Value = d.Value, Permission = r.Permission ?? UserDataPermission.Private };
            foreach (var k in r.KeysToRemove ?? new List<string>()) player.data.Remove(k);
            return new UpdateUserDataResult { DataVersion = ++player.dataVersion };
        }, ok, fail);

        public static void GetUserInventory(GetUserInventoryRequest r, Action<GetUserInventoryResult> ok, ErrorCallback fail) =>
            Answer("GetUserInventory", () => new GetUserInventoryResult { Inventory = player.inventory.ToList(), VirtualCurrency = new Dictionary<string, int>(player.currency) }, ok, fail);

        /// <summary>
        /// The request's StatisticNames is ignored, so every statistic of the player comes back,
        /// while the service returns only the named ones when names are given.
        /// </summary>
        public static void GetPlayerStatistics(GetPlayerStatisticsRequest r, Action<GetPlayerStatisticsResult> ok, ErrorCallback fail) => Answer("GetPlayerStatistics", () =>
            new GetPlayerStatisticsResult { Statistics = player.stats.Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList() }, ok, fail);

        /// <summary>
        /// Updates are always accepted here, while the service refuses client statistic updates
        /// unless the title's settings allow clients to post them.
        /// </summary>
        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest r, Action<UpdatePlayerStatisticsResult> ok, ErrorCallback fail) => Answer("UpdatePlayerStatistics", () =>
        {
            Require(r.Statistics != null && r.Statistics.All(s => !string.IsNullOrEmpty(s.StatisticName)), PlayFabErrorCode.InvalidParams, "Statistics must be named");
            foreach (var s in r.Statistics) player.stats[s.StatisticName] = s.Value;
            return new UpdatePlayerStatisticsResult();
        }, ok, fail);

        // ---- economy ----
        static CatalogItem CatalogItemOf(string itemId) => PlayFabTitle.Catalog.FirstOrDefault(c => c.ItemId == itemId) ?? throw new Fail(PlayFabErrorCode.ItemNotFound, "Item not found: " + itemId);

        static ItemInstance Grant(CatalogItem item)
        {
            var instance = new ItemInstance { ItemId = item.ItemId, DisplayName = item.DisplayName, RemainingUses = (int?)item.Consumable?.UsageCount };
            player.inventory.Add(instance);
            return instance;
        }

        public static void PurchaseItem(PurchaseItemRequest r, Action<PurchaseItemResult> ok, ErrorCallback fail) => Answer("PurchaseItem", () =>
        {
            var item = CatalogItemOf(r.ItemId);
            var prices = item.VirtualCurrencyPrices;
            if (!string.IsNullOrEmpty(r.StoreId))
            {
                Require(PlayFabTitle.Stores.ContainsKey(r.StoreId), PlayFabErrorCode.StoreNotFound, "Store not found: " + r.StoreId);
                var inStore = PlayFabTitle.Stores[r.StoreId].FirstOrDefault(s => s.ItemId == r.ItemId) ?? throw new Fail(PlayFabErrorCode.ItemNotFound, "Item not in store: " + r.ItemId);
                if (inStore.VirtualCurrencyPrices.Count > 0) prices = inStore.VirtualCurrencyPrices;
            }
            Require(r.VirtualCurrency != null && prices.ContainsKey(r.VirtualCurrency), PlayFabErrorCode.WrongVirtualCurrency, "Item cannot be bought with " + r.VirtualCurrency);
            uint price = prices[r.VirtualCurrency];
            Require(r.Price == price, PlayFabErrorCode.WrongPrice, "Price does not match the item's price " + price);
            Require(player.currency.TryGetValue(r.VirtualCurrency, out int balance) && balance >= price, PlayFabErrorCode.InsufficientFunds, "Insufficient funds");
            player.currency[r.VirtualCurrency] = balance - (int)price;
            return new PurchaseItemResult { Items = new List<ItemInstance> { Grant(item) } };
        }, ok, fail);

        public static void RedeemCoupon(RedeemCouponRequest r, Action<RedeemCouponResult> ok, ErrorCallback fail) => Answer("RedeemCoupon", () =>
        {
            Require(r.CouponCode != null && PlayFabTitle.Coupons.ContainsKey(r.CouponCode), PlayFabErrorCode.CouponCodeNotFound, "Coupon code not found");
            var granted = PlayFabTitle.Coupons[r.CouponCode].Select(CatalogItemOf).ToList().Select(Grant).ToList();
            PlayFabTitle.Coupons.Remove(r.CouponCode);
            return new RedeemCouponResult { GrantedItems = granted };
        }, ok, fail);

        public static void UnlockContainerItem(UnlockContainerItemRequest r, Action<UnlockContainerItemResult> ok, ErrorCallback fail) => Answer("UnlockContainerItem", () =>
        {
            var owned = player.inventory.FirstOrDefault(i => i.ItemId == r.ContainerItemId) ?? throw new Fail(PlayFabErrorCode.ContainerNotOwned, "Container not owned: " + r.ContainerItemId);
            var contents = CatalogItemOf(owned.ItemId).Container ?? throw new Fail(PlayFabErrorCode.InvalidParams, "Not a container: " + r.ContainerItemId);
            if (owned.RemainingUses > 1) owned.RemainingUses--;
            else player.inventory.Remove(owned);
            var granted = contents.ItemContents.Select(CatalogItemOf).ToList().Select(Grant).ToList();
            foreach (var vc in contents.VirtualCurrencyContents) player.currency[vc.Key] = player.currency.GetValueOrDefault(vc.Key) + (int)vc.Value;
            return new UnlockContainerItemResult { GrantedItems = granted };
        }, ok, fail);

        // No store account or receipt service is reachable here: no receipt is ever found paid.
        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest r, Action<ValidateGooglePlayPurchaseResult> ok, ErrorCallback fail) =>
            Reject("ValidateGooglePlayPurchase", PlayFabErrorCode.InvalidReceipt, "Receipt is not valid", ok, fail);

        public static void ValidateIOSReceipt(ValidateIOSReceiptRequest r, Action<ValidateIOSReceiptResult> ok, ErrorCallback fail) =>
            Reject("ValidateIOSReceipt", PlayFabErrorCode.InvalidReceipt, "Receipt is not valid", ok, fail);

        // ---- leaderboards ----
        static List<PlayerLeaderboardEntry> Board(string stat, IEnumerable<PlayFabTitle.Account> among, int? max)
        {
            var ranked = among.Where(a => a.stats.ContainsKey(stat)).OrderByDescending(a => a.stats[stat]).ToList();
            int count = max ?? 10, start = Math.Max(0, Math.Min(ranked.IndexOf(player) - count / 2, ranked.Count - count));
            return ranked.Skip(start).Take(count).Select((a, i) => new PlayerLeaderboardEntry
            {
                PlayFabId = a.id, DisplayName = a.displayName, Position = start + i, StatValue = a.stats[stat], Profile = Profile(a)
            }).ToList();
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest r, Action<GetLeaderboardAroundPlayerResult> ok, ErrorCallback fail) =>
            Answer("GetLeaderboardAroundPlayer", () => new GetLeaderboardAroundPlayerResult { Request = r, Leaderboard = Board(r.StatisticName, PlayFabTitle.accounts, r.MaxResultsCount) }, ok, fail);

        public static void GetFriendLeaderboardAroundPlayer(GetFriendLeaderboardAroundPlayerRequest r, Action<GetFriendLeaderboardAroundPlayerResult> ok, ErrorCallback fail) =>
            Answer("GetFriendLeaderboardAroundPlayer", () => new GetFriendLeaderboardAroundPlayerResult
            {
                Request = r, Leaderboard = Board(r.StatisticName, PlayFabTitle.accounts.Where(a => a == player || player.friends.Contains(a.id)), r.MaxResultsCount)
            }, ok, fail);

        // ---- cloud script and events ----
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest r, Action<ExecuteCloudScriptResult> ok, ErrorCallback fail) => Answer("ExecuteCloudScript", () =>
            PlayFabTitle.CloudScript.TryGetValue(r.FunctionName ?? "", out var function)
                ? new ExecuteCloudScriptResult { FunctionName = r.FunctionName, FunctionResult = function(player.id, r.FunctionParameter) }
                : new ExecuteCloudScriptResult { FunctionName = r.FunctionName, Error = new ScriptExecutionError { Error = "CloudScriptNotFound", Message = "No function named " + r.FunctionName + " was found to execute" } }, ok, fail);

        public static void WritePlayerEvent(WriteClientPlayerEventRequest r, Action<WriteEventResponse> ok, ErrorCallback fail) =>
            Answer("WritePlayerEvent", () => Write(player.id, r.EventName, r.Body), ok, fail);

        public static void WriteTitleEvent(WriteTitleEventRequest r, Action<WriteEventResponse> ok, ErrorCallback fail) =>
            Answer("WriteTitleEvent", () => Write(null, r.EventName, r.Body), ok, fail);

        static WriteEventResponse Write(string playFabId, string name, Dictionary<string, object> body)
        {
            Require(!string.IsNullOrEmpty(name) && name.Length <= 64 && name.All(c => char.IsLetterOrDigit(c) || c == '_'), PlayFabErrorCode.InvalidParams, "EventName must be 1 to 64 letters, digits or underscores");
            PlayFabTitle.Events.Add((playFabId, name, body));
            return new WriteEventResponse();
        }
    }
}
