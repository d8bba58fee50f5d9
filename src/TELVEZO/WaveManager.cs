/*
 * Runs a sequence of levels, each a WaveLevelSettings matched by its levelNumber, and rebroadcasts
 * game, level and wave events. Awake initializes and hides every listed level, and StartGame
 * records the level number and starts that level. Levels and waves report back through the public
 * raiser methods. The OnWaveLevelEnded subscription made in Awake drives progression: each ended
 * level hands over to the next number or, after the last one, to EndGame. Most methods look the
 * current level up again from currentLevelNumber, so that field is the state they share.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    public class WaveManager : SingletonInstance<WaveManager>
    {
        /// <summary>
        /// Levels are matched by levelNumber, not by position; StartNextLevel also assumes the last
        /// element carries the highest number and that numbers rise in steps of one, which Reset
        /// sets up from sibling order.
        /// </summary>
        public List<WaveLevelSettings> levels = new List<WaveLevelSettings>();

        protected WaveLevelSettings _currentLevel;
        protected int currentLevelNumber = 1;
        protected bool isPaused;
        protected bool isGameStarted;

        public WaveLevelSettings currentLevel
        {
            get
            {
                // Re-resolves the cached level when none is held or its number no longer matches
                // currentLevelNumber; returns null when no level has that number.
                if (!_currentLevel || _currentLevel.levelNumber != currentLevelNumber)
                {
                    _currentLevel = levels.FirstOrDefault(l => l.levelNumber == currentLevelNumber);
                }
                return _currentLevel;
            }
        }

        public event Action                 OnGameStarted;
        public event Action                 OnGamePaused;
        public event Action                 OnGameUnpaused;
        public event Action                 OnGameEnded;

        public event Action<WaveLevelSettings>  OnWaveLevelStarted;
        public event Action<WaveLevelSettings>  OnWaveLevelPaused;
        public event Action<WaveLevelSettings>  OnWaveLevelUnpaused;
        public event Action<WaveLevelSettings>  OnWaveLevelEnded;

        public event Action<WaveSettings>   OnWaveStarted;
        public event Action<WaveSettings>   OnWavePaused;
        public event Action<WaveSettings>   OnWaveUnpaused;
        public event Action<WaveSettings>   OnWaveCompleted;
        public event Action<WaveSettings>   OnWaveEnded;
        public event Action<WaveSettings>   OnWaveRestarted;
        public event Action<WaveSettings>   OnWaveRepeated;


        protected void Awake()
        {
            for (int i = 0; i < levels.Count; i++)
            {
                // Init runs before the level is hidden, so each of its waves gets the level's
                // spawners and special events if it has none of its own.
                levels[i].Init();
                levels[i].gameObject.SetActive(false);
            }

            // Without this subscription a finished level would raise OnWaveLevelEnded but never
            // start the next level or end the game.
            OnWaveLevelEnded += LevelEnded;
        }

        public void StartGame(int level = 1)
        {
            // An unknown level number is ignored before any state changes, and a call while
            // isGameStarted is true does nothing, so EndGame must run before a new start.
            if (levels.FirstOrDefault(l => l.levelNumber == level) == null)
            {
                return;
            }

            if (isGameStarted)
            {
                return;
            }
            DebugLogger.Log(string.Format("Start Game:{0}:{1}", currentLevelNumber, levels.FirstOrDefault(l => l.levelNumber == currentLevelNumber)), GetType().Name);

            isPaused = false;

            isGameStarted = true;
            currentLevelNumber = level;

            // currentLevelNumber has to be set before StartLevel, which resolves the level from
            // it; OnGameStarted fires only after the level has been started.
            StartLevel();

            if (OnGameStarted != null)
            {
                OnGameStarted();
            }
        }

        public void PauseGame()
        {
            if (NotEnoughLevels())
            {
                return;
            }
            DebugLogger.Log("Pause Game:", GetType().Name);

            isPaused = true;

            // Pausing only forwards to the current level, which passes the call on to its current
            // wave; the game event fires afterwards.
            levels.FirstOrDefault(l => l.levelNumber == currentLevelNumber).PauseLevel();

            if (OnGamePaused != null)
            {
                OnGamePaused();
            }
        }

        public void UnpauseGame()
        {
            if (NotEnoughLevels())
            {
                return;
            }
            DebugLogger.Log("Unpause Game:", GetType().Name);
            isPaused = false;

            levels.FirstOrDefault(l => l.levelNumber == currentLevelNumber).UnpauseLevel();

            if (OnGameUnpaused != null)
            {
                OnGameUnpaused();
            }
        }

        public void StartLevel()
        {
            if (NotEnoughLevels())
            {
                return;
            }

            //if the level is already running, exit early
            if (levels.FirstOrDefault(l => l.levelNumber == currentLevelNumber).gameObject.activeInHierarchy)
            {
                return;
            }
            // Activating the level object first makes it count as running for the check above, so
            // a repeated call cannot start it twice.
            levels.FirstOrDefault(l => l.levelNumber == currentLevelNumber).gameObject.SetActive(true);
            levels.FirstOrDefault(l => l.levelNumber == currentLevelNumber).StartLevel();
        }

        public void EndLevel()
        {
            //if the level is not running, exit early
            if (!levels.FirstOrDefault(l => l.levelNumber == currentLevelNumber).gameObject.activeInHierarchy)
            {
                return;
            }

            DebugLogger.Log("End Level:", GetType().Name);

            // The level's own EndLevel reports WaveLevelEnded, which reaches LevelEnded, so this
            // call also moves on to the next level or ends the game.
            levels.FirstOrDefault(l => l.levelNumber == currentLevelNumber).EndLevel();
        }

        public void EndGame()
        {
            if (NotEnoughLevels())
            {
                return;
            }

            //if the game is already over, exit early
            if (!isGameStarted)
            {
                return;
            }

            DebugLogger.Log("End Game:", GetType().Name);

            isGameStarted = false;

            // The level is stopped and hidden directly rather than through its EndLevel, so no
            // OnWaveLevelEnded is raised; pooled objects are despawned before OnGameEnded fires.
            levels.FirstOrDefault(l => l.levelNumber == currentLevelNumber).Stop();
            levels.FirstOrDefault(l => l.levelNumber == currentLevelNumber).gameObject.SetActive(false);

            PoolManager.Instance.DespawnAllPrefabs();

            if (OnGameEnded != null)
            {
                OnGameEnded();
            }
        }

        public void RestartGame()
        {
            DebugLogger.Log("Restart Game:", GetType().Name);
            // Uses the default level 1 and, like any StartGame call, has no effect while
            // isGameStarted is still true.
            StartGame();
        }

        private void StartNextLevel()
        {
            levels.FirstOrDefault(w => w.levelNumber == currentLevelNumber).gameObject.SetActive(false);

            // With levels numbered 1, 2 and 3: when level 2 ends the number becomes 3 and that
            // level starts; when level 3 ends it matches the last entry and EndGame runs. The
            // finished level is hidden first in both cases.
            if (currentLevelNumber == levels[levels.Count - 1].levelNumber)
            {
                EndGame();
            }
            else
            {
                currentLevelNumber++;
                StartLevel();
            }
        }

        private void LevelEnded(WaveLevelSettings w)
        {
            // Reports from levels other than the current one are ignored, so they cannot advance
            // the sequence.
            if (w.levelNumber == currentLevelNumber)
            {
                StartNextLevel();
            }
        }

        private bool NotEnoughLevels()
        {
            return levels.FirstOrDefault(l => l.levelNumber == currentLevelNumber) == null;
        }

        #region EventManagerReferenceMethods

        /// <summary>
        /// Each raiser checks for null because invoking an event with no subscribers would throw.
        /// </summary>
        public void WaveLevelStarted(WaveLevelSettings w)
        {
            if (OnWaveLevelStarted != null)
            {
                OnWaveLevelStarted(w);
            }
        }


        public void WaveLevelPaused(WaveLevelSettings w)
        {
            if (OnWaveLevelPaused != null)
            {
                OnWaveLevelPaused(w);
            }
        }

        public void WaveLevelUnpaused(WaveLevelSettings w)
        {
            if (OnWaveLevelUnpaused != null)
            {
                OnWaveLevelUnpaused(w);
            }
        }

        public void WaveLevelEnded(WaveLevelSettings w)
        {
            if (OnWaveLevelEnded != null)
            {
                OnWaveLevelEnded(w);
            }
        }




        public void WaveStarted(WaveSettings w)
        {
            if (OnWaveStarted != null)
            {
                OnWaveStarted(w);
            }
        }

        public void WavePaused(WaveSettings w)
        {
            if (OnWavePaused != null)
            {
                OnWavePaused(w);
            }
        }

        public void WaveUnpaused(WaveSettings w)
        {
            if (OnWaveUnpaused != null)
            {
                OnWaveUnpaused(w);
            }
        }

        public void WaveCompleted(WaveSettings w)
        {
            if (OnWaveCompleted != null)
            {
                OnWaveCompleted(w);
            }
        }

        public void WaveEnded(WaveSettings w)
        {
            if (OnWaveEnded != null)
            {
                OnWaveEnded(w);
            }
        }

        public void WaveRestarted(WaveSettings w)
        {
            if (OnWaveRestarted != null)
            {
                OnWaveRestarted(w);
            }
        }

        public void WaveRepeated(WaveSettings w)
        {
            if (OnWaveRepeated != null)
            {
                OnWaveRepeated(w);
            }
        }

        #endregion

        /// <summary>
        /// a method that cleans up the old list and creates a new list with all of the children from the hierarchy.
        /// it also conducts a few optional steps on the also:
        /// -Rewrites the name of the object
        /// -Numbers the child objects based on the sibling index
        /// </summary>
        private void Reset()
        {
            levels.Clear();
            // Unity calls Reset in the editor when the component is added or reset;
            // GetComponentsInChildren without includeInactive skips inactive children.
            levels = GetComponentsInChildren<WaveLevelSettings>().ToList();
            foreach (WaveLevelSettings l in levels)
            {
                // A level that is the third child of its parent gets levelNumber 3 and the name
                // Level::3, so reordering children renumbers the levels.
                l.levelNumber = l.transform.GetSiblingIndex() + 1;
                l.name = string.Format("Level::{0}", l.levelNumber);

                l.waves.Clear();
                l.waves = l.GetComponentsInChildren<WaveSettings>().ToList();
                foreach (WaveSettings c in l.waves)
                {
                    // Wave numbers start again for each level at sibling index plus one, matching
                    // WaveLevelSettings, whose currentWaveNumber starts at 1.
                    c.waveSetting.waveNumber = c.transform.GetSiblingIndex() + 1;
                    c.name = string.Format("Wave::{0}", c.waveSetting.waveNumber);
                }
            }
        }
    }
}
