/*
 * Locks the cursor and resumes time when the game view shows, and unlocks the cursor when it
 * hides.
 */
namespace TELVEZO
{
  public class GameScreen : UIScreen
  {
    protected override void OnShow()
    {
      SingletonInstance<UIManager>.Instance.EnableCursorLock();

      SingletonInstance<UIManager>.Instance.UnpauseTime();
    }

    protected override void OnHide()
    {
      SingletonInstance<UIManager>.Instance.DisableCursorLock();
    }
  }
}
