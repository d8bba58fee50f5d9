using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Class representing a special event in the game. Contains two modules: spawner and spawnable.
    /// Spawner comes to define which spawner we will use to spawn the object. 
    /// Spawnable is the visual representation of the object.
    /// </summary>
    public class SpecialEvent : MonoBehaviour
    {
        /// <summary>
        /// modules in need of a reference
        /// </summary>
        [Header("Special Event Settings")]
        public BasePoolSpawnable itemToSpawn;
        public BaseSpawner spawner;
        public SpecialEventActivationParams activationParams;

        float nextSpawnTime;

        /// <summary>
        /// All enabled conditions must hold together; a disabled flag skips its check, and
        /// useWaveNumber and useWaveRepetitionMultiplier are not read here.
        /// </summary>
        public virtual bool CanSpawn(WaveSettingsParams wave)
        {
            if (!spawner.CanSpawn())
            {
                return false;
            }

            // nextSpawnTime starts at 0, so the first random-interval spawn is allowed as soon as
            // the other checks pass.
            if (activationParams.useRandomInterval && Time.time < nextSpawnTime)
            {
                return false;
            }

            if (activationParams.useWaveTimeElapsed && wave.waveTimeElapsed < activationParams.activationTime)
            {
                return false;
            }

            if (activationParams.usePercentCompleted && wave.percentComplete < activationParams.activationPercentage)
            {
                return false;
            }

            if (activationParams.useWaveRepetitionCount && wave.waveRepetitionCount < activationParams.activationRepCount)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method to spawn the spawnable object through the spawner and schedule the next random spawn time.
        /// </summary>
        /// <returns>the spawned object.</returns>
        public virtual GameObject Spawn()
        {
            // Random.Range with ints excludes the maximum, so the defaults 5 and 10 give a gap of
            // 5 to 9 whole seconds.
            nextSpawnTime = Time.time + Random.Range(activationParams.randomTimeMin, activationParams.randomTimeMax);

            return spawner.Spawn(itemToSpawn.GetItemToSpawn());
        }

        public virtual void DespawnAll()
        {
            spawner.DespawnAll();
        }

        private void OnValidate()
        {
            if (itemToSpawn)
            {
                // Runs in the editor, so the object name follows the pool item; for example
                // "Pool::Ogre" becomes "Special::Ogre".
                name = string.Format("Special::{0}", itemToSpawn.name.Replace("Pool::", string.Empty));
            }
        }
    }

    [System.Serializable]
    public class SpecialEventActivationParams
    {
        public bool useWaveTimeElapsed;
        public bool usePercentCompleted;
        public bool useWaveNumber;
        public bool useWaveRepetitionCount;
        public bool useWaveRepetitionMultiplier;
        public bool useRandomInterval;

        public float activationTime = 15f;
        public int activationPercentage = 25;
        public int activationWaveNumber = 1;
        public int activationRepCount = 3;
        public int randomTimeMin = 5;
        public int randomTimeMax = 10;
    }
}
