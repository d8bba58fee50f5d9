/*
 * Holds one named player value clamped between minValue and maxValue, with optional per-frame
 * drain and recovery while a level runs, and announces changes through EventManager under names
 * derived from statName. Writes through value are dropped outside a level and raise the change
 * event. SetValue and DeserializeValue write actualValue directly, which skips that check and
 * raises only the view event. StartLevel records the value that sets the drain and recovery rate.
 */
using System;
using UnityEngine;

namespace TELVEZO
{
    [Serializable]
    public class SavableStatData
    {
        public string name;
        public float value;
        public float startingValue;
    }

    public class PlayerStat : MonoBehaviour
    {
        // Attribute to reference Stat String in StringDefinitions.
        public StringDefinition statNameStringDefinition;

        // Game Design Variables
        public string statName = string.Empty;
        public string displayValue = string.Empty;

        // Behavioural Options.
        public bool resetOnGameStart = true;
        public bool resetOnLevelStart = true;
        public float minValue = 0;
        public bool depleteOverTime;
        public bool recoverOverTime;

        // Value Limits.
        public float maxValue = 1f;
        public float startingValue = 1f;

        // Time it takes for a stat to Deplete / Recover.
        public float depletionTime = 240;
        public float recoveryTime = 240;

        // The Actual Value.
        [SerializeField]
        protected float _value;
        /// <summary>
        /// This is what resets and Replenish restore. ResetStartingValue sets it to startingValue,
        /// but the increment, decrement and set methods can move it away from startingValue.
        /// </summary>
        protected float _currentStartingValue = 1f;
        /// <summary>
        /// Holds the value captured at StartLevel and stays zero until then, so Deplete and Recover
        /// change nothing before the first StartLevel.
        /// </summary>
        protected float depleteValueMax;

        // Flags
        protected bool _pauseTimeChange;

        // Event Names.
        protected string _onResetEventName;
        protected string _onChangeEventName;
        protected string _onChangeViewValueEventName;
        protected string _onChangeViewStateEventName;

        // Interface
        public virtual float currentStartingValue
        {
            get { return _currentStartingValue; }
            set { _currentStartingValue = value; }
        }

        protected virtual float actualValue
        {
            get { return _value; }
            // Every write is clamped, so with minValue 0 and maxValue 1, writing 1.3 stores 1 and
            // writing -0.2 stores 0. The view event then fires even if the stored value did not
            // change.
            set { _value = value;

                if (_value < minValue)
                    _value = minValue;

                if (_value > maxValue)
                    _value = maxValue;

                EventManager.ExecuteEvent(onChangeViewValueEventName, this);
            }
        }
        public float value
        {
            get { return actualValue; }
            // Outside a level the assignment is dropped entirely, so Increment, Decrement,
            // Deplete, Recover, Replenish, Drain and the boolValue setter then do nothing.
            set { if (!SingletonInstance<GameManager>.Instance.levelInProgress)
                    return;

                actualValue = value; 
                EventManager.ExecuteEvent(onChangeEventName, this); 
            }
        }
        // Returns Value converted to Int.
        public int intValue { get { return (int)actualValue; } }
        // Returns Value converted to Percent.
        public float percentValue { get { return actualValue / maxValue; } }
        // Returns Value True if its >= 1, False if < 1;
        public bool boolValue {
            // intValue truncates, so 0.9 reads as false and 1.0 or more as true.
            get { if (intValue >= 1)
                    return true;
                return false; } set { if (value) { this.value = 1; } else { this.value = 0; } }   }

        public bool pauseTimeChange { get { return _pauseTimeChange; } }

        // Event Name Getters.
        public string onResetEventName
        {
            // Each event name is built from statName on first use and cached, so renaming the stat
            // afterwards leaves the names already built unchanged.
            get { if (string.IsNullOrEmpty(_onResetEventName))
                    _onResetEventName = EventNameHelper.GetStatResetEventName(statName); return _onResetEventName; }
        }
        public string onChangeEventName
        {
            get
            {
                if (string.IsNullOrEmpty(_onChangeEventName))
                    _onChangeEventName = EventNameHelper.GetStatChangeEventName(statName);
                return _onChangeEventName;
            }
        }
        public string onChangeViewValueEventName
        {
            get
            {
                if (string.IsNullOrEmpty(_onChangeViewValueEventName))
                    _onChangeViewValueEventName = EventNameHelper.GetStatChangeViewValueEventName(statName);
                return _onChangeViewValueEventName;
            }
        }
        public string onChangeViewStateEventName
        {
            get
            {
                if (string.IsNullOrEmpty(_onChangeViewStateEventName))
                    _onChangeViewStateEventName = EventNameHelper.GetStatChangeViewStateEventName(statName);
                return _onChangeViewStateEventName;
            }
        }

                
        protected virtual void Awake()
        {
            ResetStartingValue();
            // This goes through the level check, so it only takes effect if a level is already
            // running. Start's ResetValue sets the value regardless.
            value = startingValue;
        }

