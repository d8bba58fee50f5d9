/*
 * Marks a hidden spawn point: its renderers are turned off in Awake, and Drop instantiates prefab
 * at its position and rotation.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
	public class HarvestableDropResource:MonoBehaviour {
		public GameObject prefab;

		private void Awake() {
			Renderer[] rends = GetComponentsInChildren<Renderer>();
			for (int i = 0; i < rends.Length; i++) {
				rends[i].enabled = false;
			}
		}
		public void Drop() {
			Instantiate(prefab, transform.position, transform.rotation);
		}
	}
}
