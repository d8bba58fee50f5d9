/*
 * A UI screen whose show and hide hooks do nothing.
 */
namespace TELVEZO
{
  public class FriendsScreen : UIScreen
  {
    protected override void OnShow()
    {
    }

    protected override void OnHide()
    {
    }
  }
}
