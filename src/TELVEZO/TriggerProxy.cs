/*
 * Forwards this object's trigger enter and exit events to plain Action fields, so other code can
 * react without its own trigger script.
 */
using System;
using UnityEngine;

namespace TELVEZO
{
    public class TriggerProxy : MonoBehaviour
    {
        /// <summary>
        /// These are public fields, so a plain assignment replaces every earlier subscriber.
        /// </summary>
        public Action<GameObject> OnObjectEnter;
        public Action<GameObject> OnObjectExit;

        private void OnTriggerEnter(Collider other)
        {
            if (OnObjectEnter != null)
            {
                OnObjectEnter(other.gameObject);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            // Exit skips the call when the collider is already destroyed.
            if (other && OnObjectExit != null)
            {
                OnObjectExit(other.gameObject);
            }
        }
    }
}
