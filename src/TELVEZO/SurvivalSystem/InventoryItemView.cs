using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TELVEZO.SurvivalSystem
{
    /// <summary>
    /// Shows how many of one item the player's inventory holds.
    /// </summary>
    public class InventoryItemView : MonoBehaviour
    {
        public string itemId;
        public Text countText;

        public void UpdateCount()
        {
            countText.text = SingletonInstance<GameData>.Instance.inventory.items.Count(i => i.itemId == itemId).ToString();
        }
    }
}
