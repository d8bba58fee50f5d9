/*
 * Base for screens that let the player pick a building part for a building plan tool. While
 * enabled, the screen listens for the selection-toggle event. A show request for the plan tool
 * above it shows the view object and runs the base show, and any hide request hides the view.
 * IsAllowedVRMode gates showing by comparing vrType with the current VR setup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
namespace TELVEZO.SurvivalSystem
{
	public abstract class BuildingPartSlotSelectScreen : SlotSelectScreen
	{
		public VRSetupType vrType;
		public GameObject viewGameobject;

		#region PRIVATE_VARIABLES
		protected List<Button> buttons = new List<Button>();
		#endregion

		#region STANDARD_METHODS
		protected List<InventoryItemView> resourceAmountView = new List<InventoryItemView>();

		protected override void Awake()
		{
			base.Awake();

			// The view starts hidden until a show event arrives.
			viewGameobject.SetActive(false);

			resourceAmountView = GetComponentsInChildren<InventoryItemView>(true).ToList();
		}


		void OnEnable()
		{
			RegisterEvents();
		}

		void OnDisable()
		{
			UnregisterEvents();
		}
		#endregion

		#region CUSTOM_METHODS
		void RegisterEvents()
		{
			EventManager.RegisterEvent<ToolBuildingPlan, bool>(HelperEventTypes.OnToggleBuildingPartSelection, ToggleBuildingPartSelection);
		}

		void UnregisterEvents()
		{
			EventManager.UnregisterEvent<ToolBuildingPlan, bool>(HelperEventTypes.OnToggleBuildingPartSelection, ToggleBuildingPartSelection);
		}

		void ToggleBuildingPartSelection(ToolBuildingPlan bp, bool show)
		{
			if (show)
			{
				// Show events for other plan tools are ignored, but hide events are not filtered
				// by tool.
				if (bp == GetComponentInParent<ToolBuildingPlan>())
				{
					OnShow();
				}
			}
			else
			{
				OnHide();
			}
		}

		

		protected override void OnShow()
		{
			if (IsAllowedVRMode())
			{
				if (viewGameobject)
				{
					viewGameobject.SetActive(true);
				}
				base.OnShow();
			}

		}

		protected override void OnHide()
		{
			if (viewGameobject)
			{
				viewGameobject.SetActive(false);
			}
		}

		void BuildingPlaced()
		{
			if (IsAllowedVRMode())
			{
				base.OnShow();

				for (int i = 0; i < resourceAmountView.Count; i++)
				{
					resourceAmountView[i].UpdateCount();
				}
			}
		}

		/// <summary>
		/// ALL matches any setup, and NONE matches only the no-VR setup; any other type matches any
		/// active VR setup. For example, vrType STEAM with OCULUS current returns true, and a
		/// missing VRManager also returns true.
		/// </summary>
		protected bool IsAllowedVRMode()
		{
			if (vrType == VRSetupType.ALL)
			{
				return true;
			}

			if (SingletonInstance<VRManager>.Instance)
			{
				if ((SingletonInstance<VRManager>.Instance.currentSetupType == VRSetupType.NONE && vrType != VRSetupType.NONE) || (SingletonInstance<VRManager>.Instance.currentSetupType != VRSetupType.NONE && vrType == VRSetupType.NONE))
				{
					return false;
				}
			}
			return true;
		}

		#endregion
	}
}
