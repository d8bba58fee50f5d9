using PlayFab.ClientModels;

/// <summary>
/// A PlayFab account: a user name and password count as the "Email" method, and each linked PlayFab login keeps
/// its PlayFab name.
/// </summary>
public class PlayerAccountInfoPlayfab : PlayerAccountInfoBase
{
    public PlayerAccountInfoPlayfab(UserAccountInfo info)
    {
        playerId = info.PlayFabId;
        username = info.Username;
        if (!string.IsNullOrEmpty(info.PrivateInfo?.Email))
        {
            linkedLoginMethods["Email"] = info.PrivateInfo.Email;
        }
        if (info.FacebookInfo != null)
        {
            linkedLoginMethods["FacebookInfo"] = info.FacebookInfo.FacebookId;
        }
        if (info.SteamInfo != null)
        {
            linkedLoginMethods["SteamInfo"] = info.SteamInfo.SteamId;
        }
        if (info.CustomIdInfo != null)
        {
            linkedLoginMethods["CustomIdInfo"] = info.CustomIdInfo.CustomId;
        }
    }
}
