using UnityEngine;
using UnityEngine.UI;

namespace TELVEZO
{
  /// <summary>
  /// Lets the user choose between anonymous and Facebook login.
  /// </summary>
  public class AuthModeSelectScreen : UIScreen
  {
    [Header("Sub Settings")]
    /// <summary>
    /// Use the login anonymous button.
    /// </summary>
    public Button playButton;

    /// <summary>
    /// Use the login with facebook button.
    /// </summary>
    public Button facebookLoginButton;

    void Awake()
    {
      // Ensure selecting anonymous login will login anonymously.
      if(playButton) {
        playButton.onClick.AddListener(() => {
          // Hide runs before the login call, so the selection screen is already gone when the
          // backend starts its work.
          Hide();
          // If we are using the Auth Mode Select Screen login anonymously.
          // No menus will be used.
          SingletonInstance<BackendManager>.Instance.LoginAnonymous();
        });
      }

      // Ensure selecting login with facebook will login with facebook.
      if (facebookLoginButton) {
        facebookLoginButton.onClick.AddListener(() => {
          Hide();
          // If we are using the Auth Mode Select Screen login with facebook.
          // No menus will be used, account will be created via FB credentials.
          SingletonInstance<BackendManager>.Instance.LoginWithFacebook();
        });
      }
    }

    protected override void OnShow()
    {
      // The loading screen may still be up from an earlier backend call; this screen needs user
      // input, so it clears it.
      SingletonInstance<UIManager>.Instance.HideLoadingScreen();

      // If no buttons have been assigned, skip the menu and 
      // automatically anonymous login.
      if (!playButton && !facebookLoginButton)
      {
        SingletonInstance<BackendManager>.Instance.LoginAnonymous();
      }
    }
  }
}
