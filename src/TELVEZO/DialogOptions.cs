using UnityEngine;
using UnityEngine.Events;

namespace TELVEZO
{
  /// <summary>
  /// Text and action of a dialog button.
  /// </summary>
  public class ButtonEventDetails
  {
    public string text;
    public UnityAction action;
  }

  /// <summary>
  /// Dialog button whose action takes the input field value as a number.
  /// </summary>
  public class ButtonEventFloatDetails : ButtonEventDetails
  {
    /// <summary>
    /// This hides the base action field, so the dialog checks for this type first; a plain action
    /// set on the base is never added.
    /// </summary>
    public new UnityAction<float> action;
  }

  /// <summary>
  /// Dialog button whose action takes the input field text.
  /// </summary>
  public class ButtonEventStringDetails : ButtonEventDetails
  {
    /// <summary>
    /// This hides the base action field; the dialog passes the input field text as it stands.
    /// </summary>
    public new UnityAction<string> action;
  }

  public class EventSliderDetails
  {
  }

  /// <summary>
  /// Content of a dialog shown by the dialog screen.
  /// </summary>
  public class DialogOptions
  {
    public string title;
    public string text;
    public string inputPlaceholder;
    public Sprite iconImage;
    public Sprite panelBackgroundImage;
    public ButtonEventDetails confirmButtonDetails;
    public ButtonEventDetails button3Details;
    public ButtonEventDetails button4Details;
    public ButtonEventDetails sliderDetails;
    /// <summary>
    /// Deny is the only button with a default, so a dialog shows a "No" button unless this is set
    /// to null.
    /// </summary>
    public ButtonEventDetails denyButtonDetails = new ButtonEventDetails() { text = "No" };
  }
}
