/*
 * Drives a button that links or unlinks a login method on the player's account, with the service
 * chosen by type. Awake wires the click handler for that type and subscribes to backend success
 * callbacks. The label is refreshed on enable and after a login or account-info callback, based on
 * the keys in the player's linked login methods. The Facebook branch links or unlinks depending on
 * the current state and sets the label in the completion callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace TELVEZO
{
	public class LinkAccountButton : MonoBehaviour
	{
		public ServiceType type;

		Text text;

		void Awake()
		{
			Button button = GetComponent<Button>();
			text = GetComponentInChildren<Text>();
			// Refreshes the label after login or account info arrives; the subscription is removed
			// in OnDestroy.
			SingletonInstance<BackendManager>.Instance.OnApiCallbackSuccess += HandleApicallbackSuccess;
			// Only the PLAYFAB and FACEBOOK types get a click handler.
			if (type == ServiceType.PLAYFAB) {
				button.onClick.AddListener(LinkPlayFab);
			} else if (type == ServiceType.FACEBOOK) {
				button.onClick.AddListener(ToggleFacbookLink);
			}
		}

		void OnEnable()
		{
			UpdateLinkStatus();
		}

		void OnDestroy()
		{
			if (SingletonInstance<BackendManager>.Instance) {
				SingletonInstance<BackendManager>.Instance.OnApiCallbackSuccess -= HandleApicallbackSuccess;
			}
		}

		void HandleApicallbackSuccess(APIMethod method, string msg = "")
		{
			switch (method) {
				case APIMethod.GenericLogin:
				case APIMethod.GetAccountInfo:
					UpdateLinkStatus();
					break;
				default:

					break;
			}
		}

		void UpdateLinkStatus()
		{
			if (type == ServiceType.PLAYFAB) {	
				// The label changes only when account info exists and has no "Email" entry;
				// otherwise the existing text stays.
				if (SingletonInstance<PlayerManager>.Instance && SingletonInstance<PlayerManager>.Instance.currentPlayerAccountInfo != null && !SingletonInstance<PlayerManager>.Instance.currentPlayerAccountInfo.linkedLoginMethods.ContainsKey("Email")) {
					text.text = "Link Orvelo ID";
				}
			} else if (type == ServiceType.FACEBOOK) {
				if (SingletonInstance<PlayerManager>.Instance && SingletonInstance<PlayerManager>.Instance.currentPlayerAccountInfo != null && SingletonInstance<PlayerManager>.Instance.currentPlayerAccountInfo.linkedLoginMethods.ContainsKey("FacebookInfo")) {
					text.text = "Unlink FB";
				} else {
					text.text = "Link FB";
				}
			}
		}

		void LinkPlayFab()
		{
			// Both click actions need a logged-in player and return without doing anything
			// otherwise.
			if (!SingletonInstance<PlayerManager>.Instance.isLoggedIn) {
				return;
			}

			// Sets what the signup screen does on submit: add a username, email and password to
			// the current account, then hide that screen in the backend's callback.
			SingletonInstance<MasterCanvas>.Instance.GetScreen<AuthSignupScreen>().processAction = delegate (string username, string email, string password) {
				SingletonInstance<BackendManager>.Instance.AddUsernamePassword(username, email, password, delegate {
					SingletonInstance<MasterCanvas>.Instance.HideScreen<AuthSignupScreen>(true);
				});
			};

		}

		void ToggleFacbookLink()
		{
			if (!SingletonInstance<PlayerManager>.Instance.isLoggedIn) {
				return;
			}
			if (SingletonInstance<PlayerManager>.Instance.currentPlayerAccountInfo.linkedLoginMethods.ContainsKey("FacebookInfo")) {
				Action action = delegate {
					text.text = "Link FB";
				};
				SingletonInstance<BackendManager>.Instance.UnlinkFacebook(action);
			} else {
				Action action = delegate {
					text.text = "Unlink FB";
				};	
				SingletonInstance<BackendManager>.Instance.LinkFacebook(action);
			}


		}
	}
}
