/*
 * Tells the LevelManager the level is won, passing endDelay. This happens when called directly or,
 * with isOnPowerup set, when a sibling PowerUp is collected.
 */
using UnityEngine;

namespace TELVEZO
{
    //called when the level is won
    public class WinLevel : MonoBehaviour
    {
        public float endDelay = 2;
        public bool isOnPowerup;

        private void Awake()
        {
            if (isOnPowerup)
                GetComponent<PowerUp>().onCollectedAction.AddListener(DoAction);
        }

        public void DoAction()
        {
            SingletonInstance<LevelManager>.Instance.WinLevel(endDelay);
        }
    }
}
