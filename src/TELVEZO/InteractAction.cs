/*
 * Base for interaction sources. On Awake it collects every ReactionDestination on the same object,
 * or, if there are none, falls back to the object's own ReactionTarget. InteractStart and
 * InteractStop send the configured start or stop ReactionType to those receivers. Subclasses
 * decide when to call them and how to use EnableInteraction and DisableInteraction, which here
 * only flip canInteract.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVEZO
{
    public class InteractAction : MonoBehaviour
    {
        public ReactionType interactStartCommand;

        protected List<ReactionDestination> reactDestinations = new List<ReactionDestination>();
        public ReactionType interactStopCommand = ReactionType.Stop;

        protected bool canInteract;
        /// <summary>
        /// Set only when no ReactionDestination exists, so commands go either to the destinations
        /// or to this target, never both.
        /// </summary>
        private ReactionTarget selfTarget;

        protected virtual void Awake()
        {
            reactDestinations = GetComponents<ReactionDestination>().ToList();
            if (reactDestinations.Count == 0)
            {
                selfTarget = gameObject.GetComponent<ReactionTarget>();
                if (!selfTarget)
                {
                    DebugLogger.LogError("No Target Found For Interaction ", GetType().Name);
                }
            }
        }

        public virtual void EnableInteraction()
        {
            if (canInteract)
            {
                return;
            }

            canInteract = true;
        }

        public virtual void DisableInteraction()
        {
            if (!canInteract)
            {
                return;
            }

            canInteract = false;
        }

        protected void InteractStart(GameObject interactingObject)
        {
            // Ignored while the component is disabled, or while a GameManager exists and no level
            // is in progress; without a GameManager the interaction goes through.
            if (!enabled || (SingletonInstance<GameManager>.Instance && !SingletonInstance<GameManager>.Instance.levelInProgress))
            {
                return;
            }

            foreach (var destination in reactDestinations)
            {
                destination.React(interactStartCommand, interactingObject);
            }

            if (selfTarget)
            {
                selfTarget.React(interactStartCommand);
            }
        }

        protected void InteractStop(GameObject interactingObject)
        {
            // Unlike InteractStart, this does not check whether the component is enabled.
            if (SingletonInstance<GameManager>.Instance && !SingletonInstance<GameManager>.Instance.levelInProgress)
            {
                return;
            }

            foreach (var destination in reactDestinations)
            {
                destination.React(interactStopCommand, interactingObject);
            }

            if (selfTarget)
            {
                selfTarget.React(interactStopCommand);
            }
        }
    }
}
