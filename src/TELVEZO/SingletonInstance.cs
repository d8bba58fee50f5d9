using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Base of the scene's managers: Instance finds the scene's object of T (or of a subclass) when first read,
    /// caches it, and is null when there is none. It never creates one.
    /// </summary>
    public class SingletonInstance<T> : MonoBehaviour where T : Component
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null) _instance = FindObjectOfType<T>();
                return _instance;
            }
        }
    }
}
