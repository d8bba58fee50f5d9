// Stand-in for the SolvoVik weapons kit's ObjectPool: a pooled copy that is placed on spawn and deactivated on return.
using UnityEngine;

namespace SolvoVik
{
    public class ObjectPool : MonoBehaviour
    {
        public GameObject Prefab;
        public bool Active => gameObject.activeSelf;

        /// lifeTime -1 keeps the copy until Destroying is called.
        public void OnSpawn(Vector3 position, Vector3 scale, Quaternion rotation, GameObject prefab, float lifeTime)
        {
            Prefab = prefab;
            transform.position = position;
            transform.localScale = scale;
            transform.rotation = rotation;
            gameObject.SetActive(true);
            CancelInvoke();
            if (lifeTime > 0f) Invoke(nameof(Destroying), lifeTime);
        }

        public void Destroying()
        {
            CancelInvoke();
            gameObject.SetActive(false);
        }
    }
}
