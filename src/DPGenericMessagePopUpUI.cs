using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Holds the pop-up's text fields and passes the OK button press on to whoever subscribed.
/// </summary>
public class DPGenericMessagePopUpUI : MonoBehaviour {
    public UnityAction OnOkBtnPressed;
    public Text        messageText;
    public Text        buttonText;

    public void OkButton() {
        OnOkBtnPressed?.Invoke();
    }
}
