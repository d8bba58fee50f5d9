/*
 * Spawns a copy of prefab at this object's position and rotation each time Drop is called.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
	public class HarvestablePickableResource:MonoBehaviour {
		public GameObject prefab;

		public void Drop() {
			Instantiate(prefab, transform.position, transform.rotation);
		}
	}
}
