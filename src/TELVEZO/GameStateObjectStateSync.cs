/*
 * Turns the synced objects on and off as the game and level start and end. Start first applies the
 * current GameManager state and then subscribes to the matching events. OnDestroy removes those
 * subscriptions using the same if/else choice. In each pair the game flag takes precedence over
 * the level flag, so at most one activate event and one deactivate event are registered.
 */
using UnityEngine;

namespace TELVEZO
{
	public class GameStateObjectStateSync : StateSync
	{
		public bool activateOnGameStarted;
		public bool activateOnLevelStarted = true;
		public bool deactivateOnGameEnded;
		public bool deactivateOnLevelEnded = true;

		protected void Start()
		{
			if (activateOnGameStarted && SingletonInstance<GameManager>.Instance.isGameStarted) {
				ActivateObjects();
			} else if (activateOnLevelStarted && SingletonInstance<GameManager>.Instance.levelInProgress) {
				ActivateObjects();
			}

			// Deactivation runs after activation, so it wins when both apply. For example, with
			// activateOnGameStarted and deactivateOnLevelEnded set, a started game with no level
			// in progress activates and then deactivates, leaving the objects inactive.
			if (deactivateOnGameEnded && !SingletonInstance<GameManager>.Instance.isGameStarted) {
				DeactivateObjects();
			} else if (deactivateOnLevelEnded && !SingletonInstance<GameManager>.Instance.levelInProgress) {
				DeactivateObjects();
			}

			if (activateOnGameStarted) {
				EventManager.RegisterEvent(GameEventType.OnGameDidStart.ToString(), ActivateObjects);
			} else if (activateOnLevelStarted) {
				EventManager.RegisterEvent(GameEventType.OnLevelDidStart.ToString(), ActivateObjects);
			}
			if (deactivateOnGameEnded) {
				EventManager.RegisterEvent(GameEventType.OnGameDidEnd.ToString(), DeactivateObjects);
			} else if (deactivateOnLevelEnded) {
				EventManager.RegisterEvent(GameEventType.OnLevelDidEnd.ToString(), DeactivateObjects);
			}

		}

		/// <summary>
		/// Follows the same branches as Start, so the handlers removed here are the ones registered
		/// there.
		/// </summary>
		void OnDestroy()
		{
			if (activateOnGameStarted) {
				EventManager.UnregisterEvent(GameEventType.OnGameDidStart.ToString(), ActivateObjects);
			} else if (activateOnLevelStarted) {
				EventManager.UnregisterEvent(GameEventType.OnLevelDidStart.ToString(), ActivateObjects);
			}
			if (deactivateOnGameEnded) {
				EventManager.UnregisterEvent(GameEventType.OnGameDidEnd.ToString(), DeactivateObjects);
			} else if (deactivateOnLevelEnded) {
				EventManager.UnregisterEvent(GameEventType.OnLevelDidEnd.ToString(), DeactivateObjects);
			}
		}
	}
}
