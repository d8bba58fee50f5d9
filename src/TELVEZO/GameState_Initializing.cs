/*
 * Boots the game by showing the loading screen, listening for backend success callbacks and
 * starting authentication. Once a GenericLogin success arrives it stops listening and fetches
 * title data, news, catalog, store items, player data and inventory in turn. It then moves to the
 * main menu and raises OnInitialized.
 */
namespace TELVEZO
{
    public class GameState_Initializing : BaseGameState
    {
        protected override void ShiftState()
        {
            SingletonInstance<GameManager>.Instance.ChangeGameState<GameState_MainMenu>();
        }

        public override void InitState()
        {
            base.InitState();

            SingletonInstance<UIManager>.Instance.ShowLoadingScreen();
            // Subscribed before Authenticate is called, so a success raised during that call is
            // still handled.
            SingletonInstance<BackendManager>.Instance.OnApiCallbackSuccess += ApiCallbackSuccess;

            // Offline with offline play disallowed, it logs and stops here, leaving the loading
            // screen up and no transition pending.
            if (ConnectionMonitor.NotConnected() && !SingletonInstance<GameData>.Instance.allowOfflinePlay)
            {
                DebugLogger.LogError("Need to be connected to play", GetType().Name);
                return;
            }

            SingletonInstance<BackendManager>.Instance.Authenticate();
        }

        private void ApiCallbackSuccess(APIMethod method, string details)
        {
            // Callbacks for other API methods are ignored, and the handler stays subscribed.
            if (method != APIMethod.GenericLogin)
            {
                return;
            }

            // Unsubscribed first so a later login success cannot start the fetch chain again.
            SingletonInstance<BackendManager>.Instance.OnApiCallbackSuccess -= ApiCallbackSuccess;
            SingletonInstance<UIManager>.Instance.ShowLoadingScreen();

            // Each request starts only inside the previous one's completion callback; if any
            // callback never runs, this state is never left.
            SingletonInstance<BackendManager>.Instance.GetTitleData(() =>
            {
                SingletonInstance<BackendManager>.Instance.GetTitleNews(() =>
                {
                    SingletonInstance<BackendManager>.Instance.GetItemsCatalog(() =>
                    {
                        SingletonInstance<BackendManager>.Instance.GetLocalStoreItems(() =>
                        {
                            SingletonInstance<BackendManager>.Instance.GetAllPlayerData(() =>
                            {
                                SingletonInstance<BackendManager>.Instance.GetPlayerInventory(() =>
                                {
                                    DebugLogger.Log("Initialization Complete");
                                    ShiftState();
                                    EventManager.ExecuteEvent(GameEventType.OnInitialized.ToString());
                                });
                            });
                        });
                    });
                });
            });
        }
    }
}
