/*
 * Remembers the prefab an instance came from and reports when the instance is disabled.
 */
using UnityEngine;

namespace TELVEZO
{
    public class RuntimeSpawnInfo : MonoBehaviour
    {
        GameObject _prefab;

        public GameObject prefab
        {
            get
            {
                return _prefab;
            }
        }

        public System.Action<RuntimeSpawnInfo> OnDespawned;

        public void SetPrototype(GameObject go)
        {
            _prefab = go;
        }

        private void OnDisable()
        {
            // Unity also calls OnDisable before an object is destroyed, so destruction notifies
            // listeners as well.
            if (OnDespawned != null)
            {
                OnDespawned(this);
            }
        }
    }
}
