using PlayFab.ClientModels;

/// <summary>
/// A PlayFab player profile.
/// </summary>
public class PlayerProfilePlayfab : PlayerProfileBase
{
    public PlayerProfilePlayfab(PlayerProfileModel profile)
    {
        displayName = profile.DisplayName;
    }
}
