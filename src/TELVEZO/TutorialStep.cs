/*
 * Base for tutorial steps; Initialize and ShowStep are empty virtual hooks for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELVEZO
{
	public class TutorialStep : MonoBehaviour
	{
		public int stepIndex;

		public virtual void Initialize()
		{
		}

		public virtual void ShowStep()
		{
		}
	}
}
