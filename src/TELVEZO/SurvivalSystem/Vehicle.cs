using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    /// <summary>
    /// A vehicle an avatar boards: entering hands it to the avatar's VehicleDriver and starts its control,
    /// exiting stops the control and frees the driver. Subclasses move its Rigidbody by its acceleration.
    /// </summary>
    public class Vehicle : MonoBehaviour
    {
        public float acceleration = 1f;

        protected Rigidbody rigidBody;

        public bool isBeingControlled { get; private set; }

        protected virtual void Awake()
        {
            rigidBody = GetComponent<Rigidbody>();
        }

        public virtual void EnterVehicle(GameObject avatar)
        {
            VehicleDriver driver = avatar.GetComponentInChildren<VehicleDriver>();
            driver.EnterVehicle(this);
            isBeingControlled = true;
            driver.StartControl();
        }

        public virtual void ExitVehicle(GameObject avatar)
        {
            VehicleDriver driver = avatar.GetComponentInChildren<VehicleDriver>();
            isBeingControlled = false;
            driver.StopControl();
            driver.ExitVehicle();
        }
    }
}
