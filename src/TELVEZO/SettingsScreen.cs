/*
 * Settings screen that raises the OnShowSettings and OnHideSettings events as it is shown and
 * hidden, leaving the settings work to the listeners of those events.
 */
namespace TELVEZO
{
    using UnityEngine;

    public class SettingsScreen : UIScreen
    {

        protected override void OnShow()
        {
            EventManager.ExecuteEvent(HelperEventTypes.OnShowSettings);
        }

        protected override void OnHide()
        {
            EventManager.ExecuteEvent(HelperEventTypes.OnHideSettings);
        }
    }
}
