using System.Linq;
using UnityEngine;
using VRTK;

namespace TELVEZO.SurvivalSystem
{
    /// <summary>
    /// The bow's aim. While an arrow is nocked, the hand that nocked it draws the string: its distance from
    /// the nocking point, up to maxPullDistance, sets the pull animation and draws the arrow back. That hand's
    /// trigger looses the arrow, faster the further it was drawn.
    /// </summary>
    public class BowAim : MonoBehaviour
    {
        public float maxPullDistance = 0.6f;
        public float maxArrowSpeed = 40f;

        private VRTK_InteractableObject interactableObject;
        private BowAnimation bowAnimation;
        private BowHandle handle;
        private Arrow currentArrow;
        private VRTK_ControllerEvents pullHand;
        private float currentPull;

        private void Awake()
        {
            interactableObject = GetComponent<VRTK_InteractableObject>();
            bowAnimation = GetComponentInChildren<BowAnimation>();
            handle = GetComponentInChildren<BowHandle>();
        }

        public bool IsHeld()
        {
            return interactableObject.IsGrabbed();
        }

        /// <summary>
        /// Called while the nocking notch is still in the drawing hand, which is how that hand is found.
        /// </summary>
        public void SetArrow(GameObject arrow)
        {
            currentArrow = arrow.GetComponent<Arrow>();
            currentArrow.transform.localRotation = Quaternion.identity;
            pullHand = FindObjectsOfType<VRTK_InteractGrab>().First(g => g.GetGrabbedObject() && g.GetGrabbedObject().GetComponent<ArrowNotch>()).GetComponent<VRTK_ControllerEvents>();
            pullHand.TriggerPressed += Release;
        }

        private void Update()
        {
            if (!currentArrow) return;

            currentPull = Mathf.Clamp01(Vector3.Distance(pullHand.transform.position, handle.arrowNockingPoint.position) / maxPullDistance);
            bowAnimation.SetFrame(currentPull);
            currentArrow.transform.localPosition = Vector3.back * currentPull * maxPullDistance;
        }

        private void Release(object sender, ControllerInteractionEventArgs e)
        {
            pullHand.TriggerPressed -= Release;
            currentArrow.Fired(currentPull * maxArrowSpeed);
            currentArrow = null;
            currentPull = 0f;
            bowAnimation.SetFrame(0f);
        }
    }
}
