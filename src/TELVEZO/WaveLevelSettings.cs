using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    public class WaveLevelSettings : MonoBehaviour
    {
        [Header("level settings")]
        public int levelNumber;
        /// <summary>
        /// Waves are looked up by their waveNumber, not by list position, so numbers must start at
        /// 1 and be unique.
        /// </summary>
        private int currentWaveNumber = 1;
        private bool levelEnded;

        protected WaveSettings _currentWave;

        public List<WaveSettings> waves = new List<WaveSettings>();
        public List<BaseSpawner> spawners = new List<BaseSpawner>();
        public List<SpecialEvent> specialEvents = new List<SpecialEvent>();

        /// <summary>
        /// the currently selected wave in the level. It's public read-only primarily for debugging reasons
        /// </summary>
        public WaveSettings currentWave
        {
            get
            {
                // The cache is refreshed whenever the wave number moves or the cached object is
                // destroyed.
                if (!_currentWave || _currentWave.waveSetting.waveNumber != currentWaveNumber)
                {
                    _currentWave = waves.FirstOrDefault(l => l.waveSetting.waveNumber == currentWaveNumber);
                }

                return _currentWave;
            }
        }

        /// <summary>
        /// method that initializes the level and the subwaves inside of it
        /// </summary>
        public void Init()
        {
            //do this for each wave that has been assigned into the level
            for (int i = 0; i < waves.Count; i++)
            {
                //initiate the wave
                waves[i].Init();

                //assign special settings into the wave based on a parent object
                if (waves[i].spawners.Count == 0)
                {
                    //if the spawners for this wave is empty, use the global list of spawners
                    waves[i].spawners = spawners;
                }

                // Waves without their own list share the level's list by reference, so changing it
                // on one wave changes it on all of them.
                if (waves[i].specialEvents.Count == 0)
                {
                    //if the special events for this wave is empty, use the global list of special events
                    waves[i].specialEvents = specialEvents;
                }

                // Waves start inactive; StartWave activates only the current one.
                waves[i].gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// method that exclusively starts a level and thus a subwave.
        /// </summary>
        public void StartLevel()
        {
            // NotEnoughWaves is true when no wave matches currentWaveNumber, which also covers an
            // empty list.
            if (NotEnoughWaves())
            {
                return;
            }

            DebugLogger.Log(string.Format("Level:{0}:Started", levelNumber), GetType().Name);

            levelEnded = false;

            // Every start begins again at wave 1, even after a level was ended part way through.
            currentWaveNumber = 1;

            // EndLevel removes this handler; calling StartLevel twice without EndLevel would add
            // it twice, and each wave end would then advance twice.
            WaveManager.Instance.OnWaveEnded += WaveEnded;

            // Starts the wave before announcing the level, so OnWaveLevelStarted listeners see a
            // wave that is already running.
            StartWave();

            //call the event manager to send a global event that a level has started
            WaveManager.Instance.WaveLevelStarted(this);
        }

        public void PauseLevel()
        {
            if (NotEnoughWaves())
            {
                return;
            }
            DebugLogger.Log(string.Format("Level:{0}:Paused", levelNumber), GetType().Name);

            waves.FirstOrDefault(w => w.waveSetting.waveNumber == currentWaveNumber).PauseWave();

            //call the event manager to send a global event that a level has been paused
            WaveManager.Instance.WaveLevelPaused(this);
        }

        public void UnpauseLevel()
        {
            if (NotEnoughWaves())
            {
                return;
            }
            DebugLogger.Log(string.Format("Level:{0}:Unpaused", levelNumber), GetType().Name);

            waves.FirstOrDefault(w => w.waveSetting.waveNumber == currentWaveNumber).UnpauseWave();

            //call the event manager to send a global event that a level has been unpaused
            WaveManager.Instance.WaveLevelUnpaused(this);
        }

        public void EndWave()
        {
            if (NotEnoughWaves())
            {
                return;
            }
            waves.FirstOrDefault(w => w.waveSetting.waveNumber == currentWaveNumber).EndWave();
        }

        public void StartWave()
        {
            if (NotEnoughWaves())
            {
                return;
            }
            // The wave is activated before StartWave so its own components are enabled when it
            // starts.
            waves.FirstOrDefault(w => w.waveSetting.waveNumber == currentWaveNumber).gameObject.SetActive(true);
            waves.FirstOrDefault(w => w.waveSetting.waveNumber == currentWaveNumber).StartWave(true);
        }

        public void EndLevel()
        {
            DebugLogger.Log(string.Format("Level:{0}:Ended", levelNumber), GetType().Name);

            waves.FirstOrDefault(w => w.waveSetting.waveNumber == currentWaveNumber).Stop();
            waves.FirstOrDefault(w => w.waveSetting.waveNumber == currentWaveNumber).gameObject.SetActive(false);

            levelEnded = true;

            WaveManager.Instance.OnWaveEnded -= WaveEnded;
            //call the event manager to send a global event that a level has been ended
            WaveManager.Instance.WaveLevelEnded(this);
        }

        public void Stop()
        {
            if (NotEnoughWaves())
            {
                return;
            }
            waves.FirstOrDefault(w => w.waveSetting.waveNumber == currentWaveNumber).Stop();
            waves.FirstOrDefault(w => w.waveSetting.waveNumber == currentWaveNumber).gameObject.SetActive(false);
        }

        private void StartNextWave()
        {
            waves.FirstOrDefault(w => w.waveSetting.waveNumber == currentWaveNumber).gameObject.SetActive(false);

            //determine whether we should end the level or continue with the next subwave
            if (currentWaveNumber == waves[waves.Count - 1].waveSetting.waveNumber)
            {
                EndLevel();
            }
            else
            {
                currentWaveNumber++;
                StartWave();
            }
        }

        /// <summary>
        /// subscribed method to know when a wave has ended. can exist only in a level with more than one subwave
        /// </summary>
        /// <param name="w">Wave.</param>
        private void WaveEnded(WaveSettings w)
        {
            // Ignores end events from waves other than the current one, so stale or shared wave
            // events cannot advance the level.
            if (w.waveSetting.waveNumber == currentWaveNumber)
            {
                StartNextWave();
            }
        }

        /// <summary>
        /// method to stop a level if no subwaves are attached to it
        /// </summary>
        /// <returns><c>true</c>, if enough waves was noted, <c>false</c> otherwise.</returns>
        private bool NotEnoughWaves()
        {
            return waves.FirstOrDefault(w => w.waveSetting.waveNumber == currentWaveNumber) == null;
        }


    }
}
