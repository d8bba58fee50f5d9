using System;
using System.Collections.Generic;

namespace TELVEZO
{
    /// <summary>
    /// Fetches leaderboards from the backend for the screens. The backend keeps all-time boards only, so the period
    /// is not passed on.
    /// </summary>
    public class HighscoreManager : SingletonInstance<HighscoreManager>
    {
        public void GetLeaderboard(string statName, LeaderboardPeriod period, bool friends, Action<string, List<LeaderboardEntryBase>> callback)
        {
            if (friends)
            {
                SingletonInstance<BackendManager>.Instance.GetFriendLeaderboard(statName, callback);
            }
            else
            {
                SingletonInstance<BackendManager>.Instance.GetLeaderboard(statName, callback);
            }
        }
    }
}
