using System;
using System.Collections.Generic;
using TMPro;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TELVEZO
{
  /// <summary>
  /// Leaderboard screen.
  /// </summary>
  public class LeaderboardScreen : UIScreen
  {
    [Header("Sub Settings")]
    protected const string TOP_GLOBAL = "TOP GLOBAL SCORES";
    protected const string TOP_FRIENDS = "TOP FRIEND SCORES";

    /// <summary>
    /// Text used to show what the user is viewing such as global
    /// or friends.
    /// </summary>
    public TMP_Text currentlyShowingText;

    /// <summary>
    /// List view of item.
    /// </summary>
    public ListView listView;

    /// <summary>
    /// Button that will show global leaderboard.
    /// </summary>
    public Button showGlobalButton;

    /// <summary>
    /// Button that will show friends leaderboard.
    /// </summary>
    public Button showFriendsButton;

    /// <summary>
    /// This holds the stat and board last asked for, so that answers for an older request can be told apart.
    /// </summary>
    string currentlyShowingStat = string.Empty;
    bool currentlyShowingFriends;
    List<LeaderboardEntryBase> leaderboardEntries = new List<LeaderboardEntryBase>();

    void Awake()
    {
      // Is there a list view for the leaderboard? 
      if(!listView) {
        listView = GetComponentInChildren<ListView>(true);
      }

      // Is there a button for showing the global leaderboard? 
      if(!showGlobalButton) {
        // Unassigned buttons are found by a lowercase name match, so any child named with "global"
        // or "friend" counts.
        showGlobalButton = GetComponentsInChildren<Button>().FirstOrDefault( b=> b.name.ToLower().Contains("global") );
      }
      if(showGlobalButton) {
        showGlobalButton.onClick.AddListener(ShowGlobalScoreLeaderboard);
      }

      // Is there a button for showing the friends leaderboard? 
      if (!showFriendsButton)
      {
        showFriendsButton = GetComponentsInChildren<Button>().FirstOrDefault(b => b.name.ToLower().Contains("friend"));
      }
      if (showFriendsButton)
      {
        showFriendsButton.onClick.AddListener(ShowFriendsScoreLeaderboard);
      }
    }

    protected override void OnShow()
    {
      // Each showing starts on the global board, whichever board was open before.
      ShowGlobalScoreLeaderboard();
    }

    /// <summary>
    /// Show the global highscore leaderboard.
    /// </summary>
    public void ShowGlobalScoreLeaderboard()
    {
      ShowLeaderboard("Score", LeaderboardPeriod.ALLTIME, false);
      // currentlyShowingText has no null check and must be assigned.
      currentlyShowingText.text = TOP_GLOBAL;
    }

    public void ShowFriendsScoreLeaderboard()
    {
      // The friends board differs from the global one only by the friend flag; the stat is still
      // "Score".
      ShowLeaderboard("Score", LeaderboardPeriod.ALLTIME, true);
      currentlyShowingText.text = TOP_FRIENDS;
    }

    public void ShowLeaderboard(string statName, LeaderboardPeriod period, bool friendLeaderboard)
    {
      currentlyShowingStat = statName;
      currentlyShowingFriends = friendLeaderboard;

      //Request leaderboard from Highscore Manager
      SingletonInstance<HighscoreManager>.Instance.GetLeaderboard(statName, period, friendLeaderboard, (stat, board) => GotLeaderboard(stat, board, friendLeaderboard));
    }

    void GotLeaderboard(string statName, List<LeaderboardEntryBase> leaderboard, bool friendLeaderboard)
    {
      //We don't care if this is old news.
      if (statName != currentlyShowingStat || friendLeaderboard != currentlyShowingFriends)
      {
        return;
      }

      // The list is kept by reference, since item updates index into it by ItemIndex.
      leaderboardEntries = leaderboard;

      // Have the list populate the entries. 
      listView.InitListView(leaderboardEntries.Count, OnItemCreated, OnItemIndexUpdated);

      DebugLogger.Log("Pulled Highscores "+ leaderboardEntries.Count, GetType().Name);
    }

    protected void OnItemCreated(BaseListItemView item)
    {
    }

    protected void OnItemIndexUpdated(BaseListItemView item)
    {
      var entryItemView = item as LeaderboardEntryListItemView;
      if (entryItemView != null)
      {
        entryItemView.SetLeaderboardEntry(leaderboardEntries[item.ItemIndex]);
      }
    }
  }
}
