/*
 * Lets a left mouse click harvest whatever it hits. Each click casts a ray from the child camera,
 * from the viewport centre or from the cursor, up to 1000 units against the chosen layers, and
 * calls Harvest on the first Harvestable found on the hit collider or its parents, passing dmg,
 * type and the hit point.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
	public class HarvestabeTester:MonoBehaviour {
		
		public enum RayOrigin {
			MidScreen,
			MousePosition
		}

		public RayOrigin rayOrigin = RayOrigin.MidScreen;
		public LayerMask layers;
		/// <summary>
		/// Passed to Harvest, which checks it against the target's resource type with
		/// EnumFlagHelper; GENERAL also halves dmg there.
		/// </summary>
		public ResourceType type = ResourceType.GENERAL;
		public float dmg = 5;

		private Camera cam;
		private Ray ray;
		private RaycastHit hit;

		private void Awake() {
			cam = GetComponentInChildren<Camera>();
		}

		private void Update() {
			if (Input.GetMouseButtonDown(0)) {
				ray = rayOrigin == RayOrigin.MidScreen ? cam.ViewportPointToRay(new Vector2(0.5f, 0.5f)) : cam.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out hit, 1000, layers)) {
					if (hit.collider.GetComponentInParent<Harvestable>()) {
						hit.collider.GetComponentInParent<Harvestable>().Harvest(dmg, type, hit.point);
					}
				}
			}
		}
	}
}
