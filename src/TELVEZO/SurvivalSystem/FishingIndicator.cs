/*
 * Shows a fishing angle and a success value on two sliders.
 */
using UnityEngine;
using UnityEngine.UI;
using VRTK;

namespace TELVEZO.SurvivalSystem
{
	public class FishingIndicator : MonoBehaviour
	{
		public Slider angleSlider;
		public Slider successSlider;
		public float value; // value between 0-90
		public bool debug;

		void Update()
		{
			if (debug) {
				// Debug mode maps value from 0–90 onto 0.5–1; for example, 45 gives 0.5 + 0.25 =
				// 0.75.
				SetAngle(0.5f + ((value / 90) * 0.5f));
			}
		}

		public void SetAngle(float angle)
		{
			angleSlider.value = angle;
		}

		public void SetSuccess(float success)
		{
			successSlider.value = success;
		}
	}
}
