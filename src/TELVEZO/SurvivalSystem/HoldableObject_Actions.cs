/*
 * Connects input sources to HoldableObject. HoldableObject_Actions maps Reaction commands: the
 * registered pickup command calls PickupObject, and the start and stop reactions call UseObject
 * and UnuseObject. HoldableObject_ActionsVRTK instead listens to the VRTK interactable's grab,
 * ungrab, use and unuse events while enabled and forwards each one to the matching HoldableObject
 * method.
 */
using UnityEngine;
using VRTK;

namespace TELVEZO.SurvivalSystem
{
    public class HoldableObject_Actions: Reaction
    {
        private HoldableObject holdableObject;
        public ReactionType pickupInteractionCommand = ReactionType.Pickup;

        
        //get reactions for interactable objects and set which method should be called during that event
        protected override void Awake() {
            base.Awake();
            
            holdableObject = GetComponent<HoldableObject>();
            
            // Requires a ReactionTarget on this object.
            gameObject.GetComponent<ReactionTarget>().Register(pickupInteractionCommand, Pickup);
        }

        

        //define methods for each interaction with interactable object
        protected virtual void Pickup() => holdableObject.PickupObject();
        protected override void StartReaction() => holdableObject.UseObject();
        protected override void StopReaction() => holdableObject.UnuseObject();


        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, so new instances
        /// default to Use and UnUse.
        /// </summary>
        private void Reset() {
            startInteractionCommand = ReactionType.Use;
            stopInteractionCommand = ReactionType.UnUse;
        }
    }

    /// <summary>
    /// Adds nothing and behaves exactly like HoldableObject_Actions.
    /// </summary>
    public class HoldableObject_ActionsInvector : HoldableObject_Actions
    {
    }

    public class HoldableObject_ActionsVRTK: MonoBehaviour
    {
        private HoldableObject holdableObject;

        protected void Awake() => holdableObject = GetComponent<HoldableObject>();
        /// <summary>
        /// Handlers added here are removed in OnDisable, so toggling the component never stacks
        /// duplicate calls; both methods need a VRTK_InteractableObject on this object.
        /// </summary>
        private void OnEnable() {
            VRTK_InteractableObject interactableObject = GetComponent<VRTK_InteractableObject>();
            
            interactableObject.InteractableObjectGrabbed += Grab;
            interactableObject.InteractableObjectUngrabbed += UnGrab;
            interactableObject.InteractableObjectUsed += Use;
            interactableObject.InteractableObjectUnused += Unuse;
        }

        private void OnDisable() {
            VRTK_InteractableObject interactableObject = GetComponent<VRTK_InteractableObject>();
            
            //When the class is disabled the reactions get removed for corresponding interaction and instance itself
            interactableObject.InteractableObjectGrabbed -= Grab;
            interactableObject.InteractableObjectUngrabbed -= UnGrab;
            interactableObject.InteractableObjectUsed -= Use;
            interactableObject.InteractableObjectUnused -= Unuse;
        }

        private void Grab(object o, InteractableObjectEventArgs e) => holdableObject.GrabObject();
        private void UnGrab(object o, InteractableObjectEventArgs e) => holdableObject.UngrabObject();
        private void Use(object o, InteractableObjectEventArgs e) => holdableObject.UseObject();
        private void Unuse(object o, InteractableObjectEventArgs e) => holdableObject.UnuseObject();
    }
}
