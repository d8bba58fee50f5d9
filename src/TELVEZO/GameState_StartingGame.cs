/*
 * Starts a game session by marking the game as playing and showing the loading screen. The
 * tutorial runs first unless it is finished or the game is multiplayer. StartGame then restores
 * the saved player position and stats, starts each stat, raises OnGameWillStart and
 * OnGameDidStart, and moves to GameState_PlayingLevel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    public class GameState_StartingGame : BaseGameState
    {
        protected override void ShiftState()
        {
            SingletonInstance<GameManager>.Instance.ChangeGameState<GameState_PlayingLevel>();
        }

        /// <summary>
        /// Lets other code set the shared level-playing flag directly.
        /// </summary>
        public void SetPlayingLevelState(bool playing)
        {
            _isPlayingLevel = playing;
        }

        public override void InitState()
        {
            base.InitState();
            _isPlayingGame = true;
            SingletonInstance<UIManager>.Instance.ShowLoadingScreen();

            if (SingletonInstance<TutorialManager>.Instance.isTutorialFinished || SingletonInstance<GameManager>.Instance.isGameMultiplayer)
            {
                StartGame();
            }
            else
            {
                SingletonInstance<TutorialManager>.Instance.StartTutorial(() => { StartGame(); });
            }
        }

        private void StartGame()
        {
            EventManager.ExecuteEvent(GameEventType.OnGameWillStart.ToString());

            // A null result means no saved position, so no start location is handed to
            // AvatarManager.
            var playerPosData = SingletonInstance<SaveManager>.Instance.currentSaveGame.Get<SavableTransformData>("playerPos");
            if (playerPosData != null)
            {
                // A new GameObject serves as the start marker; PlayingLevel.StartLevel later calls
                // ClearLoadedStartingLocation.
                GameObject loadedLocation = new GameObject("LoadedPlayerStartLocation");
                // Raised one unit on Y, so a saved (3, 0, 5) gives (3, 1, 5).
                loadedLocation.transform.position = playerPosData.pos + new Vector3(0, 1, 0);
                SingletonInstance<AvatarManager>.Instance.SetLoadedStartingLocation(loadedLocation.transform);
            }

            var loadedStats = SingletonInstance<SaveManager>.Instance.currentSaveGame.Get<List<SavableStatData>>("stats");
            DebugLogger.Log("Start Game: Loaded Stats: " + (loadedStats != null), GetType().Name);
            if (loadedStats != null)
            {
                loadedStats.ForEach(s =>
                {
                    // Each saved entry is matched to a live stat by name, and its value is
                    // deserialized into that stat.
                    SingletonInstance<PlayerStatusManager>.Instance.GetStat(s.name).DeserializeValue(s);
                });
            }

            // Runs for every stat, including stats with no saved entry.
            SingletonInstance<PlayerStatusManager>.Instance.allStats.ForEach(s =>
            {
                s.StarGame();
            });

            EventManager.ExecuteEvent(GameEventType.OnGameDidStart.ToString());
            ShiftState();
        }
    }
}
