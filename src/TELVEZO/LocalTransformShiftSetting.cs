/*
 * Moves and turns a target transform from four normalized slider values, where each value from 0
 * to 1 maps linearly to -range..+range on its axis. Start applies any stored PlayerPrefs offsets,
 * registers the show and hide handlers, and then deactivates the object. ShowSettings reactivates
 * it, hooks the UI sliders, and instantiates VRTK slider prefabs at marker transforms; a coroutine
 * then pushes the stored values into these controls one frame later. Every slider change
 * recomputes all four axes through ShiftTransform and SetValues, and on any axis that has both,
 * the VRTK slider overrides the UI slider. HideSettings saves the current values once per show,
 * unhooks the listeners, destroys the VRTK sliders and deactivates the object.
 */
using UnityEngine;
using System.Collections;
using VRTK.Controllables.ArtificialBased;
using UnityEngine.UI;

namespace TELVEZO
{
	public class LocalTransformShiftSetting : MonoBehaviour 
	{
		public Transform target;
		public Slider sliderX;
		public Slider sliderY;
		public Slider sliderZ;
		public Slider sliderRot;

		/// <summary>
		/// Maximum displacement either side of centre, in local units for X/Y/Z and in degrees of
		/// yaw for rangeRot; with 0.5, a slider at 1 gives +0.5 and at 0 gives -0.5.
		/// </summary>
		public float rangeX = 0.5f;
		public float rangeY = 0.5f;
		public float rangeZ = 0.5f;
		public float rangeRot = 0.5f;

		public VRTK_ArtificialSlider vrtkSliderPrefab;

		/// <summary>
		/// Markers that only supply position, rotation and parent for the instantiated VRTK
		/// sliders; the markers themselves are never moved.
		/// </summary>
		public Transform vrtkSliderX;
		public Transform vrtkSliderY;
		public Transform vrtkSliderZ;
		public Transform vrtkSliderRot;

		/// <summary>
		/// Live VRTK slider instances, non-null only while shown; a non-null instance stops
		/// ShowSettings from creating a second one.
		/// </summary>
		public GameObject vrtkSliderXActual;
		public GameObject vrtkSliderYActual;
		public GameObject vrtkSliderZActual;
		public GameObject vrtkSliderRotActual;

		/// <summary>
		/// Reset on each show and set after the first save, so repeated hide events write
		/// PlayerPrefs only once per show.
		/// </summary>
		private bool savedSettings;

		protected void Start()
		{
			if (SettingsManager.Instance.saveToPlayerPrefs)
			{
				// A missing key falls back to 0.5, the centre, which gives zero offset.
				float offsetX = PlayerPrefs.GetFloat("offsetX", 0.5f);
				float offsetY = PlayerPrefs.GetFloat("offsetY", 0.5f);
				float offsetZ = PlayerPrefs.GetFloat("offsetZ", 0.5f);
				float offsetRot = PlayerPrefs.GetFloat("offsetRot", 0.5f);

				// The stored offset reaches the target at startup, before the panel is ever shown.
				SetValues(offsetX, offsetY, offsetZ, offsetRot);
			}

			EventManager.RegisterEvent(HelperEventTypes.OnShowSettings, ShowSettings);
			EventManager.RegisterEvent(HelperEventTypes.OnHideSettings, HideSettings);

			// Events are registered before the object is deactivated, because nothing here
			// registers them again on enable; they are removed only when it is destroyed.
			gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			EventManager.UnregisterEvent(HelperEventTypes.OnShowSettings, ShowSettings);
			EventManager.UnregisterEvent(HelperEventTypes.OnHideSettings, HideSettings);
		}

