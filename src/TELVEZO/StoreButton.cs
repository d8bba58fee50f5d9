/*
 * On click, requests the store named by storeName from the store manager, passing the assigned
 * store screen.
 */
using UnityEngine;
using UnityEngine.UI;

using LitJson;

namespace TELVEZO
{
	public class StoreButton : MonoBehaviour
	{
		public StoreScreen storeScreen;
		public bool hideGameScreen;
		public string storeName = "Default";

		void Start()
		{
			Button button = GetComponent<Button>();
			button.onClick.AddListener(delegate () {
				SingletonInstance<StoreManager>.Instance.RequestStore(storeName, storeScreen);
			});
		}
	}
}
