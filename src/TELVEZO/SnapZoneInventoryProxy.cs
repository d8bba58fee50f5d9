/*
 * Holds only inspector fields, a default object, a destroy-on-disable flag and a TMP count label,
 * with no behaviour of its own.
 */
using UnityEngine;

using TMPro;

namespace TELVEZO {
	public class SnapZoneInventoryProxy : MonoBehaviour {

		public GameObject defaultSnappedObject; 
		public bool destroyOnDisable = false;
		public TMP_Text itemCountText;
	}
}
