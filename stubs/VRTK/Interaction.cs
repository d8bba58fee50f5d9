// Stand-in for VRTK's interactable objects, the controller's touch and grab scripts and snap drop zones.
using System.Collections.Generic;
using UnityEngine;

namespace VRTK
{
    /// <summary>
    /// Tracks which controllers near-touch, touch, grab and use an interactable object, raising
    /// each event only when that state changes, and keeps the object, the controller's grab script
    /// and a snap drop zone pointing at each other. Grab first releases the current holder, any
    /// zone storing the object and whatever the new controller already held. Ungrab clears the grab
    /// script's link and, if the object hovers over an empty zone while stored nowhere, hands it to
    /// ForceSnap. Zones learn of hovering from trigger enter and exit, pin a snapped object at
    /// their own pose with a kinematic rigidbody, and restore its earlier kinematic flag on unsnap.
    /// </summary>
    public struct InteractableObjectEventArgs { public GameObject interactingObject; }
    public delegate void InteractableObjectEventHandler(object sender, InteractableObjectEventArgs e);

    /// An object a controller touches, grabs and uses (a host or test calls these with the controller object), and that snaps into drop zones.
    public class VRTK_InteractableObject : MonoBehaviour
    {
        public bool isGrabbable;
        public event InteractableObjectEventHandler InteractableObjectNearTouched, InteractableObjectNearUntouched, InteractableObjectTouched, InteractableObjectUntouched,
            InteractableObjectGrabbed, InteractableObjectUngrabbed, InteractableObjectUsed, InteractableObjectUnused,
            InteractableObjectEnteredSnapDropZone, InteractableObjectExitedSnapDropZone, InteractableObjectSnappedToDropZone, InteractableObjectUnsnappedFromDropZone;

        readonly List<GameObject> nearTouching = new List<GameObject>(), touching = new List<GameObject>();
        GameObject grabbing, usingObject;
        VRTK_SnapDropZone storedZone, hoveredZone;

        public bool IsGrabbed() => grabbing;
        public GameObject GetGrabbingObject() => grabbing;
        public bool IsUsing() => usingObject;
        public VRTK_SnapDropZone GetStoredSnapDropZone() => storedZone;

        public void NearTouch(GameObject controller) { if (!nearTouching.Contains(controller)) { nearTouching.Add(controller); Raise(InteractableObjectNearTouched, controller); } }
        public void NearUntouch(GameObject controller) { if (nearTouching.Remove(controller)) Raise(InteractableObjectNearUntouched, controller); }
        public void Touch(GameObject controller) { if (!touching.Contains(controller)) { touching.Add(controller); Raise(InteractableObjectTouched, controller); } }
        public void Untouch(GameObject controller) { if (touching.Remove(controller)) Raise(InteractableObjectUntouched, controller); }

        /// The controller takes this object, from another hand or a drop zone; refused unless isGrabbable.
        public void Grab(GameObject controller)
        {
            if (!isGrabbable || grabbing == controller) return;
            Ungrab();
            if (storedZone) storedZone.ForceUnsnap();
            var grab = controller.GetComponent<VRTK_InteractGrab>();
            if (grab && grab.grabbedObject) grab.grabbedObject.GetComponent<VRTK_InteractableObject>().Ungrab();
            grabbing = controller;
            if (grab) grab.grabbedObject = gameObject;
            Raise(InteractableObjectGrabbed, controller);
        }

        /// Releases the object; released while hovering over an empty drop zone, it snaps there.
        public void Ungrab()
        {
            var controller = grabbing;
            if ((object)controller == null) return;
            grabbing = null;
            var grab = controller ? controller.GetComponent<VRTK_InteractGrab>() : null;
            if (grab && grab.grabbedObject == gameObject) grab.grabbedObject = null;
            Raise(InteractableObjectUngrabbed, controller);
            if (hoveredZone && !storedZone && !hoveredZone.GetCurrentSnappedObject()) hoveredZone.ForceSnap(gameObject);
        }

        public void Use(GameObject controller) { if (usingObject != controller) { usingObject = controller; Raise(InteractableObjectUsed, controller); } }
        public void Unuse() { var c = usingObject; usingObject = null; if ((object)c != null) Raise(InteractableObjectUnused, c); }

