/*
 * Shows this object when a tutorial starts and hides it when a level starts, subscribing in Awake
 * and unsubscribing in OnDestroy.
 */
using UnityEngine;

namespace TELVEZO
{
	public class MainMenuControllerTooltips : MonoBehaviour
	{
		/// <summary>
		/// Subscribing here rather than in OnEnable keeps Activate registered while the object is
		/// inactive.
		/// </summary>
		protected void Awake()
		{
			EventManager.RegisterEvent(GameEventType.OnTutorialDidStart.ToString(), Activate);
			EventManager.RegisterEvent(GameEventType.OnLevelDidStart.ToString(), Deactivate);
		}

		private void OnEnable()
		{
			// Hides the object again if it is enabled during a level after the tutorial has
			// finished.
			if (SingletonInstance<GameManager>.Instance.levelInProgress && SingletonInstance<TutorialManager>.Instance.isTutorialFinished)
			{
				Deactivate();
			}
		}

		private void Activate()
		{
			gameObject.SetActive(true);
		}

		private void Deactivate()
		{
			gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			EventManager.UnregisterEvent(GameEventType.OnTutorialDidStart.ToString(), Activate);
			EventManager.UnregisterEvent(GameEventType.OnLevelDidStart.ToString(), Deactivate);
		}
	}
}
