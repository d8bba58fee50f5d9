/*
 * Rotates an object about one local axis between two angles as the transformer's curve position
 * runs from 0 to 1. It keeps a VRTK rotator and rotate grab-attach on the same object, when
 * present, in step with that rotation. When the VRTK rotator reports a limit, the transformer's
 * time and position snap to the matching end. When the transformer reaches an end itself, private
 * fields of the VRTK components are written by reflection so they treat the object as resting at
 * that limit. Both directions are wired up through events in Start.
 */
using UnityEngine;
using System.Reflection;
using VRTK.Controllables;
using VRTK.Controllables.ArtificialBased;
using VRTK.GrabAttachMechanics;

namespace TELVEZO
{
    /// <summary>
    /// Extends reaction simple transform for objects that only rotate in a circular motion on a specific axis
    /// Use if possible, to allow VR to work correctly with the objects
    /// </summary>
    public class ReactionSimpleRotator : ReactionSimpleTransformer
    {
        public float start = 0;
        public Vector3 axis = Vector3.forward;
        public float end = 90;

        VRTK_ArtificialRotator artificialRotator;
        VRTK_RotateTransformGrabAttach rotateGrabAttach;

        protected override void Start()
        {
            base.Start();

            artificialRotator = GetComponent<VRTK_ArtificialRotator>();
            rotateGrabAttach = GetComponent<VRTK_RotateTransformGrabAttach>();

            // The VRTK components are looked up on this same object only; without them only the
            // transformer's own events are hooked.
            if (artificialRotator)
            {
                artificialRotator.MinLimitReached += VRTKRotatorMin;
                artificialRotator.MaxLimitReached += VRTKRotatorMax;
            }

            MinLimitReached += RotatorMin;
            MaxLimitReached += RotatorMax;
        }

        /// <summary>
        /// At the VRTK minimum, the transformer jumps to the closed end and is marked as not
        /// interacting.
        /// </summary>
        void VRTKRotatorMin(object sender, ControllableEventArgs e)
        {
            time = 0;
            curvePosition = 0;
            isInteracting = false;
        }

        /// <summary>
        /// At the VRTK maximum, the transformer is set fully open and marked interacting, so a
        /// later FullyOpened holds instead of reversing.
        /// </summary>
        void VRTKRotatorMax(object sender, ControllableEventArgs e)
        {
            time = 1;
            curvePosition = 1;
            isInteracting = true;
        }

        /// <summary>
        /// Runs on the transformer's MinLimitReached: private VRTK fields are found by name through
        /// reflection and set to match a rotator resting at its minimum.
        /// </summary>
        void RotatorMin()
        {
            //VRTK stuff
            if (artificialRotator)
            {
                FieldInfo previousValueField = artificialRotator.GetType().GetField("previousValue", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo previousAngleTargetField = artificialRotator.GetType().GetField("previousAngleTarget", BindingFlags.NonPublic | BindingFlags.Instance);

                // The stored value and the target angle both go to 0, the start of the rotator's
                // range.
                previousValueField.SetValue(artificialRotator, 0f);
                previousAngleTargetField.SetValue(artificialRotator, 0f);

                FieldInfo rotationResetField = artificialRotator.GetType().GetField("rotationReset", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo stillRestingField = artificialRotator.GetType().GetField("stillResting", BindingFlags.NonPublic | BindingFlags.Instance);

                // rotationReset and stillResting are true at the minimum and false at the maximum.
                rotationResetField.SetValue(artificialRotator, true);
                stillRestingField.SetValue(artificialRotator, true);

                FieldInfo atMinLimitField = artificialRotator.GetType().GetField("atMinLimit", BindingFlags.NonPublic | BindingFlags.Instance);
                atMinLimitField.SetValue(artificialRotator, true);
            }

            if (rotateGrabAttach)
            {
                FieldInfo currentRotationField = rotateGrabAttach.GetType().GetField("currentRotation", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo currentRotationSpeedField = rotateGrabAttach.GetType().GetField("currentRotationSpeed", BindingFlags.NonPublic | BindingFlags.Instance);

                // The grab attach's stored rotation and rotation speed are zeroed, so a following
                // grab starts from rest at the start angle.
                currentRotationField.SetValue(rotateGrabAttach, Vector3.zero);
                currentRotationSpeedField.SetValue(rotateGrabAttach, Vector3.zero);
            }
        }

        void RotatorMax()
        {
            //VRTK stuff
            if (artificialRotator)
            {
                FieldInfo previousValueField = artificialRotator.GetType().GetField("previousValue", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo previousAngleTargetField = artificialRotator.GetType().GetField("previousAngleTarget", BindingFlags.NonPublic | BindingFlags.Instance);

                // At the maximum, the stored value is end, the angle this component rotates to,
                // e.g. 90 with the defaults.
                previousValueField.SetValue(artificialRotator, end);
                previousAngleTargetField.SetValue(artificialRotator, 0f);

                FieldInfo rotationResetField = artificialRotator.GetType().GetField("rotationReset", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo stillRestingField = artificialRotator.GetType().GetField("stillResting", BindingFlags.NonPublic | BindingFlags.Instance);

                rotationResetField.SetValue(artificialRotator, false);
                stillRestingField.SetValue(artificialRotator, false);

                FieldInfo atMaxLimitField = artificialRotator.GetType().GetField("atMaxLimit", BindingFlags.NonPublic | BindingFlags.Instance);
                atMaxLimitField.SetValue(artificialRotator, true);
            }

            if (rotateGrabAttach)
            {

                FieldInfo currentRotationField = rotateGrabAttach.GetType().GetField("currentRotation", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo currentRotationSpeedField = rotateGrabAttach.GetType().GetField("currentRotationSpeed", BindingFlags.NonPublic | BindingFlags.Instance);

                // The stored rotation takes the transform's local Euler angles at the moment the
                // limit is reported, which is before this step's PerformTransform.
                currentRotationField.SetValue(rotateGrabAttach, transform.localEulerAngles);
                currentRotationSpeedField.SetValue(rotateGrabAttach, Vector3.zero);
            }
        }


        public override void PerformTransform(float position)
        {
            // The position is reshaped by accelCurve and then lerped between start and end degrees
            // about axis; e.g. with the defaults and a curve value of 0.5, the object turns 45
            // degrees about forward.
            float animationPos = accelCurve.Evaluate(position);
            var rotation = Quaternion.AngleAxis(Mathf.Lerp(start, end, animationPos), axis);

            // The local rotation is replaced, not combined, so any other rotation on this
            // transform is overwritten every step.
            transform.localRotation = rotation;
        }

    }
}
