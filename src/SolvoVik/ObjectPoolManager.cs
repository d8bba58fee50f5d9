/*
 * Reuses spawned objects so repeated spawns of a prefab need fewer new copies. Start creates the
 * tracking list and registers this manager as WeaponSystem.Pool, so both overloads return null
 * until Start runs. Each call re-spawns a tracked, inactive instance of the same prefab, or else
 * creates a copy, tracks it if it has ObjectPool, and parents it here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvoVik
{
    public class ObjectPoolManager : MonoBehaviour
    {
        private List<ObjectPool> usedObject;

        private void Start()
        {
            usedObject = new List<ObjectPool>();
            // Other code reaches the pool through this static field.
            WeaponSystem.Pool = this;
        }


        public GameObject Instantiate(GameObject obj, Vector3 position, Quaternion rotation, float lifeTime)
        {
            if (usedObject == null)
                return null;

            foreach (ObjectPool pool in usedObject)
            {
                // Null (destroyed) entries are skipped; matching uses the prefab recorded at
                // spawn.
                if (pool != null && pool.Prefab.gameObject == obj.gameObject)
                {
                    if (pool.Active == false)
                    {
                        pool.OnSpawn(position, obj.transform.localScale, rotation, obj, lifeTime);

                        return pool.gameObject;
                    }
                    else
                        continue;
                }
            }
            //not found in pool, instantiate it
            var bullet = Object.Instantiate(obj.gameObject, position, obj.transform.rotation);

            var pooled = bullet.GetComponent<ObjectPool>();

            if (pooled != null)
            {
                pooled.OnSpawn(position, bullet.transform.localScale, rotation, obj, lifeTime);
                // The loop above finds this instance again once it is not Active.
                usedObject.Add(pooled);
            }
            bullet.transform.parent = transform;
            return bullet;
        }





        /// <summary>
        /// No life time, everylive time
        /// </summary>
        public GameObject Instantiate(GameObject obj, Vector3 position, Quaternion rotation)
        {
            if (usedObject == null)
                return null;

            foreach (ObjectPool pool in usedObject)
            {
                if (pool != null && pool.Prefab.gameObject == obj.gameObject)
                {
                    if (pool.Active == false)
                    {
                        // Same search as the other overload, but OnSpawn gets -1 as lifetime.
                        pool.OnSpawn(position, obj.transform.localScale, rotation, obj, -1);
                        return pool.gameObject;
                    }
                    else
                        continue;
                }
            }
            var bullet = Object.Instantiate(obj.gameObject, position, obj.transform.rotation);
            var pooled = bullet.GetComponent<ObjectPool>();
            if (pooled != null)
            {
                pooled.OnSpawn(position, bullet.transform.localScale, rotation, obj, -1);
                usedObject.Add(pooled);
            }

            bullet.transform.parent = transform;
            return bullet;
        }
    }
}
