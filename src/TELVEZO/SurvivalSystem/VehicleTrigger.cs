/*
 * A holdable handle that puts the current avatar into its vehicle when used and takes it out when
 * unused, swapping which of the enter and exit prefabs is visible. If no vehicle is assigned,
 * Awake uses a Vehicle on a parent, and it shows the enter prefab first.
 */
using TELVEZO.SurvivalSystem;
using UnityEngine;
namespace TELVEZO.SurvivalSystem
{
	public class VehicleTrigger : HoldableObject
	{
		public Vehicle vehicle;
		public GameObject enterPrefab;
		public GameObject exitPrefab;

		private GameObject player;

		protected override void Awake()
		{
			base.Awake();

			if (!vehicle) {
				vehicle = GetComponentInParent<Vehicle>();
			}

			if (enterPrefab) {
				enterPrefab.SetActive(true);
			}

			if (exitPrefab) {
				exitPrefab.SetActive(false);
			}

		}

		protected override void OnUsed()
		{
			base.OnUsed();
			vehicle.EnterVehicle(SingletonInstance<AvatarManager>.Instance.currentAvatar);
			if (enterPrefab) {
				enterPrefab.SetActive(false);
			}

			if (exitPrefab) {
				exitPrefab.SetActive(true);
			}
		}

		protected override void OnUnused()
		{
			base.OnUnused();
			vehicle.ExitVehicle(SingletonInstance<AvatarManager>.Instance.currentAvatar);
			if (enterPrefab) {
				enterPrefab.SetActive(true);
			}

			if (exitPrefab) {
				exitPrefab.SetActive(false);
			}
		}
	}
}
