/*
 * Turns the grab, ungrab, use and unuse events of a HoldableObject on the same object into
 * interactions, passing this object as the interacting object. Each event's type is compared with
 * startTyp and stopType.
 */
using UnityEngine;

namespace TELVEZO
{
    public class InteractOnHoldableObjectAction : InteractAction
    {
        [Header("Action Types")]
        public HoldableObjectActionType startTyp;
        public HoldableObjectActionType stopType;

        private HoldableObject holdableObject;

        protected void Start()
        {
            holdableObject = GetComponent<HoldableObject>();

            holdableObject.OnObjectGrabbed += OnGrabbed;
            holdableObject.OnObjectUngrabbed += OnUngrabbed;
            holdableObject.OnObjectUsed += OnUsed;
            holdableObject.OnObjectUnused += OnUnused;
        }

        private void TryPerformInteraction(HoldableObjectActionType type)
        {
            // Both checks run, so if both fields name the same type, one event calls InteractStart
            // and then InteractStop.
            if (startTyp == type)
            {
                InteractStart(gameObject);
            }

            if (stopType == type)
            {
                InteractStop(gameObject);
            }
        }

        private void OnGrabbed()
        {
            TryPerformInteraction(HoldableObjectActionType.Grab);
        }

        private void OnUngrabbed()
        {
            TryPerformInteraction(HoldableObjectActionType.UnGrab);
        }

        private void OnUsed()
        {
            TryPerformInteraction(HoldableObjectActionType.Use);
        }

        private void OnUnused()
        {
            TryPerformInteraction(HoldableObjectActionType.UnUse);
        }
    }
}
