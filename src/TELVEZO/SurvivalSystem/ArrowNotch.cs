/*
 * Nocks an arrow onto a bow. When this notch is grabbed and touches a handle whose BowAim is held,
 * the arrow moves to the handle's nocking point. A copy of this object becomes the arrow's holder,
 * the aim receives the arrow, and this object is destroyed. Releasing the notch, or touching a
 * grabbing controller, makes its body non-kinematic.
 */
using UnityEngine;
using VRTK;
using VRTK.Highlighters;

namespace TELVEZO.SurvivalSystem
{
    public class ArrowNotch : MonoBehaviour
    {
        private Arrow arrow;
        private VRTK_InteractableObject interactableObject;
        private Rigidbody _rigidBody;

        /// <summary>
        /// Looked up on first use and again whenever the cached reference reads as destroyed,
        /// because Unity's null check treats destroyed components as false.
        /// </summary>
        private Rigidbody rigidBody
        {
            get
            {
                if (!_rigidBody) _rigidBody = GetComponent<Rigidbody>();
                return _rigidBody;
            }
        }

        private void Start()
        {
            arrow = GetComponentInChildren<Arrow>();
            interactableObject = GetComponent<VRTK_InteractableObject>();
        }

        private void OnEnable()
        {
            // OnEnable runs before Start, so the component is also looked up here; the
            // subscription below needs it before Start has run.
            interactableObject = GetComponent<VRTK_InteractableObject>();
            interactableObject.InteractableObjectUngrabbed += InteractableObject_InteractableObjectUngrabbed;
        }

        private void OnDisable()
        {
            interactableObject.InteractableObjectUngrabbed -= InteractableObject_InteractableObjectUngrabbed;
        }

        private void InteractableObject_InteractableObjectUngrabbed(object sender, InteractableObjectEventArgs e)
        {
            rigidBody.isKinematic = false;
        }

        private void OnTriggerEnter(Collider collider)
        {
            BowHandle handle = collider.GetComponentInParent<BowHandle>();
            if (handle != null && interactableObject != null && handle.aim.IsHeld() && interactableObject.IsGrabbed())
            {
                handle.nockSide = collider.transform;
                // Reparenting the arrow first keeps it out of the copy that CopyNotchToArrow makes
                // of this object's hierarchy.
                arrow.transform.SetParent(handle.arrowNockingPoint);
                CopyNotchToArrow();
                collider.GetComponentInParent<BowAim>().SetArrow(arrow.gameObject);
                // Destruction takes effect at the end of the frame, so the controller check below
                // still runs.
                Destroy(gameObject);
            }

            VRTK_InteractGrab grabbedController = collider.GetComponent<VRTK_InteractGrab>();
            if (grabbedController) rigidBody.isKinematic = false;
        }

        private void CopyNotchToArrow()
        {
            // The copy keeps this object's name without Unity's clone suffix, and it is set as the
            // arrow's holder before the arrow is told it is notched.
            GameObject arrowClone = Instantiate(gameObject, transform.position, transform.rotation);
            arrowClone.name = name;
            arrow.SetArrowHolder(arrowClone);
            arrow.OnNotch();
        }

        public void StickToObject()
        {
            rigidBody.isKinematic = true;
            VRTK_BaseHighlighter highlighter = GetComponent<VRTK_BaseHighlighter>();
            if (highlighter) Destroy(highlighter);
        }
    }
}
