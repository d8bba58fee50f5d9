/*
 * Advances the tutorial manager to its next step when the button on this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TELVEZO
{
	public class TutorialNextStepButton : MonoBehaviour
	{
		void Start()
		{
			var button = gameObject.GetComponent<Button>();
			button.onClick.AddListener(delegate() {
				ShowNextStep();
			});
		}

		void ShowNextStep()
		{
			SingletonInstance<TutorialManager>.Instance.NextStep();
		}
	}
}
