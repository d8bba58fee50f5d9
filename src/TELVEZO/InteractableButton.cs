/*
 * Enlarges the object while a pointer is over it and restores its size when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using VRTK;

namespace TELVEZO
{
	public class InteractableButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		Vector3 originalScale;
		Vector3 highlightedScale;

		public float onTriggerScaleMultiplier = 1.1f;

		void Start()
		{
			originalScale = transform.localScale;
			// Both scales are captured once. For example, a scale of 1 with a multiplier of 1.1
			// becomes 1.1 while highlighted, and is set back to 1 on exit.
			highlightedScale = originalScale * onTriggerScaleMultiplier;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			transform.localScale = highlightedScale;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			transform.localScale = originalScale;
		}
	}
}
