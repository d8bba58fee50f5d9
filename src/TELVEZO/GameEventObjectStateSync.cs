/*
 * Ties the synced objects to two configurable game events: the activate event turns them on and
 * the deactivate event turns them off. Handlers are registered under each event's enum name in
 * Awake and removed in OnDestroy. NONE skips that event.
 */
using UnityEngine;

namespace TELVEZO
{
	public class GameEventObjectStateSync : StateSync
	{
		public GameEventType activateEvent;
		public GameEventType deactivateEvent;

		protected override void Awake()
		{
			base.Awake();

			if (activateEvent != GameEventType.NONE) {
				EventManager.RegisterEvent(activateEvent.ToString(), ActivateObjects);
			}

			if (deactivateEvent != GameEventType.NONE) {
				EventManager.RegisterEvent(deactivateEvent.ToString(), DeactivateObjects);
			}

		}
		void OnDestroy()
		{
			if (activateEvent != GameEventType.NONE) {
				EventManager.UnregisterEvent(activateEvent.ToString(), ActivateObjects);
			}

			if (deactivateEvent != GameEventType.NONE) {
				EventManager.UnregisterEvent(deactivateEvent.ToString(), DeactivateObjects);
			}
		}
	}
}
