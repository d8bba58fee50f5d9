/*
 * Adds a fixed score to the player's score (a negative one removes points) and can show it as
 * floating text. It can also hook itself to a sibling powerup's collection.
 */
using UnityEngine;

namespace TELVEZO
{
    //adds or remove score
    public class AddScore : MonoBehaviour
    {
        public int score;
        public bool showFloatingText;
        public int floatingTextCategory;
        public bool isOnPowerup;

        private void Awake()
        {
            // Needs a PowerUp on the same object when this flag is set.
            if(isOnPowerup)
                GetComponent<PowerUp>().onCollectedAction.AddListener(DoAction);
        }

        public void DoAction()
        {
            SingletonInstance<PlayerStatusManager>.Instance.score += score;
            if (showFloatingText)
                FloatingTextManager.Instance.ShowFloatingText(floatingTextCategory, transform.position, string.Format("{0}", score));
        }
    }
}
