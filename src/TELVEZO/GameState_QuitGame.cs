/*
 * Quitting hides the game screen and saves the current game. Only when the save completes does it
 * move to level-over, set for no restart, zero delay and no further save.
 */
namespace TELVEZO
{
    public class GameState_QuitGame : BaseGameState
    {
        protected override void ShiftState()
        {
            SingletonInstance<GameManager>.Instance.ChangeGameState(GameManager.GetState<GameState_LevelOver>().SetParameters(false, 0, false));
        }

        public override void InitState()
        {
            base.InitState();
            SingletonInstance<UIManager>.Instance.HideGameScreen();
            SingletonInstance<SaveManager>.Instance.SaveCurrentGame(ShiftState);
        }
    }
}
