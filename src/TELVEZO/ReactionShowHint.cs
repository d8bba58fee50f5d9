/*
 * Shows a hint while the reaction is active and hides it when it stops, up to maxShows times, and
 * can be suppressed by the showHelpHints setting. The text is either the grabbed or the default
 * hint, depending on whether the holdable on this object is held, or an explicit text passed to
 * ShowHint. It goes to an assigned or child HintView if there is one; otherwise to the VR tooltip
 * when a VR setup is active; otherwise out as a global show-hint event with sprite and duration.
 */
using UnityEngine;

namespace TELVEZO
{
    public class ReactionShowHint : Reaction
    {
        public Sprite hintSprite;

        public string defaultHintText = string.Empty;
        public string hintGrabbed   = string.Empty;

        public HintView hintView;

        public float duration = 0;

        public int maxShows = 99;
        public bool canDisableFromSettings = false;

        HoldableObject holdableObject;
        
        public string hintText { get; set; }

        VRTooltip vrTooltip;

        protected override void Awake()
        {
            base.Awake();

            if(!hintView)
            {
                hintView = GetComponentInChildren<HintView>(true);
            }

            holdableObject = GetComponent<HoldableObject>();

            // The tooltip starts hidden, and only ShowHint in VR turns it on.
            vrTooltip = GetComponentInChildren<VRTooltip>(true);
            if (vrTooltip)
            {
                vrTooltip.gameObject.SetActive(false);
            }
        }

        protected override void StartReaction()
        {
            // The setting is checked only when the manager exists and the setting is found;
            // otherwise the hint is allowed.
            if (canDisableFromSettings && SettingsManager.Instance)
            {
                GameSetting setting = SettingsManager.Instance.GetSetting("showHelpHints");
                if(setting && !setting.boolValue)
                {
                    return;
                }
            }

            // maxShows drops on every start that passes the setting check, so the default 99
            // allows 99 shows; a value of 0 or less never shows the hint.
            if (maxShows > 0)
            {
                ShowHint();
            }

            maxShows--;
        }

        protected override void StopReaction()
        {
            HideHint();
        }

        public virtual void ShowHint(string txt = "")
        {
            // An empty argument means the text is chosen from state: hintGrabbed while the
            // holdable is held, defaultHintText otherwise or without a holdable.
            if (string.IsNullOrEmpty(txt))
            {
                if (holdableObject)
                {
                    if (holdableObject.isHeld)
                    {
                        hintText = hintGrabbed;
                    }
                    else
                    {
                        hintText = defaultHintText;
                    }
                }
                else
                {
                    hintText = defaultHintText;
                }
            }
            else
            {
                hintText = txt;
            }

            // A HintView gets a fixed 20f display value instead of the duration field; an empty
            // hint text shows nothing on any path.
            if (hintView && !string.IsNullOrEmpty(hintText))
            {
                hintView.ShowHint(hintText, hintSprite, 20f);
            }
            else if (!string.IsNullOrEmpty(hintText))
            {
                bool isVR = VRManager.Instance && VRManager.Instance.currentSetupType != VRSetupType.NONE;
                if (isVR && vrTooltip)
                {
                    vrTooltip.gameObject.SetActive(true);
                    vrTooltip.UpdateText(hintText);
                }
                else
                {
                    // Outside VR, or without a tooltip, the hint is broadcast with the duration
                    // field.
                    EventManager.ExecuteEvent<string, Sprite, float>(HelperEventTypes.OnShowHint, hintText, hintSprite, duration);
                }
            }
        }

        public virtual void HideHint()
        {
            // Without a HintView, both the tooltip and the global hint are hidden, since either
            // one may have been shown.
            if(hintView)
            {
                hintView.HideHint();
            }
            else
            {
                if (vrTooltip)
                {
                    vrTooltip.gameObject.SetActive(false);
                }
                EventManager.ExecuteEvent(HelperEventTypes.OnHideHint);
            }
        }
    }
}
