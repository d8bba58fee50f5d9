/*
 * Invokes a UnityEvent once at startup, in Awake or in Start as mode chooses.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TELVEZO
{
    public class PerformOnCreate : MonoBehaviour
    {
        public CreateMode mode;
        public UnityEvent action;

        /// <summary>
        /// Awake runs even while this component is disabled, but Start waits until the component is
        /// enabled.
        /// </summary>
        private void Awake()
        {
            if (mode == CreateMode.Awake && action != null)
            {
                action.Invoke();
            }
        }

        private void Start()
        {
            if (mode == CreateMode.Start && action != null)
            {
                action.Invoke();
            }
        }
    }
}
