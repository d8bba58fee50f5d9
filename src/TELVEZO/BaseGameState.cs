using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Base of the game states: one persistent component each on the GameManager. GameManager calls InitState on
    /// entry and FinishState on exit; the flags tell whether a game and a level are being played.
    /// </summary>
    public class BaseGameState : MonoBehaviour
    {
        protected bool _isPlayingGame;
        protected bool _isPlayingLevel;

        public bool isPlayingGame { get { return _isPlayingGame; } }
        public bool isPlayingLevel { get { return _isPlayingLevel; } }

        public virtual void InitState()
        {
            _isPlayingGame = false;
            _isPlayingLevel = false;
            DebugLogger.Log("Init State", GetType().Name);
        }

        public virtual void FinishState()
        {
        }

        /// <summary>
        /// Moves on to the state that follows this one; a state that never moves on by itself keeps this default.
        /// </summary>
        protected virtual void ShiftState()
        {
        }
    }
}
