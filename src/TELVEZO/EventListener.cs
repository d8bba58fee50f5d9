/*
 * Runs an inspector-set parameterless UnityEvent whenever the event named eventName is raised
 * through EventManager; the name can be typed in or copied from a StringDefinition asset.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TELVEZO
{

    public class EventListener : MonoBehaviour
    {
        public StringDefinition statNameStringDefinition;
        public string eventName = string.Empty;
        public UnityEvent action;

        protected virtual void Awake()
        {
            // An empty name leaves the component unsubscribed, so action never runs.
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            EventManager.RegisterEvent(eventName, ExecuteEvent);
        }

        protected virtual void ExecuteEvent()
        {
            if (action != null)
            {
                action.Invoke();
            }
        }

        protected virtual void OnValidate()
        {
            if (statNameStringDefinition)
            {
                eventName = statNameStringDefinition.stringValue;
            }
        }

    }
}
