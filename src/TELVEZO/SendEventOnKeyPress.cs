/*
 * On the frame keyCode goes down, raises the named EventManager event with either argString or
 * argInt as its argument.
 */
using UnityEngine;

namespace TELVEZO
{
    public class SendEventOnKeyPress : MonoBehaviour
    {
        public KeyCode keyCode;
        public string eventName = string.Empty;
        public int argInt = 0;
        public string argString = string.Empty;
        private void Update()
        {
            if (Input.GetKeyDown(keyCode))
            {
                ExecuteEvent();
            }
        }

        protected virtual void ExecuteEvent()
        {
            // With no eventName, a key press does nothing.
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }
            // A non-empty argString takes precedence, so argInt is sent only when the string is
            // empty, and argInt 0 is sent if both keep their defaults.
            if (string.IsNullOrEmpty(argString))
            {
                EventManager.ExecuteEvent(eventName, argInt);
            }
            else
            {
                EventManager.ExecuteEvent(eventName, argString);
            }
        }
    }
}
