/*
 * Holds the vehicle a driver is currently in and restarts control when the VR setup changes.
 * EnterVehicle and ExitVehicle set and clear that vehicle. StartControl and StopControl are
 * virtual, so subclasses can supply per-setup control.
 */
using UnityEngine;
using VRTK;

namespace TELVEZO.SurvivalSystem
{
	public class VehicleDriver : MonoBehaviour
	{
		protected Vehicle vehicle;

		protected virtual void Awake()
		{
			EventManager.RegisterEvent(GameEventType.OnVRSetupChanged.ToString(), VRSetupChanged);
		}

		protected virtual void OnDestroy()
		{
			EventManager.UnregisterEvent(GameEventType.OnVRSetupChanged.ToString(), VRSetupChanged);
		}

		void VRSetupChanged()
		{
			// Only a vehicle that is being controlled is restarted, so a setup change while
			// outside a vehicle or idle has no effect here.
			if(vehicle && vehicle.isBeingControlled) {
				StartControl();
			}
		}

		public virtual void EnterVehicle(Vehicle v)
		{
			vehicle = v;
		}

		public virtual void ExitVehicle()
		{
			vehicle = null;
		}

		public virtual void StartControl()
		{
			switch (SingletonInstance<VRManager>.Instance.currentSetupType)
			{
				case VRSetupType.NONE:
					break;
				case VRSetupType.STEAM:
					break;
				case VRSetupType.OCULUS:
					break;
			}
		}

		public virtual void StopControl()
		{
			switch (SingletonInstance<VRManager>.Instance.currentSetupType)
			{
				case VRSetupType.NONE:
					break;
				default:
					break;
			}
		}
	}
}
