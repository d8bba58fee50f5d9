using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Holds the prefabs that can be spawned during play and makes a new, active copy of one by its object name,
    /// so that objects recorded in a save can be spawned again.
    /// </summary>
    public class SpawnableObjectManager : SingletonInstance<SpawnableObjectManager>
    {
        public List<GameObject> spawnableObjects = new List<GameObject>();

        /// <summary>
        /// Null when no prefab has that name.
        /// </summary>
        public GameObject RespawnObject(string goName)
        {
            GameObject prefab = spawnableObjects.FirstOrDefault(p => p && p.GetGameobjectName() == goName);
            if (!prefab)
            {
                DebugLogger.LogError("No spawnable object named " + goName, GetType().Name);
                return null;
            }
            GameObject spawned = Instantiate(prefab);
            spawned.SetActive(true);
            return spawned;
        }
    }
}
