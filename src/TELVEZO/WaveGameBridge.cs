/*
 * Connects global EventManager events, registered under their GameEventType names, to the
 * WaveManager singleton: level start, level end, pause and unpause each forward to the matching
 * WaveManager call.
 */
using UnityEngine;

namespace TELVEZO
{
    public class WaveGameBridge : MonoBehaviour
    {

        private void Awake()
        {
            EventManager.RegisterEvent(GameEventType.OnLevelDidStart.ToString(), StartGame);
            EventManager.RegisterEvent(GameEventType.OnLevelDidEnd.ToString(), EndGame);
            EventManager.RegisterEvent(GameEventType.OnGamePaused.ToString(), PauseGame);

            EventManager.RegisterEvent(GameEventType.OnGameUnpaused.ToString(), UnpauseGame);
        }

        /// <summary>
        /// Unregistering with the same names and methods used in Awake keeps the event manager from
        /// calling into a destroyed bridge.
        /// </summary>
        private void OnDestroy()
        {
            EventManager.UnregisterEvent(GameEventType.OnLevelDidStart.ToString(), StartGame);
            EventManager.UnregisterEvent(GameEventType.OnLevelDidEnd.ToString(), EndGame);
            EventManager.UnregisterEvent(GameEventType.OnGamePaused.ToString(), PauseGame);

            EventManager.UnregisterEvent(GameEventType.OnGameUnpaused.ToString(), UnpauseGame);
        }

        public void StartGame()
        {
            // The level to start is read from PlayerStatusManager at the moment the start event
            // arrives.
            SingletonInstance<WaveManager>.Instance.StartGame(SingletonInstance<PlayerStatusManager>.Instance.level);
        }

        public void PauseGame()
        {
            SingletonInstance<WaveManager>.Instance.PauseGame();
        }

        public void UnpauseGame()
        {
            SingletonInstance<WaveManager>.Instance.UnpauseGame();
        }

        public void EndGame()
        {
            SingletonInstance<WaveManager>.Instance.EndGame();
        }
    }

}
