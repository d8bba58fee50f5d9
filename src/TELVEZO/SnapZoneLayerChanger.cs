/*
 * While an object is snapped into the drop zone on this GameObject, moves its root and same-layer
 * child colliders to the IgnorePointer layer and turns every collider into a trigger; on unsnap,
 * these changes are undone. originalLayer and the trigger list record a single snapped object, so
 * a second snap before an unsnap overwrites them.
 */
using System.Collections.Generic;
using UnityEngine;
using VRTK;

namespace TELVEZO {
	public class SnapZoneLayerChanger : MonoBehaviour {

		private VRTK_SnapDropZone snapZone;

		/// <summary>
		/// Layer of the snapped root at snap time, also used to decide which children move and to
		/// restore them.
		/// </summary>
		int originalLayer;
		int ignoreLayer;

		Collider[] colliders = new Collider[0];
		List<Collider> originalTriggerColliders = new List<Collider>();

		private void Awake()
		{
			ignoreLayer = LayerMask.NameToLayer("IgnorePointer");

			snapZone = GetComponent<VRTK_SnapDropZone>();
			snapZone.ObjectSnappedToDropZone += OnObjectSnapped;
			snapZone.ObjectUnsnappedFromDropZone += OnObjectUnsnapped;
		}

		private void OnObjectSnapped(object sender, SnapDropZoneEventArgs e)
		{
			if (e.snappedObject)
			{
				originalLayer = e.snappedObject.layer;
				e.snappedObject.layer = ignoreLayer;

				// The list is cleared so it records only the current object's colliders that were
				// already triggers.
				originalTriggerColliders.Clear();

				colliders = e.snappedObject.GetComponentsInChildren<Collider>();
				for (int i = 0; i < colliders.Length; i++)
				{
					if (colliders[i].isTrigger)
					{
						originalTriggerColliders.Add(colliders[i]);
					}
					else
					{
						colliders[i].isTrigger = true;
					}

					// Only colliders sharing the root's original layer are moved; children on
					// other layers keep theirs.
					if (colliders[i].gameObject.layer == originalLayer)
					{
						colliders[i].gameObject.layer = ignoreLayer;
					}
				}
			}
		}

		private void OnObjectUnsnapped(object sender, SnapDropZoneEventArgs e)
		{
			if (e.snappedObject)
			{
				e.snappedObject.layer = originalLayer;

				colliders = e.snappedObject.GetComponentsInChildren<Collider>();
				for (int i = 0; i < colliders.Length; i++)
				{
					// Only colliders found on IgnorePointer return to originalLayer.
					if (colliders[i] && colliders[i].gameObject.layer == ignoreLayer)
					{
						colliders[i].gameObject.layer = originalLayer;
					}
					// Every collider becomes solid here, whatever its layer (the root's was restored
					// above). The loop below turns the originally-trigger colliders back into triggers.
					if (colliders[i]) colliders[i].isTrigger = false;
				}

				for (int i = 0; i < originalTriggerColliders.Count; i++)
				{
					if (originalTriggerColliders[i])
					{
						originalTriggerColliders[i].isTrigger = true;
					}
				}
				// Cleared so a later unsnap cannot re-trigger colliders from this object.
				originalTriggerColliders.Clear();
			}
		}
	}
}
