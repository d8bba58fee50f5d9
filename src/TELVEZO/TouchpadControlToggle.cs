/*
 * Hides this object when building placement is enabled while the controller holds an object that
 * has VRTK_UI_ItemSelection, and shows it on any other toggle. The grab component is looked up
 * through the VRTK_TouchpadControl's controller in Awake. The handler stays registered from Awake
 * to OnDestroy, so it still receives the event while inactive and can reactivate itself.
 */
using UnityEngine;
using VRTK;

namespace TELVEZO {
	public class TouchpadControlToggle : MonoBehaviour {

		VRTK_InteractGrab interactGrab;

		private bool isQuitting;

		private void Awake()
		{
			interactGrab = GetComponent<VRTK_TouchpadControl>().controller.GetComponent<VRTK_InteractGrab>();

			EventManager.RegisterEvent<bool>(HelperEventTypes.OnToggleBuildingPlacement, ToggleBuildingPlacement);
		}

		private void OnEnable()
		{
		
		}

		private void OnDestroy()
		{
			EventManager.UnregisterEvent<bool>(HelperEventTypes.OnToggleBuildingPlacement, ToggleBuildingPlacement);
		}

		private void OnApplicationQuit()
		{
			isQuitting = true;
		}

		private void ToggleBuildingPlacement(bool enable)
		{
			if (isQuitting)
			{
				return;
			}

			// The grabbed object is null-checked before GetComponent is called on it.
			if (enable && interactGrab.GetGrabbedObject() && interactGrab.GetGrabbedObject().GetComponent<VRTK_UI_ItemSelection>() != null)
			{
				this.gameObject.SetActive(false);
			}
			else
			{
				this.gameObject.SetActive(true);
			}
		}
	}
}
