/*
 * Fires the start command when a named input button or a key is pressed while interaction is
 * enabled. It shows a hint on enable and hides it on disable, through a ReactionShowHint on the
 * same object if present, otherwise through the global OnShowHint and OnHideHint events. Enabling
 * is refused while a VRManager reports any setup other than NONE.
 */
using UnityEngine;

namespace TELVEZO
{
    public class InteractOnButton : InteractAction
    {
        /// <summary>
        /// When true, input is polled every frame even while interaction is disabled.
        /// </summary>
        public bool keepInteractionOn;
        public KeyCode useKey = KeyCode.E;
        public string buttonName = "Interact";
        public string actionHint = string.Empty;
        private ReactionShowHint reactionHint;

        protected override void Awake()
        {
            base.Awake();
            reactionHint = GetComponent<ReactionShowHint>();
            if (reactionHint)
            {
                // The hint reaction's start command is set to None; the hint is instead shown and
                // hidden from EnableInteraction and DisableInteraction.
                reactionHint.startInteractionCommand = ReactionType.None;
            }
        }

        public override void EnableInteraction()
        {
            if (canInteract || (SingletonInstance<VRManager>.Instance && SingletonInstance<VRManager>.Instance.currentSetupType != VRSetupType.NONE))
            {
                return;
            }

            canInteract = true;

            if (reactionHint)
            {
                // actionHint takes precedence over buttonName; if both are empty, no hint is
                // shown.
                if (!string.IsNullOrEmpty(actionHint))
                {
                    reactionHint.ShowHint(actionHint);
                }
                else if (!string.IsNullOrEmpty(buttonName))
                {
                    reactionHint.ShowHint(buttonName);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(actionHint))
                {
                    // Sent with no sprite and 0 as the last argument.
                    EventManager.ExecuteEvent<string, Sprite, float>(HelperEventTypes.OnShowHint, actionHint, null, 0);
                }
                else if (!string.IsNullOrEmpty(buttonName))
                {
                    EventManager.ExecuteEvent<string, Sprite, float>(HelperEventTypes.OnShowHint, buttonName, null, 0);
                }
            }
        }

        public override void DisableInteraction()
        {
            if (!canInteract)
            {
                return;
            }

            canInteract = false;

            if (reactionHint)
            {
                reactionHint.HideHint();
            }
            else
            {
                EventManager.ExecuteEvent(HelperEventTypes.OnHideHint);
            }
        }

        private void Update()
        {
            if (canInteract || keepInteractionOn)
            {
                TryInteract();
            }
        }

        private void TryInteract()
        {
            // The named button is checked first and returns, so a frame where both the button and
            // the key are pressed starts the interaction once.
            if (!string.IsNullOrEmpty(buttonName) && Input.GetButtonDown(buttonName))
            {
                InteractStart(gameObject);
                return;
            }

            if (Input.GetKeyDown(useKey))
            {
                InteractStart(gameObject);
            }
        }

        /// <summary>
        /// Editor defaults are Use to start and no stop command.
        /// </summary>
        private void Reset()
        {
            interactStartCommand = ReactionType.Use;
            interactStopCommand = ReactionType.None;
        }
    }
}
