/*
 * Links a rotatable reel handle to the fishing rod in both directions. Turning the grabbed reel
 * converts its change in angle into rope reeled on the rod, and grabbing it also tells the rod to
 * start reeling. When the reel is not held, rope lengths reported through SetRopeLength spin it
 * for show: forward as the rope pays out, backward as it shortens.
 */
using UnityEngine;
using VRTK;

namespace TELVEZO.SurvivalSystem
{
    public class FishingReel : MonoBehaviour {
        public float reelSpeed = 1f;

        bool isGrabbed;
        float lastReelValue;
        float lastRopeLength;

        ToolFishingRod fishingRod;

        float currentRopeLength;

        bool bobberKinematic;

        float currentMaxRopeLength;

        VRTK_InteractableObject reelInteractableObject;
        VRTK.GrabAttachMechanics.VRTK_RotateTransformGrabAttach reelGrabAttach;

        private void Awake()
        {
            fishingRod = GetComponentInParent<ToolFishingRod>();
            reelInteractableObject = GetComponent<VRTK_InteractableObject>();
            reelGrabAttach = GetComponent<VRTK.GrabAttachMechanics.VRTK_RotateTransformGrabAttach>();
        }

        private void OnEnable()
        {
            if (reelInteractableObject)
            {
                reelInteractableObject.InteractableObjectGrabbed += ReelGrabbed;
                reelInteractableObject.InteractableObjectUngrabbed += ReelUnGrabbed;
            }

            if (reelGrabAttach)
            {
                reelGrabAttach.AngleChanged += ReelRotationChanged;
            }
        }

        private void OnDisable()
        {
            if (reelInteractableObject)
            {
                reelInteractableObject.InteractableObjectGrabbed -= ReelGrabbed;
                reelInteractableObject.InteractableObjectUngrabbed -= ReelUnGrabbed;
            }

            if (reelGrabAttach)
            {
                reelGrabAttach.AngleChanged -= ReelRotationChanged;
            }
        }

        private void ReelGrabbed(object sender, InteractableObjectEventArgs e)
        {
            isGrabbed = true;
            fishingRod.StartReel();
        }

        private void ReelUnGrabbed(object sender, InteractableObjectEventArgs e)
        {
            isGrabbed = false;
        }

        private void ReelRotationChanged(object sender, VRTK.GrabAttachMechanics.RotateTransformGrabAttachEventArgs e) {
            // 720 degrees equals one unit: a change from 90 to 450 degrees gives a delta of 360,
            // so ReelRope receives 0.5. lastReelValue starts at 0, so the first event counts the
            // whole current angle.
            float delta = e.currentAngle - lastReelValue;
            fishingRod.ReelRope(delta/720f);
            lastReelValue = e.currentAngle;
        }

        public void SetBobberKinematic (bool kinematic) {
            bobberKinematic = kinematic;
            // Resetting the high-water mark lets the next payout spin the reel forward again from
            // any length.
            currentMaxRopeLength = 0f;
        }

        public void SetRopeLength(float newLength)
        {
            // The 0.001 margin ignores jitter: from 2.0, a new length of 2.0005 matches neither
            // branch and leaves 2.0 as the reference. Forward spin needs a length beyond the
            // longest seen since the last reset, and backward spin happens only while the bobber
            // is not kinematic.
            if (newLength > lastRopeLength + 0.001f && newLength > currentMaxRopeLength)
            {
                Rotate(reelSpeed * Time.deltaTime);
                lastRopeLength = newLength;
                currentMaxRopeLength = newLength;
            }
            else if (newLength < lastRopeLength - 0.001f && !bobberKinematic)
            {
                Rotate(-reelSpeed * Time.deltaTime);
                lastRopeLength = newLength;
            }
        }

        void Rotate (float amt) {
            // A held reel is turned by the hand, so the automatic spin is skipped, while the
            // lengths above are still recorded.
            if (!isGrabbed) {
                transform.Rotate(Vector3.right, amt, Space.Self);
            }
        }
    }
}
