/*
 * Leaves the main menu for the loading screen and prepares save data. A new game clears the save,
 * resets the tutorial flag and raises OnNewGame before moving on at once. Otherwise the given slot
 * is loaded, and the move to GameState_StartingGame happens in the load callback.
 */
namespace TELVEZO
{
    public class GameState_LoadingGame : BaseGameState
    {
        private int slotNumber = -1;
        private bool restartProgress;

        protected override void ShiftState()
        {
            SingletonInstance<GameManager>.Instance.ChangeGameState<GameState_StartingGame>();
        }

        /// <summary>
        /// Configures the next entry only, since FinishState resets the slot to -1 and newGame to
        /// false.
        /// </summary>
        public BaseGameState SetParameters(int slot = -1, bool newGame = false)
        {
            slotNumber = slot;
            restartProgress = newGame;
            return this;
        }

        public override void InitState()
        {
            base.InitState();

            SingletonInstance<UIManager>.Instance.HideMainMenu();
            SingletonInstance<UIManager>.Instance.ShowLoadingScreen();
            if (restartProgress)
            {
                SingletonInstance<SaveManager>.Instance.ClearSave();
                SingletonInstance<TutorialManager>.Instance.isTutorialFinished = false;
                EventManager.ExecuteEvent(GameEventType.OnNewGame.ToString());
                ShiftState();
            }
            else
            {
                SingletonInstance<SaveManager>.Instance.Load(slotNumber, () => ShiftState());
            }
        }

        public override void FinishState()
        {
            base.FinishState();
            slotNumber = -1;
            restartProgress = false;
        }
    }
}
