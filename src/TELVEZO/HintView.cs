/*
 * Each view shows text and an optional icon, and can schedule its own hide; only views flagged
 * global listen to the shared show and hide events.
 */
namespace TELVEZO
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Shows a hint's text and icon on its object and hides it after the given seconds (0 keeps it
    /// up until HideHint); the global one answers the OnShowHint and OnHideHint events.
    /// </summary>
    public class HintView : MonoBehaviour
    {
        public bool isGlobal = false;
        public TMP_Text hintText;
        public Image hintIcon;

        /// <summary>
        /// This is the handle to the pending hide; each show cancels it so that an older timer
        /// cannot hide a newer hint.
        /// </summary>
        ScheduledEvent scheduledHide;

        void Awake()
        {
            if (!hintText)
            {
                // Inactive children are searched too, since the hint object usually starts hidden.
                hintText = GetComponentInChildren<TMP_Text>(true);
            }

            if (isGlobal)
            {
                EventManager.RegisterEvent<string, Sprite, float>(HelperEventTypes.OnShowHint, ShowHint);
                EventManager.RegisterEvent(HelperEventTypes.OnHideHint, HideHint);
            }
        }

        void OnDestroy()
        {
            // Cancelling here keeps a pending timer from calling HideHint on a destroyed view.
            ScheduleManager.Cancel(ref scheduledHide);
            if (isGlobal)
            {
                EventManager.UnregisterEvent<string, Sprite, float>(HelperEventTypes.OnShowHint, ShowHint);
                EventManager.UnregisterEvent(HelperEventTypes.OnHideHint, HideHint);
            }
        }

        public void ShowHint(string text, Sprite icon, float duration)
        {
            ScheduleManager.Cancel(ref scheduledHide);
            gameObject.SetActive(true);
            if (hintText)
            {
                hintText.text = text;
            }

            if (hintIcon)
            {
                hintIcon.sprite = icon;
                // A null sprite counts as false, so the icon object is hidden when no icon is
                // given.
                hintIcon.gameObject.SetActive(icon);
            }

            // A duration of 0 or less schedules nothing, so the hint stays until HideHint is
            // called.
            if (duration > 0)
            {
                scheduledHide = ScheduleManager.Schedule(duration, HideHint);
            }
        }

        public void HideHint()
        {
            ScheduleManager.Cancel(ref scheduledHide);
            gameObject.SetActive(false);
        }
    }
}
