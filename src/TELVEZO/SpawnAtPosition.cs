/*
 * Creates an active copy of prefab with no rotation, either at this object's position or at a
 * given point.
 */
using UnityEngine;

namespace TELVEZO
{
    public class SpawnAtPosition : MonoBehaviour
    {
        public GameObject prefab;

        public void Spawn()
        {
            Instantiate(prefab, transform.position, Quaternion.identity).SetActive(true);
        }

        public void Spawn(Vector3 pos)
        {
            // Only this overload skips spawning when prefab is unset.
            if (prefab)
            {
                Instantiate(prefab, pos, Quaternion.identity).SetActive(true);
            }
        }
    }
}
