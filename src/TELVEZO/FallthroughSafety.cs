/*
 * Works as a catch volume. When a collider enters the trigger, objects on playerLayers are
 * teleported back to a starting point and objects on otherLayers are destroyed. The player goes to
 * gameInitLocation while a TutorialManager exists and is unfinished, and to
 * currentStartingLocation otherwise.
 */
using UnityEngine;

namespace TELVEZO
{
    public class FallthroughSafety : MonoBehaviour
    {
        public LayerMask playerLayers;
        public LayerMask otherLayers;

        private void OnTriggerEnter(Collider other)
        {
            DebugLogger.Log(
                "Fallthrough Safety Trigger Enter: " + other.name + "   is In Mask Player " +
                other.gameObject.IsInMask(playerLayers) + "   is In Mask Other " + other.gameObject.IsInMask(otherLayers),
                GetType().Name);
            // Player layers are tested first, so an object in both masks is teleported, not
            // destroyed.
            if (other.gameObject.IsInMask(playerLayers))
            {
                if (SingletonInstance<TutorialManager>.Instance && !SingletonInstance<TutorialManager>.Instance.isTutorialFinished)
                {
                    SingletonInstance<AvatarManager>.Instance.TeleportPlayerToLocation(
                        SingletonInstance<AvatarManager>.Instance.gameInitLocation);
                }
                else
                {
                    SingletonInstance<AvatarManager>.Instance.TeleportPlayerToLocation(
                        SingletonInstance<AvatarManager>.Instance.currentStartingLocation);
                }
            }
            else if (other.gameObject.IsInMask(otherLayers))
            {
                Destroy(other.gameObject);
            }
        }

        private void Reset()
        {
            // Shifting 1 by the layer index gives a mask with only that layer's bit, and the
            // editor applies it when the component is added or reset.
            playerLayers = 1 << LayerMask.NameToLayer("PlayerLayer");
        }
    }
}
