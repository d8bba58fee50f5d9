using System;
using UnityEngine;
using UnityEngine.UI;

namespace TELVEZO
{
  /// <summary>
  /// Auth signup screen.
  /// </summary>
  public class AuthSignupScreen : UIScreen
  {
    /// <summary>
    /// Username input field.
    /// </summary>
    [Header("Sub Settings")]
    public InputField usernameField;

    /// <summary>
    /// Email input field.
    /// </summary>
    public InputField emailField;

    /// <summary>
    /// Password input field 1.
    /// </summary>
    public InputField password1Field;

    /// <summary>
    /// Password input field 2.
    /// </summary>
    public InputField password2Field;

    /// <summary>
    /// Signup / Create Account Button.
    /// </summary>
    public Button signupButton;

    /// <summary>
    /// Override the default signup action.
    /// </summary>
    public Action<string, string, string> processAction;

    void Awake()
    {
      if (signupButton)
      {
        signupButton.onClick.AddListener(() => {
          Process();
        });
      }
    }

    protected override void OnShow()
    {
      // Hide spinner.
      SingletonInstance<UIManager>.Instance.HideLoadingScreen();
    }

    /// <summary>
    /// Clearing the override means each showing of the screen falls back to register-then-login
    /// unless a caller sets it again.
    /// </summary>
    protected override void OnHide()
    {
      // Remove processor when closed.
      processAction = null;
    }

    /// <summary>
    /// Process the form.
    /// </summary>
    public void Process()
    {
      // If fields are null default to an empty string.
      string username = string.Empty;
      // Each value stays empty when its field is missing or blank, so the validators never see
      // null.
      string email = string.Empty;
      string password1 = string.Empty;
      string password2 = string.Empty;

      if (usernameField && !string.IsNullOrEmpty(usernameField.text))
      {
        username = usernameField.text.Trim();
      }
      if (emailField && !string.IsNullOrEmpty(emailField.text))
      {
        email = emailField.text.Trim();
      }
      if (password1Field && !string.IsNullOrEmpty(password1Field.text))
      {
        // Passwords are trimmed too, so leading or trailing spaces never reach validation or the
        // backend.
        password1 = password1Field.text.Trim();
      }
      if (password2Field && !string.IsNullOrEmpty(password2Field.text))
      {
        password2 = password2Field.text.Trim();
      }

      // Validate the account creation fields.
      string validationMessage = string.Empty;
      // Username and email checks run only when their fields exist; a missing field skips its
      // check and sends an empty value.
      if (usernameField && !SingletonInstance<WordValidator>.Instance.ValidateUsername(username, out validationMessage))
      {
        SingletonInstance<UIManager>.Instance.Alert(validationMessage);
        return;
      }
      if (emailField && !SingletonInstance<WordValidator>.Instance.ValidateEmail(email, out validationMessage))
      {
        SingletonInstance<UIManager>.Instance.Alert(validationMessage);
        return;
      }

      // If confirm password field is not available just use 1st password field.
      if (password1Field && password2Field) {
        // With both fields present the two entries are checked against each other; otherwise only
        // the first password is checked on its own.
        if (!SingletonInstance<WordValidator>.Instance.ValidatePassword(password1, password2, out validationMessage))
        {
          SingletonInstance<UIManager>.Instance.Alert(validationMessage);
          return;
        }
      }
      else if(!SingletonInstance<WordValidator>.Instance.ValidatePassword(password1, out validationMessage)) {
        SingletonInstance<UIManager>.Instance.Alert(validationMessage);
        return;
      }

      // Allow overriding the default signup action.
      if (processAction == null)
      {
        // Create account and login with provided email and password.
        SingletonInstance<BackendManager>.Instance.Register(username, email, password1, () => {
          // Login runs only in the callback passed to Register, with the same email and first
          // password.
          SingletonInstance<BackendManager>.Instance.LoginWithEmail(email, password1);
        });
      }
      else {
        // An override receives username, email and first password, and the default register and
        // login calls are skipped.
        processAction(username, email, password1);
      }
    }
  }
}
