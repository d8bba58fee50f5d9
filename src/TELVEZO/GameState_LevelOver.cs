/*
 * Ends a level by raising OnLevelWillEnd and OnLevelDidEnd and marking the game as playing but the
 * level as not. It optionally saves, then schedules ShiftState, which either restarts the level or
 * ends the game. Values set through SetParameters last for one entry only, since FinishState
 * restores the defaults.
 */
namespace TELVEZO
{
    public class GameState_LevelOver : BaseGameState
    {
        private float restartDelay = -1;
        private bool restartLevel = true;
        private bool saveProgress = true;
        /// <summary>
        /// When false, nothing here schedules the transition, and it waits for RestartLevel.
        /// </summary>
        public bool autoEndLevel = true;

        protected override void ShiftState()
        {
            if (restartLevel)
            {
                SingletonInstance<GameManager>.Instance.ChangeGameState<GameState_PlayingLevel>();
            }
            else
            {
                SingletonInstance<GameManager>.Instance.ChangeGameState<GameState_EndingGame>();
            }
        }

        /// <summary>
        /// Returns this so callers can pass the configured state straight to ChangeGameState;
        /// GameOver and QuitGame pass (false, 0, false).
        /// </summary>
        public BaseGameState SetParameters(bool restart = true, float delay = 0, bool save = true)
        {
            restartLevel = restart;
            restartDelay = delay;
            saveProgress = save;
            return this;
        }

        public override void InitState()
        {
            base.InitState();
            EventManager.ExecuteEvent(GameEventType.OnLevelWillEnd.ToString());
            _isPlayingGame = true;
            _isPlayingLevel = false;

            EventManager.ExecuteEvent(GameEventType.OnLevelDidEnd.ToString());

            if (saveProgress)
            {
                SingletonInstance<SaveManager>.Instance.SaveCurrentGame(() =>
                {
                    if (autoEndLevel)
                    {
                        // Scheduled only from the save's completion callback.
                        ScheduleManager.Schedule(restartDelay, ShiftState);
                    }
                });
            }
            else if (autoEndLevel)
            {
                ScheduleManager.Schedule(restartDelay, ShiftState);
            }
        }

        public override void FinishState()
        {
            base.FinishState();
            // Restores the defaults: a delay of -1, restart and save.
            restartDelay = -1;
            restartLevel = true;
            saveProgress = true;
        }

        public void RestartLevel()
        {
            ShiftState();
        }
    }
}
