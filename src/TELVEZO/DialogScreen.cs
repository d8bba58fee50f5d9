using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TELVEZO
{
  /// <summary>
  /// Dialog screen showing a title, text, an optional icon and input,
  /// and up to three buttons configured by DialogOptions.
  /// </summary>
  public class DialogScreen : UIScreen
  {
    /// <summary>
    /// Title text of the dialog.
    /// </summary>
    [Header("Sub Settings")]
    public GameObject titleText;

    /// <summary>
    /// Only text used if title is not present.
    /// </summary>
    public GameObject mainText;

    /// <summary>
    /// Optional icon displayed in the dialog.
    /// </summary>
    public Image iconImage;

    /// <summary>
    /// Optional input field.
    /// </summary>
    public InputField inputField;

    /// <summary>
    /// Confirm button.
    /// </summary>
    public Button confirmButton;

    /// <summary>
    /// Deny Button.
    /// </summary>
    public Button denyButton;

    /// <summary>
    /// Other button.
    /// </summary>
    public Button button3;

    /// <summary>
    /// Shows the dialog. Every shown button hides the dialog when pressed.
    /// </summary>
    /// <param name="requestedDialogOptions">Dialog options.</param>
    public void ShowDialog(DialogOptions requestedDialogOptions)
    {
      // Reset visible compoments.
      if (titleText) {
        // Every part is hidden first, so nothing from an earlier dialog stays visible when this
        // one leaves it unset.
        titleText.gameObject.SetActive(false);
      }

      // mainText and confirmButton have no null checks and must be assigned.
      mainText.gameObject.SetActive(false);

      if (iconImage) {
        iconImage.gameObject.SetActive(false);
      }

      if (inputField) {
        inputField.gameObject.SetActive(false);
      }

      confirmButton.gameObject.SetActive(false);

      if (denyButton) {
        denyButton.gameObject.SetActive(false);
      }

      if (button3) {
        button3.gameObject.SetActive(false);
      }

      if (titleText && !string.IsNullOrEmpty(requestedDialogOptions.title) )
      {
        if (titleText.GetComponent<TMP_Text>())
        {
          titleText.GetComponent<TMP_Text>().text = requestedDialogOptions.title;
        }
        else
        {
          titleText.GetComponent<Text>().text = requestedDialogOptions.title;
        }

        titleText.gameObject.SetActive(true);
      }

      // Either a TextMesh Pro or a legacy Text component is accepted; if there is neither, the
      // fallback throws.
      if (mainText.GetComponent<TMP_Text>())
      {
        mainText.GetComponent<TMP_Text>().text = requestedDialogOptions.text;
      }
      else
      {
        mainText.GetComponent<Text>().text = requestedDialogOptions.text;
      }

      mainText.gameObject.SetActive(true);

      if (iconImage && requestedDialogOptions.iconImage)
      {
        iconImage.sprite = requestedDialogOptions.iconImage;
        iconImage.gameObject.SetActive(true);
      }

      if (inputField && !string.IsNullOrEmpty(requestedDialogOptions.inputPlaceholder))
      {
        // The placeholder is written as the field's starting text, not as a hint, so it is the
        // value read if the user types nothing.
        inputField.text = requestedDialogOptions.inputPlaceholder;
        inputField.gameObject.SetActive(true);
      }

      ConfigureButton(confirmButton, requestedDialogOptions.confirmButtonDetails);
      ConfigureButton(denyButton, requestedDialogOptions.denyButtonDetails);
      // A null details object leaves its button hidden, since all of them were hidden above.
      ConfigureButton(button3, requestedDialogOptions.button3Details);

      // Show dialog again - height of text makes resizing necessary.
      Show();
    }

    private void ConfigureButton(Button button, ButtonEventDetails buttonConfig)
    {
      // When this returns, the old listeners stay in place, but the button was hidden above, so
      // they cannot fire.
      if (button == null || buttonConfig == null)
      {
        return;
      }

      // Remove any existing listeners.
      button.onClick.RemoveAllListeners();

      // Check for action type. Float and string actions take the input field value.
      if(buttonConfig is ButtonEventFloatDetails) {
        button.onClick.AddListener(()=> {
          float fValue = 0f;
          // If parsing fails, TryParse leaves the value at zero. inputField must be assigned for
          // either typed action.
          float.TryParse(inputField.text, out fValue);
          (buttonConfig as ButtonEventFloatDetails).action( fValue );
        });
      }
      else if(buttonConfig is ButtonEventStringDetails) {
        button.onClick.AddListener(()=> {
          (buttonConfig as ButtonEventStringDetails).action( inputField.text );
        });
      }
      else if( buttonConfig.action != null) {
        button.onClick.AddListener(buttonConfig.action);
      }

      // Allow button press to hide the dialog.
      button.onClick.AddListener(HideDialog);

      // Set the button text in buttons children; the button is still hidden here, so inactive
      // labels are included.
      if (button.GetComponentInChildren<TMP_Text>(true))
      {
        button.GetComponentInChildren<TMP_Text>(true).text = buttonConfig.text;
      }
      else
      {
        button.GetComponentInChildren<Text>(true).text = buttonConfig.text;
      }

      button.gameObject.SetActive(true);
    }

    private void HideDialog()
    {
      Hide();
    }
  }
}
