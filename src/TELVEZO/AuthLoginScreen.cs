/*
 * Reads login details from optional input fields, checks them and starts a backend login. The
 * login button calls Process. Process trims each filled field and checks the username or email,
 * then the password, through WordValidator. It alerts the first failure and stops there. If a
 * username field is assigned, the username login is used; otherwise the email login is used. So
 * which login the screen performs depends on which fields the prefab wires up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TELVEZO
{
	public class AuthLoginScreen : UIScreen
	{
		[Header("Sub Settings")]
		public InputField usernameField;
		public InputField emailField;
		public InputField password1Field;

		public Button loginButton;


		void Awake()
		{
			if (loginButton) {
				loginButton.onClick.AddListener(delegate {
					Process();
				});
			}

		}

		/// <summary>
		/// Clears the loading overlay once this screen appears.
		/// </summary>
		protected override void OnShow()
		{
			SingletonInstance<UIManager>.Instance.HideLoadingScreen();
		}

		public void Process()
		{
			string username = string.Empty;
			string email = string.Empty;
			string pw1 = string.Empty;



			// A missing or empty field leaves its value as string.Empty, so the validators never
			// receive null.
			if (usernameField  && !string.IsNullOrEmpty(usernameField.text)) {
				username = usernameField.text.Trim();
			}

			if (emailField && !string.IsNullOrEmpty(emailField.text)) {
				email = emailField.text.Trim();
			}

			if (password1Field && !string.IsNullOrEmpty(password1Field.text)) {
				pw1 = password1Field.text.Trim();
			}

			string errorMsg = string.Empty;
			// errorMsg is shared by all three checks, and each validator call sets it before the
			// alert that follows.
			if (usernameField && !SingletonInstance<WordValidator>.Instance.ValidateUsername(username, out errorMsg)) {
				SingletonInstance<UIManager>.Instance.Alert(errorMsg);
				return;
			}
			if (emailField && !SingletonInstance<WordValidator>.Instance.ValidateEmail(email, out errorMsg)) {
				SingletonInstance<UIManager>.Instance.Alert(errorMsg);
				return;
			}
			if (!SingletonInstance<WordValidator>.Instance.ValidatePassword(pw1, out errorMsg)) {
				SingletonInstance<UIManager>.Instance.Alert(errorMsg);
				return;
			}

			if (usernameField) {
				SingletonInstance<BackendManager>.Instance.LoginWithUsername(username, pw1);
			} else {
				SingletonInstance<BackendManager>.Instance.LoginWithEmail(email, pw1);
			}
		}
	}
}
