/*
 * Pairs a prefab with a relative weight for random selection.
 */
using UnityEngine;

namespace TELVEZO
{
    public class SpawnableObject : MonoBehaviour
    {
        public GameObject objectToSpawn;
        public float weight = 1.0f;
    }
}
