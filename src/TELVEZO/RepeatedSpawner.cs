/*
 * Drives a set of sub-spawners each frame while active, and can despawn or reset them on stop.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    public class RepeatedSpawner : MonoBehaviour
    {
        public List<RepeatedSpawnerParams> subSpawners = new List<RepeatedSpawnerParams>();
        public bool despawnOnStop;
        public bool resetOnStop;
        /// <summary>
        /// Update does nothing until StartSpawner sets this.
        /// </summary>
        protected bool isActive = false;

        public virtual void StartSpawner()
        {
            isActive = true;
        }

        public virtual void StopSpawner()
        {
            isActive = false;
            // despawnOnStop takes priority. resetOnStop applies only when despawnOnStop is false.
            if (despawnOnStop)
            {
                for (int i = 0; i < subSpawners.Count; i++)
                {
                    subSpawners[i].spawner.DespawnAll();
                }
            }
            else if (resetOnStop)
            {
                for (int i = 0; i < subSpawners.Count; i++)
                {
                    subSpawners[i].spawner.ClearSpawner();
                }
            }
        }

        public virtual void Update()
        {
            if (!isActive)
            {
                return;
            }

            for (int i = 0; i < subSpawners.Count; i++)
            {
                // Each enabled sub-spawner whose CanSpawn passes spawns one item per frame, so
                // CanSpawn alone sets the pace.
                if (subSpawners[i].enabled && subSpawners[i].spawner.CanSpawn())
                {
                    subSpawners[i].spawner.Spawn(subSpawners[i].itemToSpawn.GetItemToSpawn());
                }
            }
        }
    }

    [System.Serializable]
    public class RepeatedSpawnerParams
    {
        public BaseSpawner spawner;
        public BasePoolSpawnable itemToSpawn;
        public bool enabled;
    }
}
