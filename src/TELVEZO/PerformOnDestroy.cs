/*
 * Invokes a UnityEvent when the object is disabled or when it is destroyed, as mode selects.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TELVEZO
{
    public class PerformOnDestroy : MonoBehaviour
    {
        public DestroyMode mode;
        public enum DestroyMode
        {
            OnDisable,
            OnDestroy
        }
        public UnityEvent action;

        /// <summary>
        /// OnDisable also runs just before OnDestroy and on every deactivation, so this mode can
        /// fire many times.
        /// </summary>
        private void OnDisable()
        {
            if (mode == DestroyMode.OnDisable && action != null)
            {
                action.Invoke();
            }
        }

        private void OnDestroy()
        {
            if (mode == DestroyMode.OnDestroy && action != null)
            {
                action.Invoke();
            }
        }
    }
}
