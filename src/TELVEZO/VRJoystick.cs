using System;
using UnityEngine;
using VRTK;

namespace TELVEZO
{
    /// <summary>
    /// A flight stick the player holds in VR. Its tilt about its own X axis (forward and back) and Z axis (sideways),
    /// each from -1 to 1 at maxAngle, is read as XPercentage and ZPercentage; using it (the held stick's use button)
    /// raises OnUseStarted.
    /// </summary>
    public class VRJoystick : MonoBehaviour
    {
        public float maxAngle = 30f;

        public event Action OnUseStarted;

        public float XPercentage
        {
            get { return Percent(Up.z, Up.y); }
        }

        public float ZPercentage
        {
            get { return Percent(-Up.x, Up.y); }
        }

        Vector3 Up
        {
            get { return transform.localRotation * Vector3.up; }
        }

        float Percent(float side, float up)
        {
            return Mathf.Clamp(Mathf.Atan2(side, up) * Mathf.Rad2Deg / maxAngle, -1f, 1f);
        }

        void OnEnable()
        {
            var interactable = GetComponent<VRTK_InteractableObject>();
            if (interactable)
            {
                interactable.InteractableObjectUsed += Used;
            }
        }

        void OnDisable()
        {
            var interactable = GetComponent<VRTK_InteractableObject>();
            if (interactable)
            {
                interactable.InteractableObjectUsed -= Used;
            }
        }

        void Used(object sender, InteractableObjectEventArgs e)
        {
            if (OnUseStarted != null)
            {
                OnUseStarted();
            }
        }
    }
}
