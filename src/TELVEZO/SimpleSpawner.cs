/*
 * Decides when a spawner may spawn again by combining optional time, distance and amount limits.
 * CanSpawn returns false at the first limit that fails. Spawn rolls the next delay, then lets the
 * base class create the object. CanDespawn reports objects beyond despawnRange from this spawner.
 */
using UnityEngine;

namespace TELVEZO
{
    public class SimpleSpawner : BaseSpawner
    {
        protected float nextSpawnTime;

        /// <summary>
        /// Each limit is switched on by its own flag; with every flag off, this returns true.
        /// </summary>
        public override bool CanSpawn()
        {
            // nextSpawnTime starts at 0, so the first time check passes at once.
            if (spawnerParams.useTimeControl && Time.time < nextSpawnTime)
            {
                return false;
            }
            if (spawnerParams.useDistanceControl)
            {
                if (spawnerParams.onlyToLastSpawned)
                {
                    // Only the newest active object is checked, against a distance rolled between
                    // minDistance and maxDistance.
                    for (int i = spawnedObjects.Count - 1; i >= 0; i--)
                    {
                        if (spawnedObjects[i].gameObject.activeInHierarchy)
                        {
                            // A new distance is rolled on every call. Example: a last active
                            // object 12 units away is blocked by a roll of 14 and let through by a
                            // roll of 11.
                            if (Vector3.Distance(cachedTransform.position, spawnedObjects[i].transform.position) < Random.Range(spawnerParams.minDistance, spawnerParams.maxDistance))
                            {
                                return false;
                            }
                            break;
                        }
                    }
                }
                else
                {
                    // Here every active object counts, and any one nearer than minDistance blocks
                    // the spawn.
                    for (int i = 0; i < spawnedObjects.Count; i++)
                    {
                        if (spawnedObjects[i].gameObject.activeInHierarchy)
                        {
                            if (Vector3.Distance(cachedTransform.position, spawnedObjects[i].transform.position) < spawnerParams.minDistance)
                            {
                                return false;
                            }
                        }
                    }
                }

            }

            if (spawnerParams.useAmountControl)
            {
                // onlyCountAlive compares the tracked list's size. Otherwise the lifetime total is
                // used, so the spawner stays blocked once it reaches maxAmount.
                if (spawnerParams.onlyCountAlive)
                {
                    if (spawnedObjects.Count >= spawnerParams.maxAmount)
                    {
                        return false;
                    }
                }
                else
                {
                    if (totalAmountSpawned >= spawnerParams.maxAmount)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public override GameObject Spawn(GameObject go)
        {
            // Example: min 2 and max 5 place the next spawn 2 to 5 seconds from now. The delay is
            // set before the base spawn runs.
            nextSpawnTime = Time.time + Random.Range(spawnerParams.minTimeBetweenSpawns, spawnerParams.maxTimeBetweenSpawns);

            return base.Spawn(go);
        }

        public override bool CanDespawn(GameObject info)
        {
            return Vector3.Distance(cachedTransform.position, info.transform.position) > spawnerParams.despawnRange;
        }
    }
}
