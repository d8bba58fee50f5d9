/*
 * A powerup that adds valueChange to one named player stat when collected and subtracts the same
 * amount when it expires, so a timed boost is undone. The stat name "none" turns off both steps.
 */
using UnityEngine;

namespace TELVEZO
{
    //class to add stat changes based on the powerup
    public class PowerUpStat : PowerUp
    {
        public StringDefinition statNameStringDefinition;
        public string statName = string.Empty;
        public float valueChange;

        protected override void OnCollected()
        {
            base.OnCollected();
            if (statName == "none")
                return;

            PlayerStat stat = SingletonInstance<PlayerStatusManager>.Instance.GetStat(statName);

            // During a level the value is written directly; otherwise it goes through SetValue.
            if (SingletonInstance<GameManager>.Instance.levelInProgress)
                stat.value += valueChange;
            else
                stat.SetValue(stat.value + valueChange);
        }

        protected override void OnExpired()
        {
            base.OnExpired();
            print("Expired " + name);
            if (statName == "none")
                return;

            PlayerStat stat = SingletonInstance<PlayerStatusManager>.Instance.GetStat(statName);

            if (SingletonInstance<GameManager>.Instance.levelInProgress)
                stat.value -= valueChange;
            else
                stat.SetValue(stat.value - valueChange);
        }

        protected override void OnValidate()
        {
            base.OnValidate();
            if (statNameStringDefinition)
                statName = statNameStringDefinition.stringValue;

            // Example: stat speed with change -2.5 appends "_speed-2.5", after the base class may
            // have renamed the object to Powerup_ plus its name.
            string changeValStr = string.Format("_{0}{1}{2}", statName, valueChange < 0 ? "-" : "+", Mathf.Abs(valueChange));
            // Appended once, so repeated validations do not add it again.
            if (!name.EndsWith(changeValStr))
                name += changeValStr;
        }

        private void Reset()
        {
            // Unity calls Reset when the component is added or reset, so new instances start with
            // no stat effect.
            statName = "none";
        }
    }
}
