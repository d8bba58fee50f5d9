/*
 * Forwards the reaction to the current avatar's ReactionTarget, whatever object interacted;
 * nothing happens if the avatar has none.
 */
using UnityEngine;

namespace TELVEZO
{
    public class ReactionDestinationPlayer : ReactionDestination
    {
        public override void React(ReactionType type, GameObject interactingObject)
        {
            ReactionTarget target = AvatarManager.Instance.currentAvatar.GetComponent<ReactionTarget>();
            if (target)
            {
                target.React(type);
            }
        }
    }
}
