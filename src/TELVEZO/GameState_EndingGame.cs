/*
 * Ends a game session: announces the end, unpauses time, hides the gameplay UI and shows loading,
 * then saves player data. After the save it tears down the level and network room and moves the
 * player before switching to the main menu.
 */
using UnityEngine;

namespace TELVEZO {
    public class GameState_EndingGame : BaseGameState {
        protected override void ShiftState() {
            SingletonInstance<GameManager>.Instance.ChangeGameState<GameState_MainMenu>();

        }

        public override void InitState() {
            base.InitState();

            EventManager.ExecuteEvent(GameEventType.OnGameWillEnd.ToString());
            SingletonInstance<UIManager>.Instance.UnpauseTime();
            SingletonInstance<PlayerStatusManager>.Instance.HideStatViews();
            
            SingletonInstance<UIManager>.Instance.HideGameScreen();
            SingletonInstance<UIManager>.Instance.ShowLoadingScreen();

            //save data
            SingletonInstance<BackendManager>.Instance.SaveAllPlayerData(() =>
            {
                // These run 0.1 seconds after the save callback, and the one-second step runs
                // later, so cleanup and leaving the room come before the end event fires.
                ScheduleManager.Schedule(0.1f, SingletonInstance<LevelManager>.Instance.CleanupLevel);
                ScheduleManager.Schedule(0.1f, SingletonInstance<NetworkManager>.Instance.LeaveRoom);
                ScheduleManager.Schedule(1, () =>
                {
                    SingletonInstance<LevelManager>.Instance.SetlevelName(string.Empty);
                    SingletonInstance<AvatarManager>.Instance.HideAvatar();
                    
                    EventManager.ExecuteEvent(GameEventType.OnGameDidEnd.ToString());
                    SingletonInstance<AvatarManager>.Instance.MovePlayerToLoadingLocation(ShiftState);
                });

            });
        }
    }
}
