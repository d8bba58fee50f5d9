using UnityEngine;
using UnityEngine.Events;

namespace TELVEZO
{

    /// <summary>
    /// Reacts to one GameEventType while the component is enabled.
    /// </summary>
    public class GameEventListener : MonoBehaviour
    {
        public GameEventType eventType = GameEventType.NONE;

        public UnityEvent action;

        /// <summary>
        /// Registering here and unregistering in OnDisable keeps disabled objects from responding.
        /// NONE means the event is not subscribed.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (eventType != GameEventType.NONE)
            {
                EventManager.RegisterEvent(eventType.ToString(), ExecuteEvent);
            }
        }


        protected virtual void OnDisable()
        {
            if (eventType != GameEventType.NONE)
            {
                // The method group creates a delegate equal to the one registered, which lets
                // removal match it.
                EventManager.UnregisterEvent(eventType.ToString(), ExecuteEvent);
            }
        }

        protected virtual void ExecuteEvent()
        {
            if (action != null)
            {
                action.Invoke();
            }
        }
    }
}
