/*
 * Base class that turns the game-wide events named by GameEventType into methods a subclass can
 * override. Awake subscribes one handler for each event name, OnDestroy removes the same pairs,
 * and every handler is empty here, so a subclass overrides only the moments it needs. Each key is
 * the enum member's name from ToString, so a sender must raise exactly that string for the
 * matching method to run.
 */
using UnityEngine;

    namespace TELVEZO
{
    public class GameEventHooks : MonoBehaviour
    {                                              
        /// <summary>
        /// Each delegate is made from a virtual method on this object, so the subclass override is
        /// what EventManager calls. A subclass that overrides Awake must call base.Awake, or none
        /// of these hooks are subscribed.
        /// </summary>
        protected virtual void Awake()
        {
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
         
            // Tutorial events are registered the same way as the rest. Adding a hook requires the
            // virtual method, a registration line here and an unregistration line in OnDestroy.
            EventManager.RegisterEvent(GameEventType.OnTutorialDidStart.ToString(), OnTutorialDidStart);
            EventManager.RegisterEvent(GameEventType.OnTutorialDidEnd.ToString(), OnTutorialDidEnd);
        }

        /// <summary>
        /// Unregisters every hook Awake registered, so the manager drops a destroyed object's hooks.
        /// </summary>
        protected virtual void OnDestroy()
        {
            // Each line must use the same name and method as its line in Awake. A subclass that
            // overrides OnDestroy must call base.OnDestroy to keep this removal.
            EventManager.UnregisterEvent(GameEventType.OnGameWillStart.ToString(), OnGameWillStart);
            EventManager.UnregisterEvent(GameEventType.OnGameDidStart.ToString(), OnGameDidStart);
            EventManager.UnregisterEvent(GameEventType.OnGameWillEnd.ToString(), OnGameWillEnd);
            EventManager.UnregisterEvent(GameEventType.OnGameDidEnd.ToString(), OnGameDidEnd);
            EventManager.UnregisterEvent(GameEventType.OnLevelWillStart.ToString(), OnLevelWillStart);
            EventManager.UnregisterEvent(GameEventType.OnLevelDidStart.ToString(), OnLevelDidStart);
            EventManager.UnregisterEvent(GameEventType.OnLevelWillEnd.ToString(), OnLevelWillEnd);
            EventManager.UnregisterEvent(GameEventType.OnLevelDidEnd.ToString(), OnLevelDidEnd);
            EventManager.UnregisterEvent(GameEventType.OnAvatarWillChange.ToString(), OnAvatarWillChange);
            EventManager.UnregisterEvent(GameEventType.OnAvatarDidChange.ToString(), OnAvatarDidChange);
            EventManager.UnregisterEvent(GameEventType.OnLevelLost.ToString(), OnLevelLost);
            EventManager.UnregisterEvent(GameEventType.OnLevelWon.ToString(), OnLevelWon);
            EventManager.UnregisterEvent(GameEventType.OnGameLost.ToString(), OnGameLost);
            EventManager.UnregisterEvent(GameEventType.OnGameWon.ToString(), OnGameWon);
            EventManager.UnregisterEvent(GameEventType.OnNewGame.ToString(), OnNewGame);
            EventManager.UnregisterEvent(GameEventType.OnGamePaused.ToString(), OnGamePaused);
            EventManager.UnregisterEvent(GameEventType.OnGameUnpaused.ToString(), OnGameUnpaused);
            EventManager.UnregisterEvent(GameEventType.OnVRSetupChanged.ToString(), OnVRSetupChanged);
            EventManager.UnregisterEvent(GameEventType.OnVREnabled.ToString(), OnVREnabled);
            EventManager.UnregisterEvent(GameEventType.OnVRDisabled.ToString(), OnVRDisabled);
            EventManager.UnregisterEvent(GameEventType.OnGameWillSave.ToString(), OnGameWillSave);
            EventManager.UnregisterEvent(GameEventType.OnGameDidSave.ToString(), OnGameDidSave);
            EventManager.UnregisterEvent(GameEventType.OnGameWillLoad.ToString(), OnGameWillLoad);
            EventManager.UnregisterEvent(GameEventType.OnGameDidLoad.ToString(), OnGameDidLoad);
            EventManager.UnregisterEvent(GameEventType.OnInitialized.ToString(), OnInitialized);
            EventManager.UnregisterEvent(GameEventType.OnMainMenu.ToString(), OnMainMenu);
            EventManager.UnregisterEvent(GameEventType.OnTutorialDidStart.ToString(), OnTutorialDidStart);
            EventManager.UnregisterEvent(GameEventType.OnTutorialDidEnd.ToString(), OnTutorialDidEnd);
        }

        /// <summary>
        /// Every hook here is empty, so an override need not call base.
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

        /// <summary>
        /// Hooks are subscribed only between Awake and OnDestroy, so a disabled object that has not
        /// been destroyed still receives them.
        /// </summary>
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

        /// <summary>
        /// The avatar hooks take no argument, so an override has to find the avatar by its own
        /// means.
        /// </summary>
        protected virtual void OnAvatarWillChange()
        {

        }

        protected virtual void OnAvatarDidChange()
        {

        }

        /// <summary>
        /// Level and game wins and losses arrive under four separate names, and an override of one
        /// is not called for the others.
        /// </summary>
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

        /// <summary>
        /// Pause and unpause are separate names, so an override of one does not see the other.
        /// </summary>
        protected virtual void OnGamePaused()
        {

        }

        protected virtual void OnGameUnpaused()
        {

        }

        /// <summary>
        /// OnVRSetupChanged is a separate name from OnVREnabled and OnVRDisabled, and a sender that
        /// raises only one of them runs only that hook.
        /// </summary>
        protected virtual void OnVRSetupChanged()
        {

        }

        protected virtual void OnVREnabled()
        {

        }

        protected virtual void OnVRDisabled()
        {

        }

        /// <summary>
        /// SaveListener subscribes to the same OnGameWillSave name, so both run when it is raised.
        /// </summary>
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

        protected virtual void OnInitialized()
        {

        }

        protected virtual void OnMainMenu()
        {

        }


     

        protected virtual void OnTutorialDidStart()
        {

        }

        protected virtual void OnTutorialDidEnd()
        {

        }
    }
}
