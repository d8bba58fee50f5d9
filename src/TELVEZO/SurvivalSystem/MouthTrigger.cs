using UnityEngine;
namespace TELVEZO.SurvivalSystem
{
	public class MouthTrigger : MonoBehaviour
	{
		public string waterTag = "Water";


		void OnTriggerEnter(Collider other)
		{
			// Nothing is consumed or drunk outside a running level.
			if (!SingletonInstance<GameManager>.Instance.levelInProgress) { return; }

			IConsumable consumable = other.GetComponent<IConsumable>();
			if (consumable != null) {
				DebugLogger.Log("Mouth Enter" + other.name + " Consumable " + consumable, GetType().Name);
				consumable.Consume();
				// Food feeds the player by its nutrition (cooked more, rotten less), as water below quenches thirst.
				SingletonInstance<PlayerStatusManager>.Instance.GetStat(PlayerStatDefinitions.satiety).value += 25 * consumable.nutritionModifier;
			}

			// Water is checked separately, so a tagged object that is also consumable does both.
			if (other.CompareTag(waterTag)) {

				 // Each entry of a water collider adds a flat 25 hydration.
				 SingletonInstance<PlayerStatusManager>.Instance.GetStat("Hydration").value += 25;
			}
		}
	}
}
