/*
 * Supplies hand target transforms for a VRTK player rig, preferring assigned targets and otherwise
 * falling back to each controller's grab attach point. GetTargetTransformForHand maps a controller
 * object to the left or right getter.
 */
using UnityEngine;
using VRTK;

namespace TELVEZO
{
    public class PlayerAvatarVRTK : PlayerAvatar
    {
        public override Transform leftHandTarget
        {
            get
            {
                // When no target is assigned, the fallback is looked up on every read and never
                // stored, so it follows whichever left controller VRTK currently reports.
                if(_leftHandTarget == null)
                {
                    VRTK_InteractGrab GrabController = VRTK_DeviceFinder.GetControllerLeftHand().GetComponent<VRTK_InteractGrab>();
                    if (GrabController != null)
                        return GrabController.controllerAttachPoint.transform;
                }
                return _leftHandTarget;  
            }
        }

        public override Transform rightHandTarget
        {
            get
            {
                if (_rightHandTarget == null)
                {
                    VRTK_InteractGrab GrabController = VRTK_DeviceFinder.GetControllerRightHand().GetComponent<VRTK_InteractGrab>();
                    if (GrabController != null)
                        return GrabController.controllerAttachPoint.transform;
                }
                return _rightHandTarget;
            }
        }

        public override Transform GetTargetTransformForHand(GameObject targetHand)
        {
            if (VRTK_DeviceFinder.GetControllerHand(targetHand) == SDK_BaseController.ControllerHand.Left)
            {
                return leftHandTarget;
            } 
            else if (VRTK_DeviceFinder.GetControllerHand(targetHand) == SDK_BaseController.ControllerHand.Right)
            {
                return rightHandTarget;
            }
            // Objects that VRTK resolves to neither hand get a logged message and a null result,
            // so callers must handle null.
            print("Cant Find Requested Hand Transform for: " + targetHand.name);
            return null;
        }
    }
}
