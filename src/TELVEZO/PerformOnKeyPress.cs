/*
 * Invokes a UnityEvent on the frame the chosen key goes down, read through the legacy Input class.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TELVEZO
{
    public class PerformOnKeyPress : MonoBehaviour
    {
        public KeyCode keyCode;
        public UnityEvent action;

        private void Update()
        {
            if (Input.GetKeyDown(keyCode) && action != null)
            {
                action.Invoke();
            }
        }
    }
}
