/*
 * Each frame, mirrors the public go field into the snap drop zone on the same object: assigning go
 * force-snaps it once, and clearing it force-unsnaps the last object if that object is still
 * snapped. lastGo stops the snap from repeating, so go must be cleared before another object can
 * be snapped.
 */
using UnityEngine;
using VRTK;

namespace TELVEZO
{
	public class SnapTest : MonoBehaviour 
	{
		public GameObject go;

		private VRTK_SnapDropZone snapZone;
		private GameObject lastGo;

		private void Awake()
		{
			snapZone = GetComponent<VRTK_SnapDropZone>();
		}

		private void Update()
		{
			if (snapZone && go && !lastGo)
			{
				snapZone.ForceSnap(go);

				lastGo = go;
			}
			else if (snapZone && !go && lastGo)
			{
				if (snapZone.GetCurrentSnappedObject() == lastGo)
				{
					snapZone.ForceUnsnap();
				}

				lastGo = null;
			}
		}
	}
}
