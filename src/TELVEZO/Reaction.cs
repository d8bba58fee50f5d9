/*
 * Base for reactions. Awake registers StartReact and StopReact on the object's ReactionTarget,
 * adding one if missing, under the configured start and stop commands, and subclasses supply
 * StartReaction and StopReaction. With no stop command the reaction toggles, so two starts give
 * StartReaction and then StopReaction.
 */
using UnityEngine;

namespace TELVEZO
{
    public class Reaction : MonoBehaviour
    {
        public VRSetupType[] vrModes;

        public ReactionType startInteractionCommand = ReactionType.None;
        public ReactionType stopInteractionCommand = ReactionType.None;

        protected bool isInteracting;
        private bool isToggleable;

        protected virtual void Awake()
        {
            gameObject.GetOrAddComponent<ReactionTarget>().Register(startInteractionCommand, StartReact);
            gameObject.GetOrAddComponent<ReactionTarget>().Register(stopInteractionCommand, StopReact);

            isToggleable = stopInteractionCommand == ReactionType.None;
        }

        private void StartReact()
        {
            if (IsAllowedVRSetup())
            {
                // A second start on a toggleable reaction stops it instead, and isInteracting is
                // cleared before StopReaction runs.
                if (isToggleable && isInteracting)
                {
                    isInteracting = false;
                    StopReaction();
                    return;
                }

                isInteracting = true;
                StartReaction();
            }
        }

        private void StopReact()
        {
            if (IsAllowedVRSetup())
            {
                isInteracting = false;
                StopReaction();
            }
        }

        protected virtual void StartReaction() { }

        protected virtual void StopReaction() { }

        protected bool IsAllowedVRSetup()
        {
            // An empty vrModes allows every setup; otherwise a VRManager must exist and its
            // current setup must be listed, or this returns false.
            if (vrModes.Length == 0)
            {
                return true;
            }

            if (SingletonInstance<VRManager>.Instance)
            {
                for (int i = 0; i < vrModes.Length; i++)
                {
                    if (vrModes[i] == SingletonInstance<VRManager>.Instance.currentSetupType)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