		private void ShowSettings()
		{
			gameObject.SetActive(true);

			if (sliderX)
			{
				// Listeners are added on every show and removed in HideSettings, so they do not
				// stack across show/hide cycles.
				sliderX.onValueChanged.AddListener(SliderValueChanged);
			}

			if (sliderY)
			{
				sliderY.onValueChanged.AddListener(SliderValueChanged);
			}

			if (sliderZ)
			{
				sliderZ.onValueChanged.AddListener(SliderValueChanged);
			}

			if (sliderRot)
			{
				sliderRot.onValueChanged.AddListener(SliderValueChanged);
			}
				
			if (vrtkSliderX && !vrtkSliderXActual)
			{
				vrtkSliderXActual = Instantiate(vrtkSliderPrefab.gameObject, vrtkSliderX.position, vrtkSliderX.rotation, vrtkSliderX.parent);
				vrtkSliderXActual.GetComponent<VRTK_ArtificialSlider>().ValueChanged += VRTKSliderValueChanged;
			}

			if (vrtkSliderY && !vrtkSliderYActual)
			{
				vrtkSliderYActual = Instantiate(vrtkSliderPrefab.gameObject, vrtkSliderY.position, vrtkSliderY.rotation, vrtkSliderY.parent);
				vrtkSliderYActual.GetComponent<VRTK_ArtificialSlider>().ValueChanged += VRTKSliderValueChanged;
			}

			if (vrtkSliderZ && !vrtkSliderZActual)
			{
				vrtkSliderZActual = Instantiate(vrtkSliderPrefab.gameObject, vrtkSliderZ.position, vrtkSliderZ.rotation, vrtkSliderZ.parent);
				vrtkSliderZActual.GetComponent<VRTK_ArtificialSlider>().ValueChanged += VRTKSliderValueChanged;
			}

			if (vrtkSliderRot && !vrtkSliderRotActual)
			{
				vrtkSliderRotActual = Instantiate(vrtkSliderPrefab.gameObject, vrtkSliderRot.position, vrtkSliderRot.rotation, vrtkSliderRot.parent);
				vrtkSliderRotActual.GetComponent<VRTK_ArtificialSlider>().ValueChanged += VRTKSliderValueChanged;
			}
				
			// Waiting one frame lets the VRTK sliders instantiated above run their own startup
			// before SetValue reaches them.
			StartCoroutine(SetControlValues());

			savedSettings = false;
		}

		private IEnumerator SetControlValues()
		{
			yield return null;

			if (SettingsManager.Instance.saveToPlayerPrefs)
			{
				float offsetX = PlayerPrefs.GetFloat("offsetX", 0.5f);
				float offsetY = PlayerPrefs.GetFloat("offsetY", 0.5f);
				float offsetZ = PlayerPrefs.GetFloat("offsetZ", 0.5f);
				float offsetRot = PlayerPrefs.GetFloat("offsetRot", 0.5f);

				if (sliderX)
				{
					// Setting normalizedValue raises onValueChanged when the value differs, which
					// now reaches SliderValueChanged and ShiftTransform.
					sliderX.normalizedValue = offsetX;
				}
				if (sliderY)
				{
					sliderY.normalizedValue = offsetY;
				}
				if (sliderZ)
				{
					sliderZ.normalizedValue = offsetZ;
				}
				if (sliderRot)
				{
					sliderRot.normalizedValue = offsetRot;
				}

				if (vrtkSliderXActual)
				{
					// VRTK slider values are lengths, so the normalized offset is scaled; for
					// example, 0.25 with maximumLength 0.2 sets 0.05.
					vrtkSliderXActual.GetComponent<VRTK_ArtificialSlider>().SetValue(offsetX * vrtkSliderXActual.GetComponent<VRTK_ArtificialSlider>().maximumLength);
				}

				if (vrtkSliderYActual)
				{
					vrtkSliderYActual.GetComponent<VRTK_ArtificialSlider>().SetValue(offsetY * vrtkSliderYActual.GetComponent<VRTK_ArtificialSlider>().maximumLength);
				}

				if (vrtkSliderZActual)
				{
					vrtkSliderZActual.GetComponent<VRTK_ArtificialSlider>().SetValue(offsetZ * vrtkSliderZActual.GetComponent<VRTK_ArtificialSlider>().maximumLength);
				}

				if (vrtkSliderRotActual)
				{
					vrtkSliderRotActual.GetComponent<VRTK_ArtificialSlider>().SetValue(offsetRot * vrtkSliderRotActual.GetComponent<VRTK_ArtificialSlider>().maximumLength);
				}

				// Applies the offsets directly, because no callback fires when a control already
				// held the stored value.
				SetValues(offsetX, offsetY, offsetZ, offsetRot);
			}
		}

