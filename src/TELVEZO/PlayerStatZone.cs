/*
 * Switches a named stat's drain, recovery or pause while a collider tagged Player is inside this
 * trigger, reverses the change on exit, then fires the matching UnityEvent. The stat is looked up
 * by name in PlayerStatusManager on every change.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TELVEZO
{
	public class PlayerStatZone : MonoBehaviour
	{
        // A Specific Copy of the Stat we are interested in.
        public PlayerStat playerStat;
		public string statName = string.Empty;
        public StringDefinition statNameStringDefinition;

        // The Type of Zone : Start/Stop Deplete/Recover, Pause Deplete/Recover
		public PlayerStatZoneType type;
        public UnityEvent OnEnter;
        public UnityEvent OnExit;

		protected void Awake()
		{
			// At runtime a linked stat's name replaces any statName already set, including one
			// taken from a string definition.
			if (playerStat)
            {
                statName = playerStat.statName;
            }
		}
		void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Player"))
            {
                ChangeStat(false);
                if (OnEnter != null)
                    OnEnter.Invoke();
            }
		}
		void OnTriggerExit(Collider other)
		{
			if (other.CompareTag("Player"))
            {
                ChangeStat(true);
                if (OnExit != null)
                    OnExit.Invoke();
            }
        }
		
		void ChangeStat(bool revert)
		{

			// revert is false on enter and true on exit. StartDecrement turns depletion on when
			// entering and off when leaving, and StopDecrement does the opposite. The increment
			// cases do the same for recovery.
			switch(type)
			{
                case PlayerStatZoneType.StartDecrement:
                    SingletonInstance<PlayerStatusManager>.Instance.GetStat(statName).depleteOverTime = !revert;
					break;
                case PlayerStatZoneType.StartIncrement:
                    SingletonInstance<PlayerStatusManager>.Instance.GetStat(statName).recoverOverTime = !revert;
                    break;
                case PlayerStatZoneType.StopDecrement:
                    SingletonInstance<PlayerStatusManager>.Instance.GetStat(statName).depleteOverTime = revert;
                    break;
                case PlayerStatZoneType.StopIncrement:
                    SingletonInstance<PlayerStatusManager>.Instance.GetStat(statName).recoverOverTime = revert;
                    break;
                case PlayerStatZoneType.Pause:
                    // Exit always resumes, even if the stat was already paused before the player
                    // entered.
                    if (revert)
                        SingletonInstance<PlayerStatusManager>.Instance.GetStat(statName).ResumeTimeChange();
                    else
                        SingletonInstance<PlayerStatusManager>.Instance.GetStat(statName).PauseTimeChange();
					break;
			}            
		}

        void OnValidate()
        {
            if (playerStat)
            {
                statName = playerStat.statName;
            }

            // In the editor the string definition wins when both are set, because it is applied
            // last.
            if (statNameStringDefinition)
            {
                statName = statNameStringDefinition.stringValue;
            }
        }
    }
}
