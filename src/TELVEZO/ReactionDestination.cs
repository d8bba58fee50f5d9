/*
 * Base for choosing which ReactionTarget receives a reaction type; the default React sends it
 * nowhere.
 */
using UnityEngine;

namespace TELVEZO
{
    public abstract class ReactionDestination : MonoBehaviour
    {
        protected ReactionTarget target;

        public virtual void React(ReactionType type, GameObject interactingObject) { }
    }
}
