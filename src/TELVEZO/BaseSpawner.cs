using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Base of the spawners: spawns items through the PoolManager at its own position, keeps the live ones, counts
    /// every spawn, and despawns the items for which CanDespawn holds each frame.
    /// </summary>
    public class BaseSpawner : MonoBehaviour
    {
        public SpawnerParams spawnerParams;

        [HideInInspector]
        public List<RuntimeSpawnInfo> spawnedObjects = new List<RuntimeSpawnInfo>();
        [HideInInspector]
        public int totalAmountSpawned;

        Transform _cachedTransform;
        public Transform cachedTransform
        {
            get
            {
                if (!_cachedTransform)
                {
                    _cachedTransform = transform;
                }
                return _cachedTransform;
            }
        }

        public virtual bool CanSpawn()
        {
            return true;
        }

        public virtual GameObject Spawn(GameObject prefab)
        {
            GameObject go = SingletonInstance<PoolManager>.Instance.Spawn(prefab, cachedTransform.position, cachedTransform.rotation);
            RuntimeSpawnInfo info = go.GetComponent<RuntimeSpawnInfo>();
            info.OnDespawned += Despawned;
            spawnedObjects.Add(info);
            totalAmountSpawned++;
            return go;
        }

        public virtual bool CanDespawn(GameObject go)
        {
            return false;
        }

        public void ApplyOffset(GameObject go)
        {
            go.transform.position += spawnerParams.offset;
        }

        public void DespawnAll()
        {
            foreach (RuntimeSpawnInfo info in spawnedObjects.ToArray())
            {
                SingletonInstance<PoolManager>.Instance.Despawn(info.gameObject);
            }
        }

        /// <summary>
        /// Forgets the spawned items, leaving them in place, and starts the count again.
        /// </summary>
        public void ClearSpawner()
        {
            foreach (RuntimeSpawnInfo info in spawnedObjects)
            {
                info.OnDespawned -= Despawned;
            }
            spawnedObjects.Clear();
            totalAmountSpawned = 0;
        }

        protected virtual void Update()
        {
            for (int i = spawnedObjects.Count - 1; i >= 0 && i < spawnedObjects.Count; i--)
            {
                if (CanDespawn(spawnedObjects[i].gameObject))
                {
                    SingletonInstance<PoolManager>.Instance.Despawn(spawnedObjects[i].gameObject);
                }
            }
        }

        void Despawned(RuntimeSpawnInfo info)
        {
            info.OnDespawned -= Despawned;
            spawnedObjects.Remove(info);
        }
    }

    /// <summary>
    /// A spawner's limits: time between spawns, distance from its spawned items, how many, and how far they may go.
    /// </summary>
    [System.Serializable]
    public class SpawnerParams
    {
        public bool useTimeControl;
        public float minTimeBetweenSpawns = 1f;
        public float maxTimeBetweenSpawns = 2f;

        public bool useDistanceControl;
        public bool onlyToLastSpawned;
        public float minDistance = 5f;
        public float maxDistance = 10f;

        public bool useAmountControl;
        public bool onlyCountAlive;
        public int maxAmount = 10;

        public float despawnRange = Mathf.Infinity;
        public Vector3 offset;
    }
}