        internal void Hover(VRTK_SnapDropZone zone, bool enter)
        {
            if (enter == (hoveredZone == zone)) return;
            hoveredZone = enter ? zone : null;
            Raise(enter ? InteractableObjectEnteredSnapDropZone : InteractableObjectExitedSnapDropZone, zone.gameObject);
        }

        internal void Store(VRTK_SnapDropZone zone, bool snap)
        {
            storedZone = snap ? zone : null;
            Raise(snap ? InteractableObjectSnappedToDropZone : InteractableObjectUnsnappedFromDropZone, zone.gameObject);
        }

        void Raise(InteractableObjectEventHandler handler, GameObject by) => handler?.Invoke(this, new InteractableObjectEventArgs { interactingObject = by });
    }

    /// The controller's touch script.
    public class VRTK_InteractTouch : MonoBehaviour
    {
        public GameObject customColliderContainer;
    }

    /// The controller's grab script: what it holds and the rigidbody held objects attach to (its own, unless one is forced).
    public class VRTK_InteractGrab : MonoBehaviour
    {
        public Rigidbody controllerAttachPoint;
        internal GameObject grabbedObject;

        public GameObject GetGrabbedObject() => grabbedObject;

        protected virtual void Awake() { if (!controllerAttachPoint) ForceControllerAttachPoint(null); }

        public virtual void ForceControllerAttachPoint(Rigidbody forcedAttachPoint)
        {
            if (!forcedAttachPoint && !(forcedAttachPoint = GetComponent<Rigidbody>()))
            {
                forcedAttachPoint = gameObject.AddComponent<Rigidbody>();
                forcedAttachPoint.isKinematic = true;
            }
            controllerAttachPoint = forcedAttachPoint;
        }
    }

    public struct SnapDropZoneEventArgs { public GameObject snappedObject; }
    public delegate void SnapDropZoneEventHandler(object sender, SnapDropZoneEventArgs e);

    /// Holds one object at its own pose (kinematic while held). An interactable released while in its trigger snaps; grabbing it out unsnaps it.
    public class VRTK_SnapDropZone : MonoBehaviour
    {
        public bool cloneNewOnUnsnap;
        public event SnapDropZoneEventHandler ObjectSnappedToDropZone, ObjectUnsnappedFromDropZone;
        GameObject snapped;
        bool wasKinematic;

        public GameObject GetCurrentSnappedObject() => snapped;

        public virtual void ForceSnap(GameObject obj)
        {
            var io = obj.GetComponent<VRTK_InteractableObject>();
            if (io) io.Ungrab();
            if (snapped == obj) return;
            if (io && io.GetStoredSnapDropZone()) io.GetStoredSnapDropZone().ForceUnsnap();
            if (snapped) ForceUnsnap();
            snapped = obj;
            obj.transform.position = transform.position;
            obj.transform.rotation = transform.rotation;
            var rb = obj.GetComponent<Rigidbody>();
            if (rb) { wasKinematic = rb.isKinematic; rb.isKinematic = true; }
            if (io) io.Store(this, true);
            ObjectSnappedToDropZone?.Invoke(this, new SnapDropZoneEventArgs { snappedObject = obj });
        }

        public virtual void ForceUnsnap()
        {
            var obj = snapped;
            snapped = null;
            if (!obj) return;
            var rb = obj.GetComponent<Rigidbody>();
            if (rb) rb.isKinematic = wasKinematic;
            var io = obj.GetComponent<VRTK_InteractableObject>();
            if (io) io.Store(this, false);
            ObjectUnsnappedFromDropZone?.Invoke(this, new SnapDropZoneEventArgs { snappedObject = obj });
        }

        void OnTriggerEnter(Collider other)
        {
            var io = other.GetComponentInParent<VRTK_InteractableObject>();
            if (io && io.gameObject != snapped) io.Hover(this, true);
        }

        void OnTriggerExit(Collider other)
        {
            var io = other.GetComponentInParent<VRTK_InteractableObject>();
            if (io && io.gameObject != snapped) io.Hover(this, false);
        }
    }
}
