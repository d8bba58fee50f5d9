/*
 * Keeps an instance of defaultSnappedObject in the child snap drop zone. By default, a new
 * instance is spawned and snapped on enable and after each unsnap, so removing one leaves a
 * replacement. With keepSingleObject, one instance is reused and snapped back on enable and when
 * it is released from a grab. isQuitting blocks any spawning once the application starts quitting.
 */
using UnityEngine;
using VRTK;

namespace TELVEZO {
	public class SnapZonePermanentObject : MonoBehaviour {

		public GameObject defaultSnappedObject; 
		public bool keepSingleObject = false;
		public bool destroyOnDisable = false;

		private VRTK_SnapDropZone snapZone;
		private GameObject currentSnappedObject;
		private bool isQuitting;

		private void Awake()
		{
			snapZone = GetComponentInChildren<VRTK_SnapDropZone>();
			snapZone.ObjectUnsnappedFromDropZone += OnObjectUnsnapped;
			// The zone is stopped from cloning on unsnap, because replacements come from
			// SnapNewObject here.
			snapZone.cloneNewOnUnsnap = false;

			if (keepSingleObject)
			{
				// In single-object mode, the reused instance must survive a disable, so
				// destroyOnDisable is forced off.
				destroyOnDisable = false;
			}
		}

		private void OnEnable()
		{
			SnapNewObject();
		}

		private void OnDisable()
		{
			if (destroyOnDisable)
			{
				DestroyCurrentObject();
			}
		}

		private void OnApplicationQuit()
		{
			isQuitting = true;
		}

		
		private void OnObjectUnsnapped(object sender, SnapDropZoneEventArgs e)
		{
			if (!keepSingleObject)
			{
				SnapNewObject();
			}
		}

		void SnapNewObject()
		{
			// Unsnap and ungrab events raised while the scene tears down would otherwise
			// instantiate new objects.
			if (isQuitting)
			{
				return;
			}

			if (keepSingleObject)
			{
				if (!currentSnappedObject)
				{
					currentSnappedObject = Instantiate(defaultSnappedObject);
					// The ungrab handler is subscribed once, at creation, so a released object
					// snaps back.
					currentSnappedObject.GetComponent<VRTK_InteractableObject>().InteractableObjectUngrabbed += OnObjectUngrabbed;
				}

				currentSnappedObject.SetActive(true); //Temp fix, because this object may have a tooltip attached to child object. The tooltip would pop up on first snap if the object was deactivated
				snapZone.ForceSnap(currentSnappedObject);
			}
			else if (!snapZone.GetCurrentSnappedObject())
			{
				// This runs only when the zone is empty, so re-enabling does not stack instances;
				// each new instance replaces the reference that DestroyCurrentObject later uses.
				currentSnappedObject = Instantiate(defaultSnappedObject);
				snapZone.ForceSnap(currentSnappedObject);
			}
		}

		void DestroyCurrentObject()
		{
			if (currentSnappedObject)
			{
				Destroy(currentSnappedObject);
			}
		}

		void OnObjectUngrabbed(object sender, InteractableObjectEventArgs e)
		{
			SnapNewObject();
		}
	}
}
