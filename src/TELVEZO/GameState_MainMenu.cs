/*
 * Entering this state shows the main menu and raises OnMainMenu; it requests no further state.
 */
namespace TELVEZO
{
    public class GameState_MainMenu : BaseGameState
    {
        public override void InitState()
        {
            base.InitState();
            SingletonInstance<UIManager>.Instance.ShowMainMenu();
            EventManager.ExecuteEvent(GameEventType.OnMainMenu.ToString());
        }
    }
}
