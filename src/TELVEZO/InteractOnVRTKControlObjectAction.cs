/*
 * Turns VRTK control events on this object into interactions. Limit events come from a
 * VRTK_BaseControllable, and start and end frames from a VRTK_ControlAnimationGrabAttach; each is
 * subscribed only if that component is present.
 */
using VRTK.Controllables;
using VRTK;
using VRTK.GrabAttachMechanics;

namespace TELVEZO
{
    public class InteractOnVRTKControlObjectAction : InteractAction
    {
        protected void Start()
        {
            VRTK_BaseControllable baseControllable = GetComponent<VRTK_BaseControllable>();

            if (baseControllable)
            {
                baseControllable.MaxLimitReached += MaxLimitReached;
                baseControllable.MinLimitReached += MinLimitReached;
            }

            VRTK_ControlAnimationGrabAttach controlAnimation = GetComponent<VRTK_ControlAnimationGrabAttach>();

            if (controlAnimation)
            {
                controlAnimation.AnimationFrameAtEnd += AnimationFrameAtEnd;
                controlAnimation.AnimationFrameAtStart += AnimationFrameAtStart;
            }
        }

        /// <summary>
        /// Acts only when an interactable on this object or a parent is currently grabbed, so a
        /// limit reached without holding it is ignored; this object is passed as the interacting
        /// object.
        /// </summary>
        protected virtual void MaxLimitReached(object sender, ControllableEventArgs e)
        {
            if (GetComponentInParent<VRTK_InteractableObject>() && GetComponentInParent<VRTK_InteractableObject>().IsGrabbed())
            {
                InteractStart(gameObject);
            }
        }

        protected virtual void MinLimitReached(object sender, ControllableEventArgs e)
        {
            if (GetComponentInParent<VRTK_InteractableObject>() && GetComponentInParent<VRTK_InteractableObject>().IsGrabbed())
            {
                InteractStop(gameObject);
            }
        }

        /// <summary>
        /// Unlike the limit handlers, this makes no grab check and passes on VRTK's
        /// interactingObject; print writes to the console log.
        /// </summary>
        private void AnimationFrameAtEnd(object o, ControlAnimationGrabAttachEventArgs e)
        {
            print("Anim At End");
            InteractStart(e.interactingObject);
        }

        private void AnimationFrameAtStart(object o, ControlAnimationGrabAttachEventArgs e)
        {
            print("Anim At Start");
            InteractStop(e.interactingObject);
        }
    }
}
