using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Shows a one-button message pop-up built from a prefab loaded from Resources. The first Show
/// creates the host object and the prefab and sets the texts, and every Show adds the caller's
/// callback. Pressing the button or Escape closes it: the callbacks run, the static Instance is
/// cleared and the object is destroyed, so the next Show builds a fresh one.
/// </summary>
public class DPGenericMessagePopUp : MonoBehaviour {
    public static         DPGenericMessagePopUp Instance;
    public      UnityAction        OnMessagePopUpColse;
    private bool isActiveAndVisible;
    private DPGenericMessagePopUpUI genericMessagePopUpUI;

    public static void Show(string messageText, string buttonText, UnityAction outcomeCallback = null) {
        if (Instance == null) {
            var container = new GameObject("DPGenericMessagePopUp");
            Instance = container.AddComponent<DPGenericMessagePopUp>();
            GameObject popUpPrefab =
                Resources.Load("DPGenericMessagePopUp") as GameObject;
            var popUp =
                Instantiate(popUpPrefab, Vector3.zero, default(Quaternion),
                    Instance.transform);
            Instance.genericMessagePopUpUI = popUp.GetComponent<DPGenericMessagePopUpUI>();
            // The texts are set only while building, so a Show while one is open keeps the first
            // message.
            Instance.genericMessagePopUpUI.messageText.text = messageText;
            Instance.genericMessagePopUpUI.buttonText.text = buttonText;
        }

        // Callbacks pile up with +=, so each Show on the same open pop-up adds one more to run on
        // close.
        Instance.OnMessagePopUpColse += outcomeCallback;
        Instance.ShowMessagePopUp();
    }

    public static void Close() {
        if (Instance != null) {
            Instance.CloseMessagePopUp();
        }
    }

    void ShowMessagePopUp() {
        genericMessagePopUpUI.OnOkBtnPressed -= OnPressOkBtnPressed;
        genericMessagePopUpUI.OnOkBtnPressed += OnPressOkBtnPressed;
        isActiveAndVisible = true;
    }

    /*----------------OPTION PRESSED----------------*/
    private void OnPressOkBtnPressed() {
        CloseMessagePopUp();
    }

    public static bool IsActiveAndVisible => Instance != null && Instance.isActiveAndVisible;

    void CloseMessagePopUp() {
        genericMessagePopUpUI.OnOkBtnPressed -= OnPressOkBtnPressed;
        //Invoke back callback
        OnMessagePopUpColse?.Invoke();
        isActiveAndVisible = false;
        // Clearing Instance makes IsActiveAndVisible false and lets a later Show start over.
        Instance = null;
        //destroy this modal
        Destroy(this.gameObject);
    }

    void Update() {
        if (this.isActiveAndEnabled) {
            // Escape closes the pop-up just like the button does, running the callbacks.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                CloseMessagePopUp();
            }
        }
    }
}
