/*
 * Names backend request kinds, covering login and registration, account linking and unlinking,
 * title and catalog data, characters, statistics, leaderboards, inventory, friends and purchases,
 * plus the avatar setup choices.
 */
namespace TELVEZO
{
    /// <summary>
    /// No member has an explicit value, so they count up from zero in declaration order; inserting
    /// or removing one shifts every later value, which matters wherever these numbers are stored or
    /// sent.
    /// </summary>
    public enum APIMethod
    {
        None,
        Generic,
        GenericLogin,
        GenericCloudScript,
        ExecuteCloudScript,
        RegisterUser,
        LoginWithPassword,
        LoginWithDeviceId,
        LoginWithFacebook,
        LoginWithSteam,
        GetMuliplayerConnectionToken,
        GetAccountInfo,
        GetPlayerProfile,
        GetCDNConent,
        GetTitleData_General,
        GetTitleData_Specific,
        GetCatalogMain,
        GetTitleNews,
        GetCloudScriptUrl,
        GetAllUsersCharacters,
        GetCharacterData,
        GetCharacterReadOnlyData,
        GetUserStatistics,
        GetCharacterStatistics,
        GetPlayerLeaderboard,
        GetFriendsLeaderboard,
        GetMyPlayerRank,
        GetUserData,
        GetUserInventory,
        GetOffersCatalog,
        UpdateUserStatistics,
        UpdateCharacterStatistics,
        GetStoreItems,
        GrantCharacterToUser,
        DeleteCharacter,
        UpdateDisplayName,
        SendAccountRecoveryEmail,
        SavePlayerInfo,
        RetriveQuestItems,
        RegisterForPush,
        AddUsernamePassword,
        LinkDeviceID,
        LinkFacebookId,
        LinkGameCenterId,
        UnlinkAndroidDeviceID,
        UnlinkIOSDeviceID,
        UnlinkFacebookId,
        UnlinkGameCenterId,
        UnlockContainerItem,
        UpdateUserData,
        AddFriend,
        RemoveFriend,
        RedeemCoupon,
        SetFriendTags,
        GetFriendList,
        GetCharacterLeaderboard,
        GetLeaderboardAroundCharacter,
        ConsumeOffer,
        VerifyReceiptIAP,
        ConsumeItemUse,
        OpenContainer,
        BuyItem
    }

    /// <summary>
    /// NONE is zero and so is the value of any unset field of this type; VRTK is one.
    /// </summary>
    public enum AvatarSetupType
    {
        NONE,
        VRTK
    }
}
