/*
 * Starts a named tutorial section after delay, either when enabled or when a collider enters,
 * depending on type.
 */
using UnityEngine;

namespace TELVEZO
{
	public class TutorialTrigger : MonoBehaviour
	{
		public TutorialTriggerType type;
		public string tutorialName = string.Empty;
		public float delay = 5;

		void OnEnable()
		{
			if (type == TutorialTriggerType.OnEnable) {
				StartTutorialSection();
			}
		}

		void OnTriggerEnter(Collider other)
		{
			if (type == TutorialTriggerType.OnTriggerEnter) {
				StartTutorialSection();
			}
		}

		void StartTutorialSection()
		{
			// An empty name schedules nothing, so the section starts only once the delay has
			// passed after a valid trigger.
			if (!string.IsNullOrEmpty(tutorialName)) {
				ScheduleManager.Schedule(delay, delegate {
					SingletonInstance<TutorialManager>.Instance.StartTutorialSection(tutorialName);
				});

			}
		}

		void Reset()
		{
			// Runs in the editor with fields at their defaults, so the name becomes
			// "TutorialTrigger::" followed by the empty default name.
			name = string.Format("TutorialTrigger::{0}", tutorialName);
		}
	}
}
