/*
 * xUnit tests that drive a built scene through its menus and check what the master canvas shows.
 * Each test first runs to the main menu or into a level, then clicks buttons, presses controller
 * buttons or calls managers directly, and steps the host between actions. Afterwards it asserts
 * which screens are visible, the labels, the time scale, the cursor lock, the fired events and the
 * headset fade. Visibility is checked by looking objects up by path under Scene/MasterCanvas.
 */
using System.Collections.Generic;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRTK;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// The menus, pause menu and loading screen on the scene the example host builds.
    /// </summary>
    public class MenuTests : GameTest
    {
        /// <summary>
        /// GameObject.Find returns only active objects, so a screen or child that is disabled reads
        /// as not visible here, the same as one that does not exist.
        /// </summary>
        static bool Visible(string screen) => GameObject.Find("Scene/MasterCanvas/" + screen) != null;
        static GameObject Find(string path) => GameObject.Find("Scene/MasterCanvas/" + path);

        [Fact]
        public void MainMenuOffersContinueAndNewGameOnceASaveExists()
        {
            StartToMainMenu();
            // The label is fetched once and checked again after returning to the menu, so the
            // second assertion sees the same text component after it has been updated.
            var play = Find("MainMenuScreen/UIB - Play").GetComponentInChildren<TMP_Text>();
            Assert.Equal("PLAY", play.text);
            Assert.False(Visible("MainMenuScreen/UIB - NewGame"));
            UnityHost.Click("UIB - Play");
            // The menu screen is checked only once the level is in progress, so the assertion does
            // not run while the transition is still under way.
            RunUntil(() => GameManager.Instance.levelInProgress);
            Assert.False(Visible("MainMenuScreen"));
            GameManager.Instance.QuitGame();
            RunUntil(() => GameManager.Instance.currentGameState is GameState_MainMenu);
            Assert.Equal("CONTINUE", play.text);
            Assert.True(Visible("MainMenuScreen/UIB - NewGame"));
        }

        [Fact]
        public void LevelSelectShowsTheUnlockedLevelsAndPlaysTheChosenOne()
        {
            StartToMainMenu();
            // The screen is built inactive so that Awake on the components added to it waits until
            // SetActive(true), after the fields below are set.
            var go = new GameObject("LevelSelectScreen");
            go.SetActive(false);
            go.transform.SetParent(MasterCanvas.Instance.transform);
            var element = go.AddComponent<UIElement>();
            element.elementCategory = "Scene0";
            element.elementName = "LevelSelectScreen";
            // Both flags are set so that a hidden screen is also inactive, which is what Visible
            // tests for.
            element.startHidden = element.disableWhenHidden = true;
            var screen = go.AddComponent<LevelSelectScreen>();
            element.OnInAnimationsStart.AddListener(screen.OnScreenShowed);
            // The slots are named Level 1 to Level 3 because both Visible and Click find them by
            // name.
            for (int i = 0; i < 3; i++)
            {
                var slot = new GameObject("Level " + (i + 1));
                slot.transform.SetParent(go.transform);
                slot.AddComponent<Button>();
                slot.AddComponent<Slot>();
            }
            go.SetActive(true);
            // With the maximum unlocked level at 2, Level 1 and Level 2 should show and Level 3
            // should stay hidden.
            PlayerStatusManager.Instance.GetStat("max_unlocked_level").SetValue(2);
            UnityHost.Step();
            screen.Show();
            Assert.True(Visible("LevelSelectScreen/Level 2"));
            Assert.False(Visible("LevelSelectScreen/Level 3"));
            UnityHost.Click("Level 2");
            RunUntil(() => GameManager.Instance.levelInProgress);
            Assert.Equal("2", LevelManager.Instance.currentLevel.levelName);
            LevelManager.Instance.WinLevel();
            // Winning level 2 raises the maximum unlocked level from 2 to 3.
            Assert.Equal(3, PlayerStatusManager.Instance.maxUnlockedLevel);
        }

        [Fact]
        public void ControllerButtonTwoOpensThePausedGameMenuAndClosesItAgain()
        {
            PlayLevel();
            // With pauseTime on, opening the menu should set Time.timeScale to 0, which is
            // asserted below.
            MasterCanvas.Instance.GetScreen<GameMenuScreen>().pauseTime = true;
            var heard = new List<string>();
            foreach (var e in new[] { GameEventType.OnGamePaused, GameEventType.OnGameUnpaused })
            {
                // Each loop pass gets its own e, so the two handlers record different names and
                // the list keeps the order in which they fired.
                EventManager.RegisterEvent(e.ToString(), () => heard.Add(e.ToString()));
            }
            var controller = VRManager.Instance.controllerRight.GetComponent<VRTK_ControllerEvents>();
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            controller.PressButtonTwo();
            Assert.True(Visible("GameMenuScreen"));
            Assert.False(Visible("GameScreen"));
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            controller.PressButtonTwo();
            Assert.True(Visible("GameScreen"));
            Assert.False(Visible("GameMenuScreen"));
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(new[] { "OnGamePaused", "OnGameUnpaused" }, heard);

            // A pause button made anew (as a scene load does) is the only one the controllers reach.
            var pause = GamePauseMenuButton.Instance.gameObject;
            // Object.Destroy takes effect at the end of the frame, so the step is needed before a
            // fresh component is added to the same object.
            Object.Destroy(pause.GetComponent<GamePauseMenuButton>());
            UnityHost.Step();
            pause.AddComponent<GamePauseMenuButton>();
            controller.PressButtonTwo();
            Assert.True(Visible("GameMenuScreen"));
        }

        [Fact]
        public void ApiSpinnerStaysUntilEveryPendingCallIsAnswered()
        {
            StartToMainMenu();
            var ui = UIManager.Instance;
            ui.ShowApiLoadingScreen(APIMethod.GetTitleNews);
            ui.ShowApiLoadingScreen(APIMethod.GetCatalogMain);
            // Two calls are pending at this point, so one answer must leave the spinner up.
            Assert.True(Visible("LoadingScreen/LoadingSmall"));
            BackendManager.Instance.CallbackSuccess(APIMethod.GetTitleNews);
            Assert.True(Visible("LoadingScreen/LoadingSmall"));
            // An error counts as an answer: with both calls answered, the spinner hides.
            BackendManager.Instance.CallbackError(APIMethod.GetCatalogMain);
            Assert.False(Visible("LoadingScreen/LoadingSmall"));
        }

        [Fact]
        public void LoadingFadesTheHeadsetInVRAndUnfadesItAfterTheHide()
        {
            StartToMainMenu();
            var fade = GameManager.Instance.GetComponentInChildren<VRTK_HeadsetFade>();
            // The STEAM setup type puts loading on the VR path, where the headset fades and
            // LoadingBig stays hidden.
            VRManager.Instance.currentSetupType = VRSetupType.STEAM;
            // Two passes check that show and hide can repeat, with the second show fading the
            // headset again after the first unfade.
            for (int i = 0; i < 2; i++)
            {
                UIManager.Instance.ShowLoadingScreen();
                UnityHost.Step();
                Assert.True(fade.IsFaded());
                Assert.False(Visible("LoadingScreen/LoadingBig"));
                UIManager.Instance.HideLoadingScreen();
                // After the hide the fade is still held after 1.9, and it has cleared after a
                // further 2.2.
                UnityHost.Run(1.9f);
                Assert.True(fade.IsFaded());
                UnityHost.Run(2.2f);
                Assert.False(fade.IsFaded());
            }
        }
    }
}
