/*
 * Indexes the PlayerStat components under this object by lowercased statName and exposes typed
 * properties for the well-known stats. Start builds the index through FindStats and hides every
 * stat view, and AddStat reparents a stat and rebuilds the index. GetStat rebuilds the index if it
 * is empty and returns null for unknown names, so each property expects its stat to exist.
 * AutoSetup creates the default stats, reusing any child already named "Stat::<name>", and
 * attaches event listeners to the health, lives and time stats.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TELVEZO
{
    public class PlayerStatusManager : SingletonInstance<PlayerStatusManager>
    {
        /// <summary>
        /// The list keeps GetComponentsInChildren order for showing, hiding and saving; the
        /// dictionary gives case-insensitive lookup.
        /// </summary>
        protected List<PlayerStat> stats = new List<PlayerStat>();

        protected Dictionary<string, PlayerStat> playerStats = new Dictionary<string, PlayerStat>();

        public List<PlayerStat> allStats { get { return stats; } }

        #region Methods
        protected void Start()
        {
            FindStats();
            HideStatViews();
        }

        public virtual void ShowStatViews()
        {
            for (int i = 0; i < stats.Count; i++)
            {
                stats[i].ShowStatView(true);
            }
        }

        public virtual void HideStatViews()
        {
            for (int i = 0; i < stats.Count; i++)
            {
                stats[i].ShowStatView(false);
            }
        }

        public virtual void AddStat(PlayerStat stat)
        {
            // Assigning transform.parent keeps the world position; the rescan then puts the stat
            // into both collections.
            stat.transform.parent = this.transform;
            FindStats();
        }

        protected void FindStats() {
            stats.Clear();
            playerStats.Clear();

            PlayerStat[] statArray = GetComponentsInChildren<PlayerStat>();
            for (int i = 0; i < statArray.Length; i++)
            {
                stats.Add(statArray[i]);
                // Names that differ only in case collide: the later stat wins in the dictionary
                // while both stay in the list.
                playerStats[statArray[i].statName.ToLower()] = statArray[i];
            }
        }

        public PlayerStat GetStat(string statName) {
            // The rebuild only happens when the index is empty, which covers calls made before
            // Start; stats added as children without AddStat are not found until the next
            // FindStats.
            if (playerStats.Count == 0)
                FindStats();

            // The argument is lowercased too, so "Score" and "score" find the same stat.
            if (playerStats.ContainsKey(statName.ToLower()))
                return playerStats[statName.ToLower()];
            return null;
        }
        #endregion

        #region Properties

        public float score
        {
            set { GetStat("Score").value = value;  }
            get { return GetStat("Score").value; }
        }

        public int lives
        {
            set { GetStat("lives").value = value; }
            // The float-to-int cast truncates toward zero, e.g. 2.9 becomes 2; level, time and
            // completionPercent use intValue instead.
            get { return (int)GetStat("lives").value; }
        }

        public float health
        {
            set { GetStat("health").value = value; }
            get { return GetStat("health").value; }
        }

        public int level
        {
            set { GetStat("level").value = value; }
            get { return GetStat("level").intValue; }
        }

        public int maxLevel {
            get {
                // With the AutoSetup defaults this is 10.
                return (int)GetStat("level").maxValue;
            }
        }

        public int maxUnlockedLevel {
            get { return GetStat("max_unlocked_level").intValue; }
            set { GetStat("max_unlocked_level").value = value; }
        }

        public int time
        {
            set { GetStat("time").value = value;  }
            get { return GetStat("time").intValue;  }
        }

        public int completionPercent
        {
            set { GetStat("completionPercent").value = value;  }
            get { return GetStat("completionPercent").intValue;  }
        }
        #endregion

        #region SetupMethods
        public void AutoSetup() {
            GameManager gmgr = GetComponentInParent<GameManager>();
            LevelManager lvlMgr = gmgr.GetComponentInChildren<LevelManager>();

            // Arguments are min, max, starting value, value, reset on game start, reset on level
            // start; health runs from 0 to 100, starts full, and resets on both.
            PlayerStat healthStat = CreateDefault("health", 0, 100, 100, 100, true, true);
            PlayerStat livesStat = CreateDefault("lives", 0, 3, 3, 3, true, false);

            PlayerStatEventListener healthListener = healthStat.gameObject.GetOrAddComponent<PlayerStatEventListener>();
            // eventTime is set only while the listener has no action, so a listener that is
            // already configured keeps its settings.
            if (healthListener.action == null)
            {
                healthListener.eventTime = PlayerStatEventType.ON_MIN;
            }

            PlayerStatEventListener[] livesListeners = livesStat.gameObject.GetComponents<PlayerStatEventListener>();

            // Listeners are added only when lives has none: one fires on decrease and one at the
            // minimum.
            if (livesListeners.Length == 0)
            {
                var livesDecreaseListener = livesStat.gameObject.AddComponent<PlayerStatEventListener>();
                livesDecreaseListener.eventTime = PlayerStatEventType.ON_DECR;

                var livesMinListener = livesStat.gameObject.AddComponent<PlayerStatEventListener>();
                livesMinListener.eventTime = PlayerStatEventType.ON_MIN;
            }

            PlayerStat levelStat = CreateDefault("level", 1, 10, 1, 1, true, false);
            PlayerStat unlockedLevelStat = CreateDefault("max_unlocked_level", 1, 10, 1, 1, false, false);

            PlayerStat scoreStat = CreateDefault("Score", 0, 9999999, 0, 0, true, false);

            // time runs from 0 to 240, starts at 240 and has depleteOverTime set with a
            // depletionTime of 240.
            PlayerStat timeStat = CreateDefault("time", 0, 240, 240, 240, true, true, true, 240);

            PlayerStatEventListener timeListener = timeStat.gameObject.GetOrAddComponent<PlayerStatEventListener>();
            if (timeListener.action == null)
            {
                timeListener.eventTime = PlayerStatEventType.ON_MIN;
            }

            PlayerStat complPercentStat = CreateDefault("completionPercent", 0, 100, 0, 0, false, false);
        }

        PlayerStat CreateDefault(string statName, float minValue, float maxValue, float startingValue, float value, 
            bool resetOnGameRestart, bool resetOnLevelRestart, bool depleteOverTime = false, float depletionTime = 100)
        {
            // Matches on the GameObject name "Stat::<statName>", not on statName; an existing stat
            // is returned with none of the passed values applied.
            PlayerStat stat = gameObject.GetComponentsInChildren<PlayerStat>().FirstOrDefault(t => t.name == GetGameObjectName(statName));
            if (stat)
                return stat;

            // The new stat is parented here, but FindStats is not called, so GetStat finds it only
            // after the next rebuild.
            stat = new GameObject(GetGameObjectName(statName)).AddComponent<PlayerStat>();
            stat.transform.parent = this.transform;

            stat.statName = statName;
            stat.minValue = minValue;
            stat.maxValue = maxValue;
            stat.startingValue = startingValue;
            stat.value = value;
            stat.resetOnGameStart = resetOnGameRestart;
            stat.resetOnLevelStart = resetOnLevelRestart;
            stat.depleteOverTime = depleteOverTime;
            stat.depletionTime = depletionTime;
            stat.name = GetGameObjectName(statName);
            return stat;
        }
        #endregion

        string GetGameObjectName(string statName) {
            return string.Format("Stat::{0}", statName);
        }
    }
}
