/*
 * Raises UnityEvents carrying the other GameObject when contact with this object starts and when
 * it stops. mode chooses the trigger callbacks or the collision callbacks, and the other pair is
 * ignored. A non-empty targetTag limits both events to objects with that tag, while an empty tag
 * lets every object through. HitEvent is the serializable GameObject event type that lets these
 * fields be edited in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TELVEZO
{
    [System.Serializable]
    public class HitEvent : UnityEvent<GameObject>
    {
    }

    public class PerformOnContact : MonoBehaviour
    {
        public ContactMode mode;
        public string targetTag = string.Empty;
        public HitEvent onContactStartAction;
        public HitEvent onContactStopAction;

        private void OnTriggerEnter(Collider other)
        {
            if (mode == ContactMode.Trigger)
            {
                // CompareTag runs only when a tag is set, and start and stop use the same filter,
                // so both events see the same objects.
                if (!string.IsNullOrEmpty(targetTag) && !other.CompareTag(targetTag))
                {
                    return;
                }

                // The null check covers event fields that were never assigned.
                if (onContactStartAction != null)
                {
                    onContactStartAction.Invoke(other.gameObject);
                }
            }
        }

        private void OnCollisionEnter(Collision other)
        {
            if (mode == ContactMode.Collision)
            {
                // For collisions the tag is read from the GameObject of the collider that was hit.
                if (!string.IsNullOrEmpty(targetTag) && !other.gameObject.CompareTag(targetTag))
                {
                    return;
                }

                if (onContactStartAction != null)
                {
                    onContactStartAction.Invoke(other.gameObject);
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (mode == ContactMode.Trigger)
            {
                if (!string.IsNullOrEmpty(targetTag) && !other.CompareTag(targetTag))
                {
                    return;
                }

                if (onContactStopAction != null)
                {
                    onContactStopAction.Invoke(other.gameObject);
                }
            }
        }

        private void OnCollisionExit(Collision other)
        {
            if (mode == ContactMode.Collision)
            {
                if (!string.IsNullOrEmpty(targetTag) && !other.gameObject.CompareTag(targetTag))
                {
                    return;
                }

                if (onContactStopAction != null)
                {
                    onContactStopAction.Invoke(other.gameObject);
                }
            }
        }
    }
}