        protected virtual void Start()
        {
            /// Register Default Level Reset Events.
            EventManager.RegisterEvent(GameEventType.OnNewGame.ToString(), ResetStat);
            // ResetStat is registered for both a new game and game end, and each time restores the
            // starting value and the current value.
            EventManager.RegisterEvent(GameEventType.OnGameDidEnd.ToString(), ResetStat);
            ResetValue(); // Initial Show of the Values.
        }

        public virtual void Update()
        {
            if (!SingletonInstance<GameManager>.Instance.levelInProgress || pauseTimeChange)
                return;

            if (depleteOverTime)
                Deplete();
            if (recoverOverTime)
                Recover();
        }

        // Sets Value directly.
        public void SetValue(float val)
        {
            DebugLogger.Log(statName + " : Set Value : " + val, GetType().Name);
            actualValue = val;
        }

        // Called by the GameManager for Reset on Game Start.
        public void StarGame()
        {
            ResumeTimeChange();
            if (resetOnGameStart)
                 ResetStat();
        }

        // Called by the GameManager for Reset on Level Start.
        public void StartLevel()
        {
            if (resetOnLevelStart)            
                ResetValue();
            // Captured after any reset, this is the amount Deplete removes over depletionTime.
            depleteValueMax = value;
        }

        public void PauseTimeChange()
        {
            _pauseTimeChange = true;
        }
        public void ResumeTimeChange()
        {
            _pauseTimeChange = false;
        }

        public void ResetStat()
        {
            ResetStartingValue();
            ResetValue();
        }

        protected void ResetValue()
        {
            // Writes past the level check, then raises the reset and change events so listeners
            // refresh even between levels.
            actualValue = currentStartingValue;
            EventManager.ExecuteEvent(onResetEventName, this);
            EventManager.ExecuteEvent(onChangeEventName, this);
        }
        public void Deplete()
        {
            // With depleteValueMax 1 and depletionTime 240, each second removes 1/240 (about
            // 0.0042), so a full stat empties in 240 seconds at any frame rate. Recover uses
            // recoveryTime the same way.
            value -= (depleteValueMax / depletionTime) * Time.deltaTime;
        }
        public void Recover()
        {
            value += (depleteValueMax / recoveryTime) * Time.deltaTime;
        }
        public void Increment(float val = 1)
        {
            value += val;
        }
        public void Decrement(float val = 1)
        {
            value -= val;
        }
        public void IncrementStartingValue(float val = 1)
        {
            // The starting value is not clamped here; only the value it is later copied into is.
            currentStartingValue += val;
        }
        public void DecrementStartingValue(float val = 1)
        {
            currentStartingValue -= val;
        }
        public void SetStartingValue(float newStartingValue)
        {
            currentStartingValue = newStartingValue;
        }
        public void ResetStartingValue()
        {
            currentStartingValue = startingValue;
        }
        public void Replenish()
        {
            value = currentStartingValue;
        }
        public void Drain()
        {
            value = 0f;
        }
        public void ShowStatView(bool show)
        {
            EventManager.ExecuteEvent(onChangeViewStateEventName, show);
        }

        public SavableStatData SerializeValue()
        {
            return new SavableStatData() { name = statName, value = this.value, startingValue = this.currentStartingValue };
        }

        public void DeserializeValue(SavableStatData data)
        {
            this.actualValue = data.value;
            // data.name is not read here.
            this.currentStartingValue = data.startingValue;
        }

        // Refresh Stat Name.
        void OnValidate()
        {
            if (statNameStringDefinition)
            {
                statName = statNameStringDefinition.stringValue;
            }

            // Runs in the editor when inspector values change. A string definition overrides the
            // typed statName, and the object is renamed to match.
            gameObject.name = string.Format("Stat::{0}", statName);
        }
    }
}
