/*
 * Main menu screen that wires its buttons to game actions and adjusts them each time it is shown.
 * Awake uses each button assigned in the inspector, or else finds a child button by name. It then
 * attaches the matching GameManager call, flags the save-slot screen for loading, or adds DoozyUI
 * navigation to another screen. OnShow asks SaveManager whether a saved game exists. In the
 * callback it relabels the play button and shows or hides the new game, load and level select
 * buttons.
 */
namespace TELVEZO
{
    using System.Linq;
    using DoozyUI;
    using UnityEngine;
    using UnityEngine.UI;
    public class MainMenuScreen : UIScreen
    {
        [Header("Sub Settings")]
        public bool showLevelSelectOption; //make true for to show
        public Button playButton;
        public Button playMultiplayerButton;
        public Button newGameButton; //hide if no Saved game
        public Button loadGameButton; // hide if no Saved game
        public Button selectLevelbutton; //hide if show false
        public Button exitGameButton;
        public HorizontalOrVerticalLayoutGroup layoutGroup;
        public Button leaderBoardButton;
        public Button settingsButton;
        void Awake()
        {
            // Gathered once; this overload of GetComponentsInChildren skips inactive children, so
            // buttons under inactive objects cannot be found by name.
            var allButtons = GetComponentsInChildren<Button>().ToList();

            if (!playButton)
            {
                // A button matches when its trimmed name equals "UIB - " followed by the label
                // constant; FirstOrDefault gives null when none matches, and the listener below is
                // then skipped.
                playButton =
                    allButtons.FirstOrDefault(b => b.name.Trim() == string.Format("UIB - {0}", GlobalStringDefinitions.BUTTON_Play));
            }
            if(playButton)
            {
                playButton.onClick.AddListener(()=>
                {
                    // The GameManager singleton is resolved when the button is clicked, not during
                    // Awake.
                    SingletonInstance<GameManager>.Instance.Play();
                });
            }

            if(!playMultiplayerButton)
            {
                playMultiplayerButton =  allButtons.FirstOrDefault(b => b.name.Trim() == string.Format("UIB - {0}", GlobalStringDefinitions.BUTTON_PlayMultiplayer));
            }
            if(playMultiplayerButton)
            {
                playMultiplayerButton.onClick.AddListener(()=>
                {
                    SingletonInstance<GameManager>.Instance.PlayMultiplayer();
                });
            }

            if (!newGameButton)
            {
                newGameButton =
                    allButtons.FirstOrDefault(b => b.name.Trim() == string.Format("UIB - {0}", GlobalStringDefinitions.BUTTON_NewGame));
            }
            if(newGameButton)
            {
                newGameButton.onClick.AddListener(()=>
                {
                    SingletonInstance<GameManager>.Instance.PlayNewGame();
                });
            }

            if (!loadGameButton)
            {
                loadGameButton =
                    allButtons.FirstOrDefault(b => b.name.Trim() == string.Format("UIB - {0}", GlobalStringDefinitions.BUTTON_SelectSaveSlot));
            }
            if(loadGameButton)
            {
                loadGameButton.onClick.AddListener(()=>
                {
                    // Only sets the flag so that a later selection on the save-slot screen loads
                    // rather than saves; this listener does not itself show that screen.
                    SingletonInstance<MasterCanvas>.Instance.GetScreen<SlotSaveSlotsScreen>().isSaveScreen = false;
                });
            }

            // The level select button gets no listener here; it is looked up only so that OnShow
            // can toggle its visibility.
            if (!selectLevelbutton)
            {
                selectLevelbutton =
                    allButtons.FirstOrDefault(b => b.name.Trim() == string.Format("UIB - {0}", GlobalStringDefinitions.BUTTON_SelectLevel));
            }

            if (!exitGameButton)
            {
                exitGameButton =
                    allButtons.FirstOrDefault(b => b.name.Trim() == string.Format("UIB - {0}", GlobalStringDefinitions.BUTTON_ExitGame));
            }
            if(exitGameButton)
            {
 	            exitGameButton.onClick.AddListener(()=>
                {
                    SingletonInstance<GameManager>.Instance.QuitGame();
                });
            }

            if(!leaderBoardButton)
            {
                leaderBoardButton = allButtons.FirstOrDefault(b => b.name.Trim() == string.Format("UIB - {0}", GlobalStringDefinitions.BUTTON_Leaderboard));
            }
            if(leaderBoardButton)
            {
                // On click, the leaderboard screen in the main UI category is shown and this
                // screen is hidden, identified by the category and name of its own UIElement.
                NavigationPointer leaderboardPointer = new NavigationPointer(GlobalStringDefinitions.MAIN_UI_CATEGORY, GlobalStringDefinitions.Leaderboard_SCREEN);
                leaderBoardButton.GetOrAddComponent<UIButton>().onClickNavigation.show.Add(leaderboardPointer);
                NavigationPointer backPointer = new NavigationPointer(GetComponent<UIElement>().elementCategory,GetComponent<UIElement>().elementName);
                leaderBoardButton.GetOrAddComponent<UIButton>().onClickNavigation.hide.Add(backPointer);
                // Recorded in DoozyUI's navigation history so that a back action can return to
                // this menu.
                leaderBoardButton.GetOrAddComponent<UIButton>().onClickNavigation.addToNavigationHistory = true;
            }

            if(!settingsButton)
            {
                settingsButton = allButtons.FirstOrDefault(b => b.name.Trim() == string.Format("UIB - {0}", GlobalStringDefinitions.BUTTON_Settings));
            }
            if(settingsButton)
            {
                // Same show, hide and history setup as the leaderboard button, aimed at the
                // settings screen.
                NavigationPointer settingsPointer = new NavigationPointer(GlobalStringDefinitions.MAIN_UI_CATEGORY, GlobalStringDefinitions.Settings_SCREEN);
                settingsButton.GetOrAddComponent<UIButton>().onClickNavigation.show.Add(settingsPointer);
                NavigationPointer backPointer = new NavigationPointer(GetComponent<UIElement>().elementCategory,GetComponent<UIElement>().elementName);
                settingsButton.GetOrAddComponent<UIButton>().onClickNavigation.hide.Add(backPointer);
                settingsButton.GetOrAddComponent<UIButton>().onClickNavigation.addToNavigationHistory = true;
            }

            if (!layoutGroup)
            {
                // Found through the play button's parents, so this step depends on playButton
                // having been assigned or found above.
                layoutGroup =  playButton.GetComponentInParent<HorizontalOrVerticalLayoutGroup>();
            }
        }

