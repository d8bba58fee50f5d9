/*
 * Handles a lost game: raises OnGameLost, hides the game screen, optionally deletes the current
 * save, then schedules ShiftState with a delay of 4 so the level-over state runs in game-ending
 * mode.
 */
namespace TELVEZO
{
    public class GameState_GameOver : BaseGameState
    {
        public bool deleteSavedGameOnGameOver;

        protected override void ShiftState()
        {
            // The arguments mean no restart, zero delay and no save, so GameState_LevelOver moves
            // on to GameState_EndingGame.
            SingletonInstance<GameManager>.Instance.ChangeGameState(GameManager.GetState<GameState_LevelOver>().SetParameters(false, 0, false));
        }

        public override void InitState()
        {
            base.InitState();
            EventManager.ExecuteEvent(GameEventType.OnGameLost.ToString());
            SingletonInstance<UIManager>.Instance.HideGameScreen();

            if (deleteSavedGameOnGameOver)
            {
                SingletonInstance<SaveManager>.Instance.DeleteCurrentSave(() =>
                {
                    ScheduleManager.Schedule(4, () => { ShiftState(); });
                });
            }
            else
            {
                ScheduleManager.Schedule(4, () => { ShiftState(); });
            }
        }
    }
}
