using UnityEngine;

    namespace TELVEZO
{
    /// <summary>
    /// Base class that routes every GameEventType event to an overridable hook. A subclass that
    /// overrides Awake must call base.Awake, or no hook is registered.
    /// </summary>
    public class GameEventHooks : MonoBehaviour
    {                                              
        protected virtual void Awake()
        {
            // Event names come from the enum member's ToString, so renaming a GameEventType member
            // changes the event string.
            EventManager.RegisterEvent(GameEventType.OnGameWillStart.ToString(), OnGameWillStart);
            EventManager.RegisterEvent(GameEventType.OnGameDidStart.ToString(), OnGameDidStart);
            EventManager.RegisterEvent(GameEventType.OnGameWillEnd.ToString(), OnGameWillEnd);
            EventManager.RegisterEvent(GameEventType.OnGameDidEnd.ToString(), OnGameDidEnd);
            EventManager.RegisterEvent(GameEventType.OnLevelWillStart.ToString(), OnLevelWillStart);
            EventManager.RegisterEvent(GameEventType.OnLevelDidStart.ToString(), OnLevelDidStart);
            EventManager.RegisterEvent(GameEventType.OnLevelWillEnd.ToString(), OnLevelWillEnd);
            EventManager.RegisterEvent(GameEventType.OnLevelDidEnd.ToString(), OnLevelDidEnd);
            EventManager.RegisterEvent(GameEventType.OnAvatarWillChange.ToString(), OnAvatarWillChange);
            EventManager.RegisterEvent(GameEventType.OnAvatarDidChange.ToString(), OnAvatarDidChange);
            EventManager.RegisterEvent(GameEventType.OnLevelLost.ToString(), OnLevelLost);
            EventManager.RegisterEvent(GameEventType.OnLevelWon.ToString(), OnLevelWon);
            EventManager.RegisterEvent(GameEventType.OnGameLost.ToString(), OnGameLost);
            EventManager.RegisterEvent(GameEventType.OnGameWon.ToString(), OnGameWon);
            EventManager.RegisterEvent(GameEventType.OnNewGame.ToString(), OnNewGame);
            EventManager.RegisterEvent(GameEventType.OnGamePaused.ToString(), OnGamePaused);
            EventManager.RegisterEvent(GameEventType.OnGameUnpaused.ToString(), OnGameUnpaused);
            EventManager.RegisterEvent(GameEventType.OnVRSetupChanged.ToString(), OnVRSetupChanged);
            EventManager.RegisterEvent(GameEventType.OnVREnabled.ToString(), OnVREnabled);
            EventManager.RegisterEvent(GameEventType.OnVRDisabled.ToString(), OnVRDisabled);
            EventManager.RegisterEvent(GameEventType.OnGameWillSave.ToString(), OnGameWillSave);
            EventManager.RegisterEvent(GameEventType.OnGameDidSave.ToString(), OnGameDidSave);
            EventManager.RegisterEvent(GameEventType.OnGameWillLoad.ToString(), OnGameWillLoad);
            EventManager.RegisterEvent(GameEventType.OnGameDidLoad.ToString(), OnGameDidLoad);
            EventManager.RegisterEvent(GameEventType.OnInitialized.ToString(), OnInitialized);
            EventManager.RegisterEvent(GameEventType.OnMainMenu.ToString(), OnMainMenu);
         
            // Tutorial events are registered the same way as the rest. Adding a hook requires both
            // the virtual method and a registration line here.
            EventManager.RegisterEvent(GameEventType.OnTutorialDidStart.ToString(), OnTutorialDidStart);
            EventManager.RegisterEvent(GameEventType.OnTutorialDidEnd.ToString(), OnTutorialDidEnd);
        }

        /// <summary>
        /// Hooks are empty by default, so subclasses override only the events they need.
        /// </summary>
        protected virtual void OnGameWillStart()
        {

        }

        protected virtual void OnGameDidStart()
        {

        }

        protected virtual void OnGameWillEnd()
        {

        }

        protected virtual void OnGameDidEnd()
        {

        }

        protected virtual void OnLevelWillStart()
        {

        }

        protected virtual void OnLevelDidStart()
        {

        }

        protected virtual void OnLevelWillEnd()
        {

        }

        protected virtual void OnLevelDidEnd()
        {

        }

        protected virtual void OnAvatarWillChange()
        {

        }

        protected virtual void OnAvatarDidChange()
        {

        }

        protected virtual void OnLevelLost()
        {

        }

        protected virtual void OnLevelWon()
        {

        }

        protected virtual void OnGameLost()
        {

        }

        protected virtual void OnGameWon()
        {

        }

        protected virtual void OnNewGame()
        {

        }

        protected virtual void OnGamePaused()
        {

        }

        protected virtual void OnGameUnpaused()
        {

        }

        protected virtual void OnVRSetupChanged()
        {

        }

        protected virtual void OnVREnabled()
        {

        }

        protected virtual void OnVRDisabled()
        {

        }

        protected virtual void OnGameWillSave()
        {

        }

        protected virtual void OnGameDidSave()
        {

        }

        protected virtual void OnGameWillLoad()
        {

        }

        protected virtual void OnGameDidLoad()
        {

        }

        /// <summary>
        /// Runs when OnInitialized is raised, like every other hook.
        /// </summary>
        protected virtual void OnInitialized()
        {

        }

        protected virtual void OnMainMenu()
        {

        }


     

        /// <summary>
        /// Runs when OnTutorialDidStart is raised.
        /// </summary>
        protected virtual void OnTutorialDidStart()
        {

        }

        protected virtual void OnTutorialDidEnd()
        {

        }
    }
}
