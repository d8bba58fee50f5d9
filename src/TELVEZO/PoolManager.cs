using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Spawns copies of prefabs, reusing an inactive copy of the same prefab before making a new one. Despawning
    /// deactivates a copy, so its OnDisable runs then and its OnEnable when it is reused. Every copy carries a
    /// RuntimeSpawnInfo that knows its prefab.
    /// </summary>
    public class PoolManager : SingletonInstance<PoolManager>
    {
        readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

        public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            return Spawn(prefab, position, rotation, null);
        }

        public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
        {
            if (!pools.TryGetValue(prefab, out var copies))
            {
                pools[prefab] = copies = new List<GameObject>();
            }
            copies.RemoveAll(c => !c);

            GameObject copy = copies.Find(c => !c.activeSelf);
            if (copy)
            {
                copy.transform.SetParent(parent, false);
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            else
            {
                copy = Instantiate(prefab, position, rotation, parent);
                copy.GetOrAddComponent<RuntimeSpawnInfo>().SetPrototype(prefab);
                copies.Add(copy);
            }
            copy.SetActive(true);
            return copy;
        }

        public void Despawn(GameObject go)
        {
            go.SetActive(false);
        }

        public void DespawnAllPrefabs()
        {
            foreach (var copies in pools.Values)
            {
                foreach (var copy in copies.ToArray())
                {
                    if (copy)
                    {
                        Despawn(copy);
                    }
                }
            }
        }
    }
}
