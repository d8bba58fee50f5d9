/*
 * Drives one Animator parameter on this object: it either fires a trigger on start, or sets a bool
 * to true on start and false on stop.
 */
using UnityEngine;

namespace TELVEZO
{
    public class ReactionAnimationTrigger : Reaction
    {
        public string triggerName = string.Empty;
        public bool   isBoolParameter = false;

        Animator anim;
        int hashId;

        protected override void Awake()
        {
            base.Awake();

            anim   = GetComponent<Animator>();
            // The hash is computed once in Awake, so changing triggerName later has no effect.
            hashId = Animator.StringToHash(triggerName);
        }

        protected override void StartReaction()
        {
            if (isBoolParameter)
            {
                anim.SetBool(hashId, true);    
            }
            else
            {
                anim.SetTrigger(hashId);
            }
        }

        protected override void StopReaction()
        {
            // A trigger has nothing to undo, so stopping only acts on bool parameters.
            if (isBoolParameter)
            {
                anim.SetBool(hashId, false);    
            }
        }
    }
}
