/// <summary>
/// One row of a leaderboard: the player's place (0 is first), name and score.
/// </summary>
public class LeaderboardEntryBase
{
    public int position;
    public string displayName;
    public int value;
}