		private void HideSettings()
		{
			if (!savedSettings && SettingsManager.Instance.saveToPlayerPrefs)
			{
				float offsetX = 0.5f;
				float offsetY = 0.5f;
				float offsetZ = 0.5f;
				float offsetRot = 0.5f;

				if (sliderX)
				{
					offsetX = sliderX.normalizedValue;
				}
				if (sliderY)
				{
					offsetY = sliderY.normalizedValue;
				}
				if (sliderZ)
				{
					offsetZ = sliderZ.normalizedValue;
				}
				if (sliderRot)
				{
					offsetRot = sliderRot.normalizedValue;
				}

				if (vrtkSliderXActual)
				{
					// Read after the UI sliders, so a VRTK slider's value replaces the UI value
					// for the same axis.
					offsetX = vrtkSliderXActual.GetComponent<VRTK_ArtificialSlider>().GetNormalizedValue();
				}

				if (vrtkSliderYActual)
				{
					offsetY = vrtkSliderYActual.GetComponent<VRTK_ArtificialSlider>().GetNormalizedValue();
				}

				if (vrtkSliderZActual)
				{
					offsetZ = vrtkSliderZActual.GetComponent<VRTK_ArtificialSlider>().GetNormalizedValue();
				}

				if (vrtkSliderRotActual)
				{
					offsetRot = vrtkSliderRotActual.GetComponent<VRTK_ArtificialSlider>().GetNormalizedValue();
				}

				// These are the same keys that Start and SetControlValues read back.
				PlayerPrefs.SetFloat("offsetX", offsetX);
				PlayerPrefs.SetFloat("offsetY", offsetY);
				PlayerPrefs.SetFloat("offsetZ", offsetZ);
				PlayerPrefs.SetFloat("offsetRot", offsetRot);

				PlayerPrefs.Save();

				savedSettings = true;
			}

			// Unhooking runs whether or not a save happened.
			if (sliderX)
			{
				sliderX.onValueChanged.RemoveListener(SliderValueChanged);
			}

			if (sliderY)
			{
				sliderY.onValueChanged.RemoveListener(SliderValueChanged);
			}

			if (sliderZ)
			{
				sliderZ.onValueChanged.RemoveListener(SliderValueChanged);
			}

			if (sliderRot)
			{
				sliderRot.onValueChanged.RemoveListener(SliderValueChanged);
			}

			if (vrtkSliderXActual)
			{
				// Destroy completes at the end of the frame; after that, the field compares as
				// null through Unity's object equality, which lets the next ShowSettings
				// instantiate a fresh slider.
				vrtkSliderXActual.GetComponent<VRTK_ArtificialSlider>().ValueChanged -= VRTKSliderValueChanged;
				Destroy(vrtkSliderXActual);
			}

			if (vrtkSliderYActual)
			{
				vrtkSliderYActual.GetComponent<VRTK_ArtificialSlider>().ValueChanged -= VRTKSliderValueChanged;
				Destroy(vrtkSliderYActual);
			}

			if (vrtkSliderZActual)
			{
				vrtkSliderZActual.GetComponent<VRTK_ArtificialSlider>().ValueChanged -= VRTKSliderValueChanged;
				Destroy(vrtkSliderZActual);
			}

			if (vrtkSliderRotActual)
			{
				vrtkSliderRotActual.GetComponent<VRTK_ArtificialSlider>().ValueChanged -= VRTKSliderValueChanged;
				Destroy(vrtkSliderRotActual);
			}

			// Deactivation keeps the show/hide event registrations, so the next show event still
			// reaches this object.
			gameObject.SetActive(false);
		}

		private void SliderValueChanged(float val)
		{
			ShiftTransform();
		}

		private void VRTKSliderValueChanged(object sender, VRTK.Controllables.ControllableEventArgs e)
		{
			ShiftTransform();
		}

		private void ShiftTransform()
		{
			// An axis with neither slider stays at the centre, 0.5, which GetRealValue maps to zero.
			float x = 0.5f;
			float y = 0.5f;
			float z = 0.5f;
			float rot = 0.5f;

			if (sliderX)
			{
				x = sliderX.normalizedValue;
			}
			if (sliderY)
			{
				y = sliderY.normalizedValue;
			}
			if (sliderZ)
			{
				z = sliderZ.normalizedValue;
			}
			if (sliderRot)
			{
				rot = sliderRot.normalizedValue;
			}

			// As in HideSettings, a VRTK slider overrides the UI slider on its axis.
			if (vrtkSliderXActual)
			{
				x = vrtkSliderXActual.GetComponent<VRTK_ArtificialSlider>().GetNormalizedValue();
			}

			if (vrtkSliderYActual)
			{
				y = vrtkSliderYActual.GetComponent<VRTK_ArtificialSlider>().GetNormalizedValue();
			}

			if (vrtkSliderZActual)
			{
				z = vrtkSliderZActual.GetComponent<VRTK_ArtificialSlider>().GetNormalizedValue();
			}

			if (vrtkSliderRotActual)
			{
				rot = vrtkSliderRotActual.GetComponent<VRTK_ArtificialSlider>().GetNormalizedValue();
			}

			SetValues(x, y, z, rot);
		}

		private void SetValues(float x, float y, float z, float rot)
		{
			target.localPosition = new Vector3(GetRealValue(x, rangeX), GetRealValue(y, rangeY), GetRealValue(z, rangeZ));
			// Position is replaced outright, and X and Z Euler angles are forced to 0, so only yaw
			// comes from the slider.
			target.localEulerAngles = new Vector3(0, GetRealValue(rot, rangeRot), 0);
		}

		private float GetRealValue(float sliderValue, float range)
		{
			// Trace: a slider value of 0.75 with range 0.5 gives |0.5-0.75|/0.5*0.5 = 0.25, which
			// stays positive; 0.5 gives 0; 0 gives -range. This equals (value-0.5)*2*range.
			float abs = Mathf.Abs(0.5f - sliderValue) / 0.5f * range;

			return sliderValue < 0.5f ? -abs : abs; 
		}
	}
}
