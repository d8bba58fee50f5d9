/*
 * Runs the host-built scene through the game's states and checks events, states, levels, stats and
 * visible screens. The constructor records nine game events in firing order. Tests reach the main
 * menu or a level through inherited helpers, then click buttons or call the level and status
 * managers and wait with RunUntil. A screen counts as visible only while its game object is
 * active.
 */
using System.Collections.Generic;
using System.Linq;
using DoozyUI;
using TELVEZO.Host;
using UnityEngine;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// The game's start and flow through its states, on the scene the example host builds.
    /// </summary>
    public class StartTests : GameTest
    {
        readonly List<string> heard = new List<string>();

        public StartTests()
        {
            foreach (var e in new[] { GameEventType.OnInitialized, GameEventType.OnMainMenu, GameEventType.OnGameDidStart, GameEventType.OnLevelDidStart,
                GameEventType.OnLevelWon, GameEventType.OnLevelLost, GameEventType.OnGameWon, GameEventType.OnGameLost, GameEventType.OnTutorialDidStart })
            {
                // Copied into a local on each pass, so each lambda adds its own event's name.
                var name = e.ToString();
                EventManager.RegisterEvent(name, () => heard.Add(name));
            }
        }

        static GameManager game => GameManager.Instance;
        /// <summary>
        /// GameObject.Find returns only active objects, so a hidden, deactivated screen reads as
        /// not visible.
        /// </summary>
        static bool Visible(string screen) => GameObject.Find("Scene/MasterCanvas/" + screen) != null;

        [Fact]
        public void StartSignsInLoadsTheStartupDataAndShowsTheMainMenu()
        {
            StartToMainMenu();
            // OnMainMenu is expected to fire before OnInitialized, and no other recorded event
            // fires on the way to the menu.
            Assert.Equal(new[] { "OnMainMenu", "OnInitialized" }, heard);
            Assert.True(Visible("MainMenuScreen"));
            Assert.False(Visible("LoadingScreen/LoadingBig"));
        }

        [Fact]
        public void NewGameRunsTheTutorialThenBuildsLevelOneAndPlaysItsWaves()
        {
            Scene.Build();
            // "Step 1" sits directly under the tutorial manager, and the "Boat" section holds its
            // own step. Play is expected to start the tutorial with "Step 1" active and no level
            // running.
            var step = new GameObject("Step 1").AddComponent<TutorialStep>();
            step.transform.SetParent(TutorialManager.Instance.transform);
            var boat = new GameObject("Boat");
            boat.transform.SetParent(TutorialManager.Instance.transform);
            new GameObject("Boat 0").AddComponent<TutorialStep>().transform.SetParent(boat.transform);
            RunUntil(() => game.currentGameState is GameState_MainMenu);
            UnityHost.Click("UIB - Play");
            RunUntil(() => heard.Contains("OnTutorialDidStart"));
            Assert.True(step.gameObject.activeSelf);
            Assert.False(game.levelInProgress);
            // Finishing the tutorial's only step starts the game, which builds level "1".
            TutorialManager.Instance.NextStep();
            RunUntil(() => game.levelInProgress);
            Assert.Equal("1", LevelManager.Instance.currentLevel.levelName);
            Assert.Contains("OnGameDidStart", heard);
            Assert.Contains("OnLevelDidStart", heard);
            Assert.True(Visible("GameScreen"));
            // Waits up to 10 s for the first spawn to appear, then checks that the avatar stands
            // on the level's first starting location.
            RunUntil(() => Object.FindObjectsOfType<RuntimeSpawnInfo>().Any(), 10f);
            Assert.Equal(LevelManager.Instance.currentLevel.startingLocations[0].position, AvatarManager.Instance.currentAvatar.transform.position);
        }

        [Fact]
        public void PlayContinuesTheMostRecentSaveElseStartsANewGame()
        {
            StartToMainMenu();
            UnityHost.Click("UIB - Play");
            RunUntil(() => game.levelInProgress);
            PlayerStatusManager.Instance.completionPercent = 40;
            game.QuitGame();
            RunUntil(() => game.currentGameState is GameState_MainMenu);
            // Play continues the save made by quitting, so the 40 % returns. NewGame starts again
            // from 0.
            UnityHost.Click("UIB - Play");
            RunUntil(() => game.levelInProgress);
            Assert.Equal(40, PlayerStatusManager.Instance.completionPercent);
            game.QuitGame();
            RunUntil(() => game.currentGameState is GameState_MainMenu);
            UnityHost.Click("UIB - NewGame");
            RunUntil(() => game.levelInProgress);
            Assert.Equal(0, PlayerStatusManager.Instance.completionPercent);
        }

        [Fact]
        public void WinningQueuesTheNextLevelAndTheLastLevelWinsTheGame()
        {
            PlayLevel();
            // A win passes through the level-over state and then runs level "2", unlocking it.
            LevelManager.Instance.WinLevel(0);
            Assert.Contains("OnLevelWon", heard);
            Assert.IsType<GameState_LevelOver>(game.currentGameState);
            RunUntil(() => game.levelInProgress);
            Assert.Equal("2", LevelManager.Instance.currentLevel.levelName);
            Assert.Equal(2, PlayerStatusManager.Instance.maxUnlockedLevel);

            // With the level set to 10, the next win is expected to complete the game and then
            // return to the main menu.
            PlayerStatusManager.Instance.level = 10;
            LevelManager.Instance.WinLevel(0);
            Assert.IsType<GameState_GameComplete>(game.currentGameState);
            Assert.Contains("OnGameWon", heard);
            RunUntil(() => game.currentGameState is GameState_MainMenu);
        }

        [Fact]
        public void LosingALevelReplaysItAndLosingTheLastLifeIsGameOver()
        {
            PlayLevel();
            // Zero health loses the level. Lives drop to 2, and the same level "1" is played
            // again.
            PlayerStatusManager.Instance.health = 0;
            Assert.Contains("OnLevelLost", heard);
            Assert.Equal(2, PlayerStatusManager.Instance.lives);
            RunUntil(() => game.levelInProgress);
            Assert.Equal("1", LevelManager.Instance.currentLevel.levelName);

            // With no lives left, the game is over, and it then returns to the main menu.
            PlayerStatusManager.Instance.lives = 0;
            Assert.IsType<GameState_GameOver>(game.currentGameState);
            Assert.Contains("OnGameLost", heard);
            RunUntil(() => game.currentGameState is GameState_MainMenu);
        }

        [Fact]
        public void MoveToLevelGeneratesTheNamedLevelOrElseTheInfiniteOne()
        {
            PlayLevel();
            LevelManager.Instance.MoveToLevel("3");
            RunUntil(() => game.levelInProgress && LevelManager.Instance.currentLevel.levelName == "3");
            // There is no level "7" to build, so the level named "Infinite" is generated instead.
            LevelManager.Instance.MoveToLevel("7");
            RunUntil(() => game.levelInProgress && LevelManager.Instance.currentLevel.levelName == "Infinite");
        }

        [Fact]
        public void QuitFromThePauseMenuSavesAndReturnsToTheMainMenuWhereExitQuits()
        {
            PlayLevel();
            UnityHost.Press("Escape");
            UnityHost.Step();
            UnityHost.Release("Escape");
            Assert.True(Visible("GameMenuScreen"));
            UnityHost.Click("UIB - ExitGame");
            Assert.True(Visible("DialogScreen"));
            UnityHost.Click("UIB - Confirm");
            RunUntil(() => game.currentGameState is GameState_MainMenu);
            // The assertion runs inside the callback, so it checks that slot 0 was filled by the
            // quit.
            SaveManager.Instance.GetSaveSlotsInfo(slots => Assert.NotNull(slots[0]));
            Assert.False(UnityHost.QuitRequested);
            // The same button name in the main menu requests an application quit instead of
            // opening a dialog.
            UnityHost.Click("UIB - ExitGame");
            Assert.True(UnityHost.QuitRequested);
        }
    }
}
