/*
 * Forwards the reaction to the ReactionTarget on the interacting object itself, if it has one.
 */
using UnityEngine;

namespace TELVEZO
{
    public class ReactionDestinationOther : ReactionDestination
    {
        public override void React(ReactionType type, GameObject interactingObject)
        {
            ReactionTarget target = interactingObject.GetComponent<ReactionTarget>();
            if (target)
            {
                target.React(type);
            }
        }
    }
}
