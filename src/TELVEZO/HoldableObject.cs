/*
 * Wraps a VRTK interactable so other components can drive pick-up, grab, ungrab, use and unuse
 * through one object, which raises a C# event and then calls a protected virtual hook for each.
 * Grab state lives in _isHeld, set only by GrabObject and UngrabObject; UseObject and UnuseObject
 * do nothing while the object is not held unless useWhenNotHeld is set. Collisions pass through
 * CanCollide and the collidingObjects list, then play rate-limited hit sound and effect, call
 * OnCollided and vibrate the holding hand. While held, LateUpdate pulls the body back to the hand
 * when the snap handle drifts more than 0.3 units away.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VRTK;
using VRTK.GrabAttachMechanics;

namespace TELVEZO
{
    public class HoldableObject:MonoBehaviour {
        public AudioClip hitSFX;
        public GameObject hitVFX;
        public AudioClip useSFX;



        private bool _isGrabbable = false;
        public bool autoEquip;
        public bool useWhenNotHeld;
        public bool destroyWhenUsed;
        

        
        protected Rigidbody rigidBody;
        protected AudioSource audioSrc;

        private int layerIgnoreRaycast;
        /// <summary>
        /// Starts false and is first opened by the callback scheduled in Awake; after that
        /// PlayHitFX closes it and reopens it per clip.
        /// </summary>
        private bool canPlayHitSFX;
        private bool canPlayHitVFX = true;
        private bool _isHeld = false;
        private VRTK_InteractableObject interactableObject;
        private Transform snapHandle;
        private Transform grabbingHand;
        /// <summary>
        /// Objects touching this one right now: an entry is added when OnCollisionEnter passes
        /// CanCollide and removed in OnCollisionExit, so a second enter from the same object before
        /// it leaves is ignored.
        /// </summary>
        protected List<GameObject> collidingObjects = new List<GameObject>();
        private float maxVelocity = 0.001f;
        private float maxAngularVelocity = 0.001f;
        
        /// <summary>
        /// Reads through to the VRTK component when one exists, so a change made directly on that
        /// component shows up here; without it the local field is used.
        /// </summary>
        public bool isGrabbable {
            get {
                if (interactableObject)
                    _isGrabbable = interactableObject.isGrabbable;
                return _isGrabbable;
            }
            set {
                _isGrabbable = value;
                if (interactableObject)
                    interactableObject.isGrabbable = _isGrabbable;
            }
        }
        
        public event Action OnObjectPickedUp;
        public event Action OnObjectGrabbed;
        public event Action OnObjectUngrabbed;
        public event Action OnObjectUsed;
        public event Action OnObjectUnused;
        
        public bool isHeld {
            get {
                return _isHeld;
            }
        }


        /// <summary>
        /// Caches components and, when a VRManager singleton exists, takes its velocity limits and
        /// switches the rigidbody to ContinuousDynamic collision detection, which assumes a
        /// Rigidbody on this object.
        /// </summary>
        protected virtual void Awake() {
            layerIgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
            rigidBody = GetComponent<Rigidbody>();
            audioSrc = GetComponent<AudioSource>();
            
            if (SingletonInstance<VRManager>.Instance) {
                maxVelocity = SingletonInstance<VRManager>.Instance.maxRigidbodyVelocity;
                maxAngularVelocity = SingletonInstance<VRManager>.Instance.maxRigidbodAngularVelocity;
                rigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            }

            interactableObject = GetComponent<VRTK_InteractableObject>();

            // Because canPlayHitSFX starts false, collisions in the first 3 seconds after Awake
            // play no hit sound.
            ScheduleManager.Schedule(3f, () => { canPlayHitSFX = true; });      // set canPlayHitSFX = true after 3 seconds by scheduler
        }

        public void PickupObject() {
            if (OnObjectPickedUp != null)
                OnObjectPickedUp();
        }

        /// <summary>
        /// Raises the grab event first. Then, if VRTK reports the object grabbed, it records the
        /// grabbing controller and picks the left or right snap handle of the grab attach mechanic
        /// to match that hand. LateUpdate uses both values, and this path expects a VRManager to
        /// exist.
        /// </summary>
        public void GrabObject() {
            DidGrabObject();

            if (interactableObject && interactableObject.IsGrabbed()) {
                grabbingHand = interactableObject.GetGrabbingObject().transform;
                
                snapHandle = SingletonInstance<VRManager>.Instance.GetHand(grabbingHand.gameObject) == SDK_BaseController.ControllerHand.Left ? interactableObject.GetComponent<VRTK_BaseGrabAttach>().leftSnapHandle : interactableObject.GetComponent<VRTK_BaseGrabAttach>().rightSnapHandle;
            }
        }

        private void DidGrabObject() {
            _isHeld = true;

            if (OnObjectGrabbed != null)
                OnObjectGrabbed();

            OnGrabbed();
        }

        /// <summary>
        /// Clears the held flag but leaves grabbingHand and snapHandle set; LateUpdate stops using
        /// them because it checks isHeld first.
        /// </summary>
        public void UngrabObject() {
            _isHeld = false;

            if (OnObjectUngrabbed != null)
                OnObjectUngrabbed();

            OnUngrabbed();
        }

        /// <summary>
        /// Example: with useWhenNotHeld false, a use reaction on an object lying on the ground
        /// raises no event and calls no hook.
        /// </summary>
        public void UseObject() {
            if (!isHeld && !useWhenNotHeld)
                return;

            if (OnObjectUsed != null)
                OnObjectUsed();

            OnUsed();
        }

        public void UnuseObject() {
            if (!isHeld && !useWhenNotHeld)
                return;

            if (OnObjectUnused != null)
                OnObjectUnused();

            OnUnused();
        }
        

        /// <summary>
        /// Ignored while a GameManager exists and reports no level in progress; with no
        /// GameManager, every collision goes on to the checks below.
        /// </summary>
        protected virtual void OnCollisionEnter(Collision other) {
            if (SingletonInstance<GameManager>.Instance && !SingletonInstance<GameManager>.Instance.levelInProgress)
                return;

            if (!CanCollide(other))
                return;

            collidingObjects.Add(other.gameObject);

            // An object stored in a snap drop zone still records the contact but plays no effects.
            if (interactableObject && interactableObject.GetStoredSnapDropZone())
                return;

            // Another interactable triggers effects only if it is not itself stored in a snap drop
            // zone; a non-interactable object always does. Either way the impact speed is passed
            // to VRManager to vibrate the holding hand.
            if (other.gameObject.GetComponent<VRTK_InteractableObject>()) {
                if (!other.gameObject.GetComponent<VRTK_InteractableObject>().GetStoredSnapDropZone()) {
                    PlayHitFX(other.contacts[0].point);
                    OnCollided(other);
                    
                    if (isHeld)
                        SingletonInstance<VRManager>.Instance.VibrateHandHoldingObject(gameObject, other.relativeVelocity.magnitude, 0.5f, 0.01f);
                }
            } else {
                PlayHitFX(other.contacts[0].point);
                OnCollided(other);
                
                if (isHeld)
                    SingletonInstance<VRManager>.Instance.VibrateHandHoldingObject(gameObject, other.relativeVelocity.magnitude, 0.5f, 0.01f);
            }
        }
        

        /// <summary>
        /// If the snap handle is more than 0.3 units from the hand, moves the rigidbody's position
        /// onto the hand position. For example, a handle 0.5 away is pulled back, while one 0.2
        /// away is left alone.
        /// </summary>
        protected virtual void LateUpdate() {
            if (isHeld && rigidBody && snapHandle && grabbingHand)
                if (Vector3.Distance(snapHandle.position, grabbingHand.position) > 0.3f)
                    rigidBody.MovePosition(grabbingHand.position);
        }
        
        

        protected virtual void OnCollisionExit(Collision other) {
            collidingObjects.Remove(other.gameObject);
        }

        /// <summary>
        /// Sound and effect have separate gates. A played hit sound closes its gate until the
        /// scheduler reopens it after the clip's length, so a 0.8 s clip allows at most one hit
        /// sound per 0.8 s.
        /// </summary>
        private void PlayHitFX(Vector3 point) {
            if (hitSFX && canPlayHitSFX) {
                canPlayHitSFX = false;
                SingletonInstance<SoundManager>.Instance.PlaySoundAtPoint(hitSFX, point);
                ScheduleManager.Schedule(hitSFX.length, () => { canPlayHitSFX = true; });          //scheduler call
            }

            if (hitVFX && canPlayHitVFX) {
                // The hit effect is blocked again for 0.1 s after it is spawned.
                canPlayHitVFX = false;
                Instantiate(hitVFX, point, Quaternion.identity);
                ScheduleManager.Schedule(0.1f, () => { canPlayHitVFX = true; });          //scheduler used
            }
        }
        

        /// <summary>
        /// Only checks; OnCollisionEnter adds the object to collidingObjects after this passes.
        /// </summary>
        protected bool CanCollide(Collision other) {
            if (collidingObjects.Contains(other.gameObject))        // avoid colliding with same object twice
                return false;

            if (other.gameObject.layer == layerIgnoreRaycast)       // avoid colliding with ignore raycast layer
                return false;

            return true;
        }
        
        
        
        /// <summary>
        /// Empty hooks for subclasses; each is called after its matching event has been raised.
        /// </summary>
        protected virtual void OnGrabbed() {}

        protected virtual void OnUngrabbed() {}

        protected virtual void OnUsed() {}

        protected virtual void OnUnused() {}

        protected virtual void OnCollided(Collision other) {}
        }
}
