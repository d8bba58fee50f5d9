/*
 * Collects the PowerUp on the same object when the reaction starts; it defines no stop behaviour.
 */
using UnityEngine;

namespace TELVEZO
{
    public class ReactionCollectPowerup : Reaction
    {
        PowerUp powerUp;
        protected override void Awake()
        {
            base.Awake();

            powerUp = GetComponent<PowerUp>();
        }

        protected override void StartReaction()
        {
            powerUp.Collect();
        }
    }
}
