/*
 * Overrides slot display so it only clears the button list.
 */
using UnityEngine;
using UnityEngine.UI;


using LitJson;

namespace TELVEZO.SurvivalSystem
{
	public class BuildingPartSlotSelectScreenWithCurrency : BuildingPartSlotSelectScreen
	{
		#region CUSTOM_METHODS
		protected override void DisplaySlots()
		{
			buttons.Clear();
		}
		#endregion
	}
}
