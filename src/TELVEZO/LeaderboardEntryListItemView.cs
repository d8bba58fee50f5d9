using TMPro;

namespace TELVEZO
{
    /// <summary>
    /// A leaderboard row: the rank (1 for the first place), the player's name and the score.
    /// </summary>
    public class LeaderboardEntryListItemView : BaseListItemView
    {
        public TMP_Text rankText;
        public TMP_Text nameText;
        public TMP_Text scoreText;

        public void SetLeaderboardEntry(LeaderboardEntryBase entry)
        {
            rankText.text = (entry.position + 1).ToString();
            nameText.text = entry.displayName;
            scoreText.text = entry.value.ToString();
        }
    }
}
