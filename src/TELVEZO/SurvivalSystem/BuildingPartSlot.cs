/*
 * Shows one building part in a selection list: an icon, an available count, and a button that
 * reports the slot's position to its screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using VRTK;
namespace TELVEZO.SurvivalSystem
{
	public class BuildingPartSlot : Slot
	{
		public Image iconImage;
		public Text availableAmountText;

		protected override void Awake()
		{
			base.Awake();

			// Unassigned references are found by child name, ignoring case. For example, a child
			// named "PartIcon" fills iconImage. The search also includes this object.
			List<Transform> childTransforms = GetComponentsInChildren<Transform>().ToList();
			if (!iconImage) {
				iconImage = childTransforms.FirstOrDefault(c => c.name.ToLower().Contains("icon")).GetComponent<Image>();
			}

			if (!availableAmountText) {
				availableAmountText = childTransforms.FirstOrDefault(c => c.name.ToLower().Contains("amount")).GetComponent<Text>();
			}
		}

		public void SetData(int pos, SlotSelectScreen screen, Sprite ico, int amt)
		{
			iconImage.sprite = ico;
			availableAmountText.text = string.Format("{0}", amt);
			button.onClick.RemoveAllListeners();

			// Old listeners are removed first so a reused slot doesn't report a stale position. A
			// count of zero disables the button so the part can't be chosen.
			if (amt == 0) {
				button.interactable = false;
			} else {
				button.interactable = true;
				button.onClick.AddListener(() =>
				{
					screen.SelectSlot(pos);
				});
			}
			gameObject.SetActive(true);
		}
	}
}
