/*
 * Increments the current wave's child count on enable and decrements it on disable.
 */
using UnityEngine;

namespace TELVEZO
{
    public class RuntimeSpawnInfoChildSpawn : MonoBehaviour
    {
        private void OnEnable()
        {
            SingletonInstance<WaveManager>.Instance.currentLevel.currentWave.waveSetting.SpawnChild();
        }

        private void OnDisable()
        {
            SingletonInstance<WaveManager>.Instance.currentLevel.currentWave.waveSetting.DespawnChild();
        }
    }
}
