using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// A pool of spawnable items (named "Pool::Name"): hands out a prefab picked by weight from its list.
    /// </summary>
    public class BasePoolSpawnable : MonoBehaviour
    {
        public SpawnableObjectList spawnableObjects;

        public virtual GameObject GetItemToSpawn()
        {
            return spawnableObjects.GetRandomGameObject();
        }
    }
}
