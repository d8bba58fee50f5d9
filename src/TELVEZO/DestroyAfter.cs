/*
 * Removes its object lifetime seconds after it appears. Non-pooled objects are destroyed once,
 * timed from Start. Pooled objects are timed from every OnEnable and handed back to PoolManager. A
 * lifetime of zero or less turns the timer off.
 */
using UnityEngine;

namespace TELVEZO
{
    public class DestroyAfter : MonoBehaviour
    {
        public bool isPooled;
        public float lifetime = 3;

        // Use this for initialization
        private void Start()
        {
            if (!isPooled && lifetime > 0)
            {
                // Invoke finds the method by its name string, so renaming DestroyGameobject
                // silently stops the timer.
                Invoke("DestroyGameobject", lifetime);
            }
        }

        private void OnEnable()
        {
            if (isPooled && lifetime > 0)
            {
                Invoke("DestroyGameobject", lifetime);
            }
        }

        public void DestroyGameobject()
        {
            if (isPooled)
            {
                SingletonInstance<PoolManager>.Instance.Despawn(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
