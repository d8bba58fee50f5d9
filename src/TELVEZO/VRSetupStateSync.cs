/*
 * Keeps the synced objects active only while the current VR setup equals type. The check runs on
 * enable and on every setup-change event. That event is subscribed in Awake and unsubscribed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TELVEZO
{
	public class VRSetupStateSync : StateSync
	{
		public VRSetupType type;

		protected override void Awake()
		{
			base.Awake();
			EventManager.RegisterEvent(GameEventType.OnVRSetupChanged.ToString(), CheckState);
		}

		void OnEnable()
		{
			DebugLogger.Log("OnEnable " + name, GetType().Name);
			CheckState();
		}

		void OnDestroy()
		{
			EventManager.UnregisterEvent(GameEventType.OnVRSetupChanged.ToString(), CheckState);
		}

		public void CheckState()
		{
			DebugLogger.Log(name + " " + type + "  Current Setup " + SingletonInstance<VRManager>.Instance.currentSetupType, string.Empty);
			if (type == SingletonInstance<VRManager>.Instance.currentSetupType) {
				ActivateObjects();
			} else {
				DeactivateObjects();
			}
				
		}
	}
}
