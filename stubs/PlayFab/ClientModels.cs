// Stand-in for the PlayFab client SDK's request and result models (PlayFab.ClientModels), the fields the game and the stand-in use.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public enum UserDataPermission { Private, Public }

    public class GetPlayerCombinedInfoRequestParams { public bool GetUserAccountInfo, GetPlayerProfile, GetUserData, GetUserInventory, GetUserVirtualCurrency; }
    public class GetPlayerCombinedInfoResultPayload
    {
        public UserAccountInfo AccountInfo;
        public PlayerProfileModel PlayerProfile;
        public Dictionary<string, UserDataRecord> UserData;
        public uint UserDataVersion;
        public List<ItemInstance> UserInventory;
        public Dictionary<string, int> UserVirtualCurrency;
    }

    public class UserAccountInfo
    {
        public string PlayFabId, Username;
        public UserPrivateAccountInfo PrivateInfo;
        public UserTitleInfo TitleInfo;
        public UserCustomIdInfo CustomIdInfo;
        public UserAndroidDeviceInfo AndroidDeviceInfo;
        public UserIosDeviceInfo IosDeviceInfo;
        public UserFacebookInfo FacebookInfo;
        public UserSteamInfo SteamInfo;
    }
    public class UserPrivateAccountInfo { public string Email; }
    public class UserTitleInfo { public string DisplayName; }
    public class UserCustomIdInfo { public string CustomId; }
    public class UserAndroidDeviceInfo { public string AndroidDeviceId; }
    public class UserIosDeviceInfo { public string IosDeviceId; }
    public class UserFacebookInfo { public string FacebookId; }
    public class UserSteamInfo { public string SteamId; }
    public class PlayerProfileModel { public string PlayerId, DisplayName; }
    public class UserDataRecord { public string Value; public UserDataPermission? Permission; }

    public class CatalogItem
    {
        public string ItemId, DisplayName;
        public Dictionary<string, uint> VirtualCurrencyPrices = new Dictionary<string, uint>();
        public bool IsStackable;
        public CatalogItemConsumableInfo Consumable;
        public CatalogItemContainerInfo Container;
    }
    public class CatalogItemConsumableInfo { public uint? UsageCount; }
    public class CatalogItemContainerInfo { public List<string> ItemContents = new List<string>(); public Dictionary<string, uint> VirtualCurrencyContents = new Dictionary<string, uint>(); }
    public class StoreItem { public string ItemId; public Dictionary<string, uint> VirtualCurrencyPrices = new Dictionary<string, uint>(); }
    public class TitleNewsItem { public string Title, Body; public DateTime Timestamp; }
    public class ItemInstance
    {
        public string ItemId, DisplayName;
        public int? RemainingUses;
    }
    public class StatisticValue { public string StatisticName; public int Value; }
    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class PlayerLeaderboardEntry { public string PlayFabId, DisplayName; public int Position, StatValue; public PlayerProfileModel Profile; }

    // Title data, catalog, stores, news
    public class GetTitleDataRequest { }
    public class GetTitleDataResult { public Dictionary<string, string> Data; }
    public class GetCatalogItemsRequest { }
    public class GetCatalogItemsResult { public List<CatalogItem> Catalog; }
    public class GetStoreItemsRequest { public string StoreId; }
    public class GetStoreItemsResult { public List<StoreItem> Store; }
    public class GetTitleNewsRequest { }
    public class GetTitleNewsResult { public List<TitleNewsItem> News; }

    // Player data, inventory, statistics
    public class GetPlayerCombinedInfoRequest { public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class GetPlayerCombinedInfoResult { public GetPlayerCombinedInfoResultPayload InfoResultPayload; }
    public class GetUserDataRequest { public List<string> Keys; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; public uint DataVersion; }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; public List<string> KeysToRemove; public UserDataPermission? Permission; }
    public class UpdateUserDataResult { public uint DataVersion; }
    public class GetUserInventoryRequest { }
    public class GetUserInventoryResult { public List<ItemInstance> Inventory; public Dictionary<string, int> VirtualCurrency; }
    public class GetPlayerStatisticsRequest { }
    public class GetPlayerStatisticsResult { public List<StatisticValue> Statistics; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }

    // Economy
    public class RedeemCouponRequest { public string CouponCode; }
    public class RedeemCouponResult { public List<ItemInstance> GrantedItems; }
    public class PurchaseItemRequest { public string ItemId, VirtualCurrency, StoreId; public int Price; }
    public class PurchaseItemResult { public List<ItemInstance> Items; }
    public class UnlockContainerItemRequest { public string ContainerItemId; }
    public class UnlockContainerItemResult { public List<ItemInstance> GrantedItems; }
    public class ValidateGooglePlayPurchaseRequest { public string ReceiptJson, Signature; }
    public class ValidateGooglePlayPurchaseResult { }
    public class ValidateIOSReceiptRequest { public string ReceiptData; }
    public class ValidateIOSReceiptResult { }

    // Leaderboards
    public class GetLeaderboardAroundPlayerRequest { public string StatisticName; public int? MaxResultsCount; }
    public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; public object Request; }
    public class GetFriendLeaderboardAroundPlayerRequest { public string StatisticName; public int? MaxResultsCount; }
    public class GetFriendLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; public object Request; }

    // Cloud script and events
    public class ExecuteCloudScriptRequest { public string FunctionName; public object FunctionParameter; public bool? GeneratePlayStreamEvent; }
    public class ScriptExecutionError { public string Error, Message; }
    public class ExecuteCloudScriptResult { public string FunctionName; public object FunctionResult; public ScriptExecutionError Error; }
    public class WriteClientPlayerEventRequest { public string EventName; public Dictionary<string, object> Body; }
    public class WriteTitleEventRequest { public string EventName; public Dictionary<string, object> Body; }
    public class WriteEventResponse { }

    // Sign-in
    public class LoginWithCustomIDRequest { public string TitleId, CustomId; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginWithAndroidDeviceIDRequest { public string TitleId, AndroidDeviceId, OS, AndroidDevice; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginWithIOSDeviceIDRequest { public string TitleId, DeviceId, OS, DeviceModel; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginWithPlayFabRequest { public string TitleId, Username, Password; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginWithEmailAddressRequest { public string TitleId, Email, Password; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginWithFacebookRequest { public string TitleId, AccessToken; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginWithSteamRequest { public string TitleId, SteamTicket; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginResult { public GetPlayerCombinedInfoResultPayload InfoResultPayload; }

    // Account management
    public class RegisterPlayFabUserRequest { public string TitleId, Username, DisplayName, Email, Password; }
    public class RegisterPlayFabUserResult { }
    public class AddUsernamePasswordRequest { public string Username, Email, Password; }
    public class AddUsernamePasswordResult { }
    public class SendAccountRecoveryEmailRequest { public string TitleId, Email; }
    public class SendAccountRecoveryEmailResult { }
    public class LinkFacebookAccountRequest { public string AccessToken; public bool? ForceLink; }
    public class LinkFacebookAccountResult { }
    public class UnlinkFacebookAccountRequest { }
    public class UnlinkFacebookAccountResult { }
    public class LinkAndroidDeviceIDRequest { public string AndroidDeviceId, AndroidDevice, OS; public bool? ForceLink; }
    public class LinkAndroidDeviceIDResult { }
    public class LinkIOSDeviceIDRequest { public string DeviceId, DeviceModel, OS; public bool? ForceLink; }
    public class LinkIOSDeviceIDResult { }
    public class GetPhotonAuthenticationTokenRequest { public string PhotonApplicationId; }
    public class GetPhotonAuthenticationTokenResult { public string PhotonCustomAuthenticationToken; }
    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }
    public class GetAccountInfoRequest { }
    public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }
    public class GetPlayerProfileRequest { public string PlayFabId; }
    public class GetPlayerProfileResult { public PlayerProfileModel PlayerProfile; }
}
