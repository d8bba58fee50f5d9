using System.Linq;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Singleton parent of the other managers that runs the game's states: it enters GameState_Initializing at
    /// start, keeps one instance of each state and moves between them as the game is played, won, lost or quit.
    /// </summary>
    public class GameManager : SingletonInstance<GameManager>
    {
        /// <summary>
        /// Room event that tells every player of a multiplayer game to start the level it has generated; each player
        /// sends it once its level is built, and the first one to arrive starts the level.
        /// </summary>
        public const int StartLevelRoomEvent = MultiplayerGameEvent.GAME_LOADED;

        public bool isGameMultiplayer;

        protected BaseGameState _currentGameState;
        public BaseGameState currentGameState { get { return _currentGameState; } }
        public bool isGameStarted { get { return _currentGameState && _currentGameState.isPlayingGame; } }
        public bool levelInProgress { get { return _currentGameState && _currentGameState.isPlayingLevel; } }

        void Start()
        {
            var network = SingletonInstance<NetworkManager>.Instance;
            if (network && network.connection)
            {
                network.connection.OnRoomEvent += RoomEvent;
            }
            ChangeGameState<GameState_Initializing>();
        }

        void RoomEvent(int code, string data)
        {
            if (code == StartLevelRoomEvent && isGameMultiplayer && _currentGameState is GameState_PlayingLevel && !levelInProgress)
            {
                GetState<GameState_PlayingLevel>().StartLevel();
            }
        }

        /// <summary>
        /// Returns the GameManager's one instance of the state, added the first time it is asked for.
        /// </summary>
        public static T GetState<T>() where T : BaseGameState
        {
            return Instance.gameObject.GetOrAddComponent<T>();
        }

        public void ChangeGameState<T>() where T : BaseGameState
        {
            ChangeGameState(GetState<T>());
        }

        public void ChangeGameState(BaseGameState state)
        {
            DebugLogger.Log("Change State " + (_currentGameState ? _currentGameState.GetType().Name : "none") + " -> " + state.GetType().Name, GetType().Name);
            if (_currentGameState)
            {
                _currentGameState.FinishState();
            }
            _currentGameState = state;
            state.InitState();
        }

        /// <summary>
        /// Continues the most recent saved game, or starts a new one when there is none.
        /// </summary>
        public void Play()
        {
            SingletonInstance<SaveManager>.Instance.GetSaveSlotsInfo(slots =>
            {
                if (slots.Any(s => s != null))
                {
                    SingletonInstance<SaveManager>.Instance.GetMostRecentSlot(PlayFromSavedSlot);
                }
                else
                {
                    PlayNewGame();
                }
            });
        }

        public void PlayNewGame()
        {
            isGameMultiplayer = false;
            ChangeGameState(GetState<GameState_LoadingGame>().SetParameters(SingletonInstance<SaveManager>.Instance.currentLoadedSlot, true));
        }

        public void PlayFromSavedSlot(int slot)
        {
            isGameMultiplayer = false;
            ChangeGameState(GetState<GameState_LoadingGame>().SetParameters(slot, false));
        }

        public void PlayMultiplayer()
        {
            isGameMultiplayer = true;
            SingletonInstance<NetworkManager>.Instance.PlayMultiplayer();
        }

        /// <summary>
        /// From a game in progress this saves and returns to the main menu; from the main menu it quits the application.
        /// </summary>
        public void QuitGame()
        {
            if (isGameStarted)
            {
                ChangeGameState<GameState_QuitGame>();
            }
            else
            {
                Application.Quit();
            }
        }

        public void WinGame()
        {
            ChangeGameState<GameState_GameComplete>();
        }

        /// <summary>
        /// Ends a lost game (for example when the lives run out) through GameState_GameOver.
        /// </summary>
        public void LoseGame()
        {
            if (isGameStarted)
            {
                ChangeGameState<GameState_GameOver>();
            }
        }
    }
}
