/*
 * Calls the backend logout when the button on this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TELVEZO
{
	public class LogoutButton : MonoBehaviour
	{
		void Awake()
		{
			Button button = GetComponent<Button>();
			button.onClick.AddListener(delegate {
				SingletonInstance<BackendManager>.Instance.Logout();
           	});


		}
	}
}
