/*
 * Opens the pause menu or goes back through the UI navigation, in response to Escape or the second
 * button on either VR controller. A controller press toggles the show flag, while Escape always
 * sets it to true. MenuOrBack then clicks the attached UIButton if the flag is set and this object
 * is active; otherwise it fires the back-button event. Reset sets up that UIButton in the editor
 * to show the game menu screen, hide the game screen and record the step in navigation history.
 */
using UnityEngine;
using VRTK;
using DoozyUI;

namespace TELVEZO
{
	public class GamePauseMenuButton : SingletonInstance<GamePauseMenuButton>
	{
		bool showGamePauseMenu;

		public bool escapeMenuEnabled = true;

		UIButton uiButton;


		void Awake()
		{
			uiButton = GetComponent<UIButton>();

			UIElement uiElement = GetComponentInParent<UIElement>();
			// Lets the parent UI element deactivate this object when it is hidden, which the
			// activeInHierarchy check in MenuOrBack then picks up.
			uiElement.disableWhenHidden = true;

			// The handlers are removed in OnDestroy, as the controllers outlive this button.
			SingletonInstance<VRManager>.Instance.controllerLeft.GetComponent<VRTK_ControllerEvents>().ButtonTwoPressed += ButtonTwoPressed;

			SingletonInstance<VRManager>.Instance.controllerRight.GetComponent<VRTK_ControllerEvents>().ButtonTwoPressed += ButtonTwoPressed;

		}

		void OnDestroy()
		{
			VRManager vrManager = SingletonInstance<VRManager>.Instance;
			// The manager or either controller may already be destroyed during teardown, so each
			// is checked before unsubscribing.
			if (vrManager && vrManager.controllerLeft) {
				vrManager.controllerLeft.GetComponent<VRTK_ControllerEvents>().ButtonTwoPressed -= ButtonTwoPressed;
			}
			if (vrManager && vrManager.controllerRight) {
				vrManager.controllerRight.GetComponent<VRTK_ControllerEvents>().ButtonTwoPressed -= ButtonTwoPressed;
			}
		}

		void ButtonTwoPressed(object o, ControllerInteractionEventArgs e)
		{
			ToggleMenu();
		}

		void Update()
		{
			if (escapeMenuEnabled  && Input.GetKeyDown(KeyCode.Escape)) {
				showGamePauseMenu = true;
				MenuOrBack();
			}
		}

		public void ToggleMenu()
		{
			showGamePauseMenu = !showGamePauseMenu;
			MenuOrBack();
		}

		void MenuOrBack()
		{
			// While this object is inactive, even a show request falls through to the back event.
			if (showGamePauseMenu && gameObject.activeInHierarchy) {
				uiButton.ExecuteClick();
			} else {
				DoozyUI.UIManager.BackButtonEvent();
			}
		}

		void Reset()
		{
			gameObject.GetOrAddComponent<UIButton>();
			gameObject.GetOrAddComponent<UIButton>().buttonCategory = GlobalStringDefinitions.MAIN_UI_CATEGORY;
			gameObject.GetOrAddComponent<UIButton>().buttonName = GlobalStringDefinitions.BUTTON_PauseMenu;
			gameObject.name = string.Format("UIB - {0}", GlobalStringDefinitions.BUTTON_PauseMenu);
			NavigationPointer show = new NavigationPointer(GlobalStringDefinitions.MAIN_UI_CATEGORY, GlobalStringDefinitions.GameMenu_SCREEN);
			gameObject.GetOrAddComponent<UIButton>().onClickNavigation.show.Add(show);
			NavigationPointer hide = new NavigationPointer(GlobalStringDefinitions.MAIN_UI_CATEGORY, GlobalStringDefinitions.Game_SCREEN);
			gameObject.GetOrAddComponent<UIButton>().onClickNavigation.hide.Add(hide);
			gameObject.GetOrAddComponent<UIButton>().onClickNavigation.addToNavigationHistory = true;
		}
	}
}
