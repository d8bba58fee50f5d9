/*
 * Announces a won game and saves it. Four seconds after the save completes, it switches to the
 * level-over state with fixed parameters.
 */
using UnityEngine;

namespace TELVEZO {
    public class GameState_GameComplete : BaseGameState {
        protected override void ShiftState() {
            SingletonInstance<GameManager>.Instance.ChangeGameState(
                GameManager.GetState<GameState_LevelOver>().SetParameters(false, 0, true)
            );
        }

        public override void InitState() {
            base.InitState();
            EventManager.ExecuteEvent(GameEventType.OnGameWon.ToString());

            SingletonInstance<SaveManager>.Instance.SaveCurrentGame(() =>
            {
                // The delay starts only once saving has called back.
                ScheduleManager.Schedule(4, () =>
                {
                    this.ShiftState();
                });
            });
        }
    }

}
