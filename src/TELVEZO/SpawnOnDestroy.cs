/*
 * Spawns objectToSpawn at this object's position and rotation when the object is disabled or
 * destroyed, as mode selects, using PoolManager when isPooled is set and plain instantiation
 * otherwise. The copy's scale is multiplied by scaleMultiplier. A flag set by OnApplicationQuit
 * stops spawning during shutdown, when objects are disabled and destroyed too.
 */
using UnityEngine;

namespace TELVEZO
{
    public class SpawnOnDestroy : MonoBehaviour
    {
        public GameObject objectToSpawn;
        public float scaleMultiplier = 1f;
        public bool isPooled;
        public DestroyMode mode = DestroyMode.OnDestroy;
        private bool isQuitting;

        public enum DestroyMode
        {
            OnDisable,
            OnDestroy
        }

        /// <summary>
        /// OnDisable also runs on the way to destruction, so this mode spawns then as well as on
        /// each deactivation.
        /// </summary>
        private void OnDisable()
        {
            if (mode == DestroyMode.OnDisable)
            {
                SpawnObject();
            }
        }

        private void OnApplicationQuit()
        {
            isQuitting = true;
        }

        private void OnDestroy()
        {
            if (mode == DestroyMode.OnDestroy)
            {
                SpawnObject();
            }
        }

        private void SpawnObject()
        {
            // Once quitting has begun, nothing spawns in either mode.
            if (isQuitting)
            {
                return;
            }
            if (isPooled)
            {
                GameObject obj = SingletonInstance<PoolManager>.Instance.Spawn(objectToSpawn, transform.position,
                    transform.rotation);
                if (obj)
                {
                    // The existing scale is multiplied, so a multiplier of 2 turns a scale of
                    // (1,1,1) into (2,2,2).
                    obj.transform.localScale *= scaleMultiplier;
                }
            }
            else
            {
                GameObject obj = Instantiate(objectToSpawn, transform.position, transform.rotation);
                if (obj)
                {
                    obj.transform.localScale *= scaleMultiplier;
                }
            }
        }
    }
}
