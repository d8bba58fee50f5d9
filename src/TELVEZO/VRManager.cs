using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VRTK;

namespace TELVEZO
{
    /// <summary>
    /// Singleton that owns the VR rig: it applies one of its VRSetup children (switching the setup's objects and
    /// the avatar setup, then raising OnVRSetupChanged), holds the controllers and the movement type.
    /// </summary>
    public class VRManager : SingletonInstance<VRManager>
    {
        public VRSetupType currentSetupType;
        public GameObject controllerLeft;
        public GameObject controllerRight;
        public VRMovementType currentMovementType;
        public VRMovementType lastMovementType;
        public float maxRigidbodyVelocity;
        public float maxRigidbodAngularVelocity;

        protected List<VRSetup> setups = new List<VRSetup>();

        void Awake()
        {
            setups = GetComponentsInChildren<VRSetup>(true).ToList();
        }

        void Start()
        {
            ApplySetup(currentSetupType);
        }

        /// <summary>
        /// Deactivates the other setups, activates the one of that type and changes the avatar setup to its own.
        /// </summary>
        public void ApplySetup(VRSetupType type)
        {
            currentSetupType = type;
            setups.Where(s => s.type != type).ToList().ForEach(s => s.Deactivate());
            var setup = setups.FirstOrDefault(s => s.type == type);
            if (setup)
            {
                setup.Activate();
                if (SingletonInstance<AvatarManager>.Instance)
                {
                    SingletonInstance<AvatarManager>.Instance.ChangeAvatarSetup(setup.avatarSetupType);
                }
            }
            DebugLogger.Log("VR Setup " + type, GetType().Name);
            EventManager.ExecuteEvent(GameEventType.OnVRSetupChanged.ToString());
        }

        /// <summary>
        /// Which hand a controller, or an object on it, is: this manager's own controllers first, then the VR rig's.
        /// </summary>
        public SDK_BaseController.ControllerHand GetHand(GameObject controllerOrHand)
        {
            if (controllerLeft && controllerOrHand.transform.IsChildOf(controllerLeft.transform))
            {
                return SDK_BaseController.ControllerHand.Left;
            }
            if (controllerRight && controllerOrHand.transform.IsChildOf(controllerRight.transform))
            {
                return SDK_BaseController.ControllerHand.Right;
            }
            return VRTK_DeviceFinder.GetControllerHand(controllerOrHand);
        }

        /// <summary>
        /// A haptic pulse on the controller that holds the object; nothing when it is not held.
        /// </summary>
        public void VibrateHandHoldingObject(GameObject heldObject, float strength, float duration, float interval)
        {
            var interactable = heldObject.GetComponent<VRTK_InteractableObject>();
            if (interactable && interactable.IsGrabbed())
            {
                VRTK_ControllerHaptics.TriggerHapticPulse(VRTK_ControllerReference.GetControllerReference(interactable.GetGrabbingObject()), strength, duration, interval);
            }
        }

        public void SetMovementType(VRMovementType type)
        {
            lastMovementType = currentMovementType;
            currentMovementType = type;
        }
    }
}
