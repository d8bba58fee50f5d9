/*
 * Bridges the twelve VRTK_InteractableObject events on the same object to interactions. Handlers
 * are attached in OnEnable and detached in OnDisable, so a disabled component receives none of
 * these events. Each handler passes its VRTKActionType and event args to TryPerformInteraction.
 * That method starts the interaction if the type equals startTypeVRTK and stops it if it equals
 * stopTypeVRTK, forwarding the args' interactingObject.
 */
using UnityEngine;
using VRTK;
using VRTK.GrabAttachMechanics;
using VRTK.Highlighters;

namespace TELVEZO
{
    public class InteractOnVRTKAction : InteractAction
    {
        /// <summary>
        /// These two fields pick which VRTK events start and stop the interaction; events matching
        /// neither do nothing.
        /// </summary>
        [Header("Action Types")]
        public VRTKActionType startTypeVRTK;
        public VRTKActionType stopTypeVRTK;

        private void OnEnable()
        {
            // Requires a VRTK_InteractableObject on this object.
            VRTK_InteractableObject io = GetComponent<VRTK_InteractableObject>();
            io.InteractableObjectNearTouched += NearTouch;
            io.InteractableObjectNearUntouched += NearUnTouch;
            io.InteractableObjectTouched += Touch;
            io.InteractableObjectUntouched += UnTouch;
            io.InteractableObjectGrabbed += Grab;
            io.InteractableObjectUngrabbed += UnGrab;
            io.InteractableObjectUsed += Use;
            io.InteractableObjectUnused += Unuse;
            io.InteractableObjectEnteredSnapDropZone += EnterSnapDropZone;
            io.InteractableObjectExitedSnapDropZone += ExitSnapDropZone;
            io.InteractableObjectSnappedToDropZone += SnapToDropZone;
            io.InteractableObjectUnsnappedFromDropZone += UnsnapFromDropZone;
        }

        private void OnDisable()
        {
            // Removes exactly the handlers added in OnEnable, so enable and disable cycles never
            // stack duplicate subscriptions.
            VRTK_InteractableObject io = GetComponent<VRTK_InteractableObject>();
            io.InteractableObjectNearTouched -= NearTouch;
            io.InteractableObjectNearUntouched -= NearUnTouch;
            io.InteractableObjectTouched -= Touch;
            io.InteractableObjectUntouched -= UnTouch;
            io.InteractableObjectGrabbed -= Grab;
            io.InteractableObjectUngrabbed -= UnGrab;
            io.InteractableObjectUsed -= Use;
            io.InteractableObjectUnused -= Unuse;
            io.InteractableObjectEnteredSnapDropZone -= EnterSnapDropZone;
            io.InteractableObjectExitedSnapDropZone -= ExitSnapDropZone;
            io.InteractableObjectSnappedToDropZone -= SnapToDropZone;
            io.InteractableObjectUnsnappedFromDropZone -= UnsnapFromDropZone;
        }

        private void TryPerformInteraction(VRTKActionType type, InteractableObjectEventArgs e)
        {
            // Both checks run, so when the start and stop types are equal, a single event starts
            // and then stops the interaction.
            if (startTypeVRTK == type)
            {
                // Receivers get the object VRTK reports as interacting, not this object.
                InteractStart(e.interactingObject);
            }

            if (stopTypeVRTK == type)
            {
                InteractStop(e.interactingObject);
            }
        }

        /// <summary>
        /// Each handler below only tags its event with the matching VRTKActionType, and the sender
        /// argument is not used.
        /// </summary>
        private void NearTouch(object o, InteractableObjectEventArgs e)
        {
            TryPerformInteraction(VRTKActionType.OnNearTouch, e);
        }

        private void NearUnTouch(object o, InteractableObjectEventArgs e)
        {
            TryPerformInteraction(VRTKActionType.OnNearUnTouch, e);
        }

        private void Touch(object o, InteractableObjectEventArgs e)
        {
            TryPerformInteraction(VRTKActionType.OnTouch, e);
        }

        private void UnTouch(object o, InteractableObjectEventArgs e)
        {
            TryPerformInteraction(VRTKActionType.OnUntouch, e);
        }

        private void Grab(object o, InteractableObjectEventArgs e)
        {
            TryPerformInteraction(VRTKActionType.OnGrab, e);
        }

        private void UnGrab(object o, InteractableObjectEventArgs e)
        {
            TryPerformInteraction(VRTKActionType.OnUngrab, e);
        }

        private void Use(object o, InteractableObjectEventArgs e)
        {
            TryPerformInteraction(VRTKActionType.OnUse, e);
        }

        private void Unuse(object o, InteractableObjectEventArgs e)
        {
            TryPerformInteraction(VRTKActionType.OnUnuse, e);
        }

        /// <summary>
        /// The four snap drop zone handlers follow the same pattern as the touch, grab and use
        /// handlers.
        /// </summary>
        private void EnterSnapDropZone(object o, InteractableObjectEventArgs e)
        {
            TryPerformInteraction(VRTKActionType.OnEnterSnapZone, e);
        }

        private void ExitSnapDropZone(object o, InteractableObjectEventArgs e)
        {
            TryPerformInteraction(VRTKActionType.OnExitSnapZone, e);
        }

        private void SnapToDropZone(object o, InteractableObjectEventArgs e)
        {
            TryPerformInteraction(VRTKActionType.OnSnapToZone, e);
        }

        private void UnsnapFromDropZone(object o, InteractableObjectEventArgs e)
        {
            TryPerformInteraction(VRTKActionType.OnUnsnapFromZone, e);
        }
    }
}
