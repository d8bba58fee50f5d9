/*
 * Raises a parameterless event by name through EventManager when SendEvent is called. When a
 * StringDefinition asset is assigned, its value overrides the typed string both in the editor and
 * at runtime.
 */
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Raises the configured event by name through the EventManager.
    /// </summary>
    public class EventSender : MonoBehaviour
    {

        public StringDefinition eventNameDefinition;

        public string eventName;


        private void Awake()
        {
            if (eventNameDefinition)
            {
                eventName = eventNameDefinition.stringValue;
            }
        }

        public void SendEvent()
        {
            // With no name, nothing is raised.
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            EventManager.ExecuteEvent(eventName);
        }

        private void OnValidate()
        {
            if (eventNameDefinition)
            {
                eventName = eventNameDefinition.stringValue;
            }
        }

    }

}
