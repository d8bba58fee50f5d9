using UnityEngine;
using UnityEngine.UI;

namespace TELVEZO
{
  /// <summary>
  /// Auth Reset Password Screen.
  /// </summary>
  public class AuthResetPasswordScreen : UIScreen
  {
    /// <summary>
    /// Email input field. Required
    /// </summary>
    public InputField emailField;

    /// <summary>
    /// Reset Password Button. Required
    /// </summary>
    public Button resetPasswordButton;

    void Awake()
    {
      if (resetPasswordButton)
      {
        resetPasswordButton.onClick.AddListener(() => {
          Process();
        });
      }
    }

    /// <summary>
    /// Processes the form.
    /// </summary>
    public void Process()
    {
      // An absent field or empty text gives an empty string, so the validator decides the message
      // instead of a null reaching it.
      string email = string.Empty;
      if (emailField && !string.IsNullOrEmpty( emailField.text) )
      {
        email = emailField.text.Trim();
      }

      string validationMessage = string.Empty;
      // Nothing is sent unless the validator accepts the trimmed address; its message is shown as
      // an alert.
      if (!SingletonInstance<WordValidator>.Instance.ValidateEmail(email, out validationMessage))
      {
        SingletonInstance<UIManager>.Instance.Alert(validationMessage);
        return;
      }

      SingletonInstance<BackendManager>.Instance.SendRecoveryEmail(email);
    }
  }
}
