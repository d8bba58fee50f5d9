/*
 * Reparents this object under the anchor listed for the current VR setup and resets its local
 * position, rotation and scale. This happens on enable and on each setup-change event.
 */
using System.Collections.Generic;
using UnityEngine;


namespace TELVEZO
{
	public class VRSetupTransformSync : MonoBehaviour
	{
		public List<SDKTransform> locations;

		protected void Awake()
		{
			EventManager.RegisterEvent(GameEventType.OnVRSetupChanged.ToString(), CheckState);
		}

		void OnEnable()
		{
			CheckState();
		}

		void OnDestroy()
		{
			EventManager.UnregisterEvent(GameEventType.OnVRSetupChanged.ToString(), CheckState);
		}

		public void CheckState()
		{
			// If nothing matches, the transform stays where it is; if two entries share a type,
			// the last one wins.
			for(int i =0; i <locations.Count; i++)
			{
				if(locations[i].type == SingletonInstance<VRManager>.Instance.currentSetupType)
				{
					transform.parent = locations[i].location;
					transform.localPosition = Vector3.zero;
					transform.localEulerAngles = Vector3.zero;
					transform.localScale = Vector3.one; 
				}
			}
		}
		
	}

	/// <summary>
	/// Pairs a VR setup type with the anchor transform used for it, serializable so the list can be
	/// edited in the inspector.
	/// </summary>
	[System.Serializable]
	public class SDKTransform
	{
		public VRSetupType type;
		public Transform location;
	}

}
