/*
 * Builds an in-game menu whose leaderboard and settings buttons navigate to those screens and
 * whose exit button asks before quitting. Each button is taken from the inspector or, if unset,
 * found among active children by name. When keepGameMenuVisible is false, the leaderboard and
 * settings buttons also hide this menu. Showing the menu unlocks the cursor, may pause time and
 * raises the paused event; hiding it raises the unpaused event.
 */
using DoozyUI;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TELVEZO
{
  /// <summary>
  /// Game menu screen.
  /// 
  /// This menu gives the user various 
  /// game options.
  /// </summary>
  public class GameMenuScreen : UIScreen
  {
    /// <summary>
    /// Should time be paused when this screen is up?
    /// </summary>
    [Header("Sub Settings")]
    public bool pauseTime;

    /// <summary>
    /// Should the game menu stay visible. 
    /// e.g When false hide game menu on navigation such as settings.
    /// </summary>
    public bool keepGameMenuVisible = false;

    public Button leaderBoardButton;

    public Button settingsButton;

    public Button exitGameButton;

    void Awake()
    {
      // Collected once and searched by all three name lookups below; this overload skips inactive
      // children.
      var screenButtons = GetComponentsInChildren<Button>().ToList();

      // Leaderboard button get or create.
      if (!leaderBoardButton)
      {
        // Matches the trimmed name against "UIB - " plus the constant; with no match the field
        // stays null and the block below is skipped.
        leaderBoardButton = screenButtons.FirstOrDefault(b => b.name.Trim() == string.Format("UIB - {0}", GlobalStringDefinitions.BUTTON_Leaderboard));
      }
      if (leaderBoardButton)
      {
        var navigate = new NavigationPointer(GlobalStringDefinitions.MAIN_UI_CATEGORY, GlobalStringDefinitions.Leaderboard_SCREEN);
        leaderBoardButton.GetOrAddComponent<UIButton>().onClickNavigation.show.Add(navigate);

        if (!keepGameMenuVisible)
        {
          // Targets this screen by the category and name of the UIElement on the same object.
          var closeThisScreen = new NavigationPointer(GetComponent<UIElement>().elementCategory, GetComponent<UIElement>().elementName);
          leaderBoardButton.GetOrAddComponent<UIButton>().onClickNavigation.hide.Add(closeThisScreen);
        }

        leaderBoardButton.GetOrAddComponent<UIButton>().onClickNavigation.addToNavigationHistory = true;
      }

      // Settings button get or create.
      if (!settingsButton)
      {
        settingsButton = screenButtons.FirstOrDefault(b => b.name.Trim() == string.Format("UIB - {0}", GlobalStringDefinitions.BUTTON_Settings));
      }
      if (settingsButton)
      {
        var navigate = new NavigationPointer(GlobalStringDefinitions.MAIN_UI_CATEGORY, GlobalStringDefinitions.Settings_SCREEN);
        settingsButton.GetOrAddComponent<UIButton>().onClickNavigation.show.Add(navigate);

        if (!keepGameMenuVisible)
        {
          var closeThisScreen = new NavigationPointer(GetComponent<UIElement>().elementCategory, GetComponent<UIElement>().elementName);
          settingsButton.GetOrAddComponent<UIButton>().onClickNavigation.hide.Add(closeThisScreen);
        }

        settingsButton.GetOrAddComponent<UIButton>().onClickNavigation.addToNavigationHistory = true;
      }

      // Exit Button get or create.
      if (!exitGameButton)
      {
        exitGameButton = screenButtons.FirstOrDefault(b => b.name.Trim() == string.Format("UIB - {0}", GlobalStringDefinitions.BUTTON_ExitGame));
      }
      if (exitGameButton)
      {
        // The dialog keeps the default deny button labelled No; only the Yes action calls
        // QuitGame.
        exitGameButton.onClick.AddListener(()=> {
          SingletonInstance<UIManager>.Instance.ShowDialog(new DialogOptions() {
            text = "Exit to Main Menu? ",
            confirmButtonDetails = new ButtonEventDetails() { text = "Yes", action = ()=> {
              SingletonInstance<GameManager>.Instance.QuitGame();
              }
            }
          });
        });
      }
      else
      {
        // Only a missing exit button is logged; a missing leaderboard or settings button is
        // skipped silently.
        DebugLogger.LogError("Exit Game Menu not found", string.Empty);
      }
    }

    protected override void OnShow()
    {
      SingletonInstance<UIManager>.Instance.DisableCursorLock();
      // OnHide does not resume time; GameScreen's OnShow calls UnpauseTime.
      if (pauseTime)
      {
        SingletonInstance<UIManager>.Instance.PauseTime();
      }

      // Raised on every show, whether or not time was paused.
      EventManager.ExecuteEvent(GameEventType.OnGamePaused.ToString());
    }

    protected override void OnHide()
    {
      EventManager.ExecuteEvent(GameEventType.OnGameUnpaused.ToString());
    }
  }
}
