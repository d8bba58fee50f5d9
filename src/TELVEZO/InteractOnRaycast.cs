/*
 * Start and stop follow selection directly: enabling interaction calls InteractStart, and
 * disabling calls InteractStop, once per change of canInteract. Editor defaults are LookAt and
 * UnLookAt.
 */
namespace TELVEZO
{
    public class InteractOnRaycast : InteractAction
    {
        protected void Start() { }

        public override void EnableInteraction()
        {
            if (canInteract)
            {
                return;
            }

            canInteract = true;
            InteractStart(gameObject);
        }

        public override void DisableInteraction()
        {
            if (!canInteract)
            {
                return;
            }

            canInteract = false;
            InteractStop(gameObject);
        }

        private void Reset()
        {
            interactStartCommand = ReactionType.LookAt;
            interactStopCommand = ReactionType.UnLookAt;
        }
    }
}
