/*
 * When OnLevelWillStart is raised, tells an inspector bool event whether the player's current
 * level equals level.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace TELVEZO
{
    [Serializable]
    public class OnLevelWillStart : UnityEvent<bool>
    {
    }

    public class LevelWillStartEventListener : MonoBehaviour
    {
        public int level;
        public OnLevelWillStart action;


        protected virtual void Awake()
        {
            EventManager.RegisterEvent(GameEventType.OnLevelWillStart.ToString(), ExecuteEvent);
        }


        void ExecuteEvent()
        {
            if (action != null)
            {
                // Example: with level 3, a current level of 3 passes true and 4 passes false.
                action.Invoke(SingletonInstance<PlayerStatusManager>.Instance.level == level);
            }
        }
    }
}
