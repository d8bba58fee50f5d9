/*
 * Copies a PlayFab leaderboard row's position, profile display name and statistic value into the
 * shared entry.
 */
using PlayFab.ClientModels;

/// <summary>
/// A PlayFab leaderboard entry.
/// </summary>
public class LeaderboardEntryPlayfab : LeaderboardEntryBase
{
    public LeaderboardEntryPlayfab(PlayerLeaderboardEntry entry)
    {
        position = entry.Position;
        displayName = entry.Profile.DisplayName;
        value = entry.StatValue;
    }
}