        protected override void OnShow()
        {
            // The answer arrives through a callback, so the buttons are updated when SaveManager
            // responds, which need not be before OnShow returns.
            SingletonInstance<SaveManager>.Instance.HasSavedGame(hasSavedGame =>
                {
                    DebugLogger.Log("MainMenu OnShow  hasSavedGame " + hasSavedGame, string.Empty);
                    DebugLogger.Log("SavedGameData " + SingletonInstance<SaveManager>.Instance.currentSaveGame.GetDebugString(), string.Empty);
                    //check play button text display
                    if (playButton)
                    {
                        var playComponent = playButton.GetComponentInChildren<Text>();
                        if (playComponent)
                        {
                            // For example, with a saved game the label reads CONTINUE. A legacy
                            // Text child is used in preference to a TextMeshPro one, which is only
                            // looked for when no Text exists.
                            playComponent.text = hasSavedGame ? "CONTINUE" : "PLAY";
                        }
                        else
                        {
                            var playTMP = playButton.GetComponentInChildren<TMPro.TMP_Text>();
                            if (playTMP)
                            {
                                playTMP.text = hasSavedGame ? "CONTINUE" : "PLAY";
                            }   
                        }
                    }
                    //set the buttons
                    if (newGameButton)
                    {
                        newGameButton.gameObject.SetActive(hasSavedGame); //show new game button only if has saved
                    }
                    if (loadGameButton)
                    {
                        loadGameButton.gameObject.SetActive(hasSavedGame); //hide load button if not hasSaved
                    }
                    if (selectLevelbutton)
                    {
                        selectLevelbutton.gameObject.SetActive(showLevelSelectOption); // make other option for  future big games
                    }
                }
            );
        }
    }
}
