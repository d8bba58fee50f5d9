/*
 * Keeps a registry of the Level components found under this object, keyed by name, and builds one
 * level at a time while reporting its win or loss. GenerateLevel starts a coroutine that shows the
 * loading screen, cleans up every registered level, and resolves the level name. It then generates
 * that level, puts the avatar at a random starting location, and raises OnLevelStarted. WinLevel
 * and LoseLevel share the stoppedLevel latch, so only the first outcome after a Generate counts,
 * and both hand off to the level-over game state through EndLevel. _levelToGenerateName links the
 * steps: SetlevelName, MoveToLevel and WinLevel write it, and the next Generate reads it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TELVEZO
{
	public class LevelManager : SingletonInstance<LevelManager>
	{
        /// <summary>
        /// Set only in Generate, where it is cleared to null and then filled by the dictionary
        /// lookup; it stays null when neither the requested name nor "Infinite" is registered.
        /// </summary>
        protected Level _currentLevel;
        public event Action OnLevelStarted, OnLevelWon, OnLevelLost;
        /// <summary>
        /// An empty value means the level stat chooses the level; a non-empty value is used as the
        /// level's registry key.
        /// </summary>
        protected string _levelToGenerateName = string.Empty;
        protected Dictionary<string, Level> levels = new Dictionary<string, Level>();
                
        /// <summary>
        /// Latch set by the first WinLevel or LoseLevel call and cleared in Generate, so a second
        /// win or lose report for the same level returns early.
        /// </summary>
        private bool stoppedLevel;

        public string levelToGenerateName { get { return _levelToGenerateName; } }
        public Level currentLevel { get { return _currentLevel; } }

        protected void Awake()
        {
            // Keyed by each Level's levelName; when two children share a name, the later one in
            // GetComponentsInChildren order replaces the earlier one.
            GetComponentsInChildren<Level>().ToList().ForEach(o => levels[o.levelName] = o);
            CleanupLevel();
        }
		
		public virtual void GenerateLevel(Action callback = null)
        {
            DebugLogger.Log("Generate Level " + levelToGenerateName, GetType().Name);
            StartCoroutine(Generate(callback));
        }

       IEnumerator Generate(Action callback)
        {
            UIManager.Instance.ShowLoadingScreen();

            // Yields until the end of two frames after showing the loading screen, then cleans up
            // and waits 0.1 s of unscaled time, since WaitForSecondsRealtime ignores
            // Time.timeScale.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            CleanupLevel();
            yield return new WaitForSecondsRealtime(.1f);

            // Cleared here so the new level can report an outcome again.
            stoppedLevel = false;

            // With no explicit name, the level stat picks the level, e.g. a level value of 3
            // generates the Level named "3"; an explicit number becomes the level stat.
            if (string.IsNullOrEmpty(levelToGenerateName))
            {
                _levelToGenerateName = string.Format("{0}", PlayerStatusManager.Instance.level);
            }
            else if (int.TryParse(levelToGenerateName, out int levelNumber))
            {
                PlayerStatusManager.Instance.GetStat("level").SetValue(levelNumber);
            }
            _currentLevel = null;

            // Falls back to the level named "Infinite" when the name is not registered, e.g. a
            // level stat of 12 with no Level named "12"; if both lookups fail, only an error is
            // logged and neither callback nor OnLevelStarted runs.
            if (this.levels.TryGetValue(levelToGenerateName, out _currentLevel) || this.levels.TryGetValue("Infinite", out _currentLevel))
            {
                currentLevel.Generate(() =>
                {
                    // Random.Range with ints excludes the upper bound, so the index runs from 0 to
                    // Count-1; startingLocations needs at least one entry.
                    AvatarManager.Instance.SetStartingLocation(currentLevel.startingLocations[UnityEngine.Random.Range(0, currentLevel.startingLocations.Count)]);
                    AvatarManager.Instance.MovePlayerToStartingLocation(() =>
                    {
                        // The caller's callback runs before OnLevelStarted subscribers, inside the
                        // scheduled action after the avatar move completes.
                        ScheduleManager.Schedule(1, () =>
                        {
                            if (callback != null)
                                callback();

                            if (OnLevelStarted != null) OnLevelStarted();
                        });
                    });
                });
            }
            else
            {
                DebugLogger.LogError("Level " + levelToGenerateName + " Not Found", GetType().Name);
            }

        }

        public void SpawnLevel(string levelName)
        {
            // Indexes the dictionary directly, so an unknown name throws KeyNotFoundException,
            // with no "Infinite" fallback as in Generate.
            levels[levelName].Generate();
        }

        public void DestoryLevel(string levelName)
        {
            levels[levelName].Cleanup();
        }

        //EVENTS
        public void WinLevel(float endDelay = 4)
        {
            DebugLogger.Log("Win Level: Already Stopped Level " + stoppedLevel, GetType().Name);
            // Ignored unless the game manager reports a level in progress.
            if (GameManager.Instance.levelInProgress)
            {
                if (stoppedLevel)
                {
                    return;
                }
                stoppedLevel = true;

               // A chained nextLevel takes priority. Otherwise the level stat advances: with level
               // 3 and max_unlocked_level 3, max_unlocked_level becomes 4, level becomes 4 and the
               // next name is "4".
               if(currentLevel.nextLevel)
                { 
                        _levelToGenerateName = string.Format("{0}", currentLevel.nextLevel.levelName);
                }
                else
                {
                    PlayerStat lvl = PlayerStatusManager.Instance.GetStat("level");
                    PlayerStat maxLvlStat = PlayerStatusManager.Instance.GetStat("max_unlocked_level");
                    // Raises max_unlocked_level to the level after the one just beaten, so
                    // that level is unlocked.
                    if(lvl.value >= maxLvlStat.value)
                    {
                        maxLvlStat.SetValue(lvl.value + 1);
                    }
                    // At the stat's maxValue the game is won and the method returns before
                    // OnLevelWon fires or the level ends.
                    if (lvl.value >= lvl.maxValue)
                    {
                        //all levels won
                        GameManager.Instance.WinGame();
                        return;
                    }
                    lvl.value = lvl.intValue + 1;
                    _levelToGenerateName = string.Format("{0}", lvl.intValue);
                }
                EventManager.ExecuteEvent(GameEventType.OnLevelWon.ToString());
                if (OnLevelWon != null) OnLevelWon();
                // Without autoStartNextLevel, the next name is stored but the level-over state is
                // not entered here.
                if (currentLevel.autoStartNextLevel)
                {
                    EndLevel(endDelay);
                }
            }
        }

        public void LoseLevel(float endDelay = 4)
        {
            DebugLogger.Log("Lose Level: Already Stopped Level " + stoppedLevel, GetType().Name);
            if (GameManager.Instance.levelInProgress)
            {
                if (stoppedLevel)
                {
                    return;
                }
                stoppedLevel = true;

                // Losing leaves _levelToGenerateName unchanged, so the next Generate builds the
                // same level again.
                EventManager.ExecuteEvent(GameEventType.OnLevelLost.ToString());
                if (OnLevelLost != null) OnLevelLost();
                EndLevel(endDelay);
            }
        }

        public void SetlevelName(string levelName)
        {
            _levelToGenerateName = levelName;
        }

        private void EndLevel(float delay = 4)
        {
            // Enters GameState_LevelOver with (true, delay, true); what those flags mean is
            // defined by that state.
            GameManager.Instance.ChangeGameState(GameManager.GetState<GameState_LevelOver>().SetParameters(true, delay, true));
        }

        public void MoveToLevel(string levelName)
        {
            // Outside a level in progress nothing happens, and the name is not stored either.
            if (GameManager.Instance.levelInProgress)
            {
                this._levelToGenerateName = levelName;
                this.EndLevel(0.5f);
            }
        }

        public void CleanupLevel()
        {
            // Cleans up every registered level, not just the current one.
            foreach (KeyValuePair<string, Level> v in levels)
            {
                v.Value.Cleanup();
            }
        }
	}
}
