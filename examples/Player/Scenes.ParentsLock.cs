// The host's part for the parents lock and the message popup: their prefabs (Resources), built in code with the
// objects, serialized references and persistent button calls that the prefab files would hold.
using DPParentsLock.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void RegisterParentsLockAndPopup()
    {
        EngineHost.AddPrefab("DPParentsLock", BuildParentsLock);
        EngineHost.AddPrefab(nameof(DPGenericMessagePopUp), BuildGenericMessagePopUp);
    }

    /// <summary>
    /// The parents lock (Resources "DPParentsLock"): its UI manager with a landscape and a portrait canvas, each on
    /// top of the screen with its CanvasGroup, a full-screen blocker, the translated labels and a panel (the part that
    /// shakes) with the four entered digits, the keypad 1-9 and 0, the back and the close buttons.
    /// </summary>
    public static GameObject BuildParentsLock()
    {
        var root = new GameObject("DPParentsLock");
        var ui = root.AddComponent<DPParentsLockUIManager>();
        ui.Set("landscapeCanvas", ParentsLockCanvas("Landscape", root.transform, ui, out var landscapePanel))
          .Set("portraitCanvas", ParentsLockCanvas("Portrait", root.transform, ui, out var portraitPanel))
          .Set("landscapeObjectToShakeAfterError", landscapePanel).Set("portraitObjectToShakeAfterError", portraitPanel);
        return root;
    }

    private static GameObject ParentsLockCanvas(string name, Transform parent, DPParentsLockUIManager ui, out RectTransform panel)
    {
        var canvas = ParentsLockPopupCanvas(name + "Canvas", parent, 100);
        canvas.AddComponent<CanvasGroup>();
        ParentsLockLabel("Ask your parents", canvas.transform, new Vector2(0, 320));
        ParentsLockLabel("Please enter your year of birth", canvas.transform, new Vector2(0, 260));
        panel = (RectTransform)ParentsLockElement("Panel", canvas.transform, Vector2.zero, new Vector2(400, 560)).transform;
        for (int place = 0; place < 4; place++)
        {
            var digit = ParentsLockElement("Digit" + place, panel, new Vector2(-90 + 60 * place, 170), new Vector2(50, 60));
            digit.AddComponent<Text>();
            digit.AddComponent<DPParentsLockUIEnteredDigit>().digitPlace = place;
        }
        for (int number = 0; number <= 9; number++)
        {
            var position = number == 0 ? new Vector2(0, -210) : new Vector2(-90 + 90 * ((number - 1) % 3), 60 - 90 * ((number - 1) / 3));
            ParentsLockButton("Key" + number, panel, position, number.ToString(), ParentsLockKey(ui, number));
        }
        ParentsLockButton("Back", panel, new Vector2(-90, -210), "<", ui.OnBackButtonPressedUI);
        ParentsLockButton("Close", panel, new Vector2(160, 240), "X", ui.OnCloseButtonPressedUI);
        return canvas;
    }

    /// <summary>A keypad button's persistent call, with its number as the argument.</summary>
    private static UnityAction ParentsLockKey(DPParentsLockUIManager ui, int number) => () => ui.OnKeypadButtonPressedUI(number);

    private static void ParentsLockLabel(string english, Transform parent, Vector2 position)
    {
        var label = ParentsLockElement(english, parent, position, new Vector2(600, 50));
        label.AddComponent<Text>().text = english;
        label.AddComponent<DPBaseLanguageTextSnippetParentsLock>().Set("autoLocalize", true);
    }

    /// <summary>
    /// The message popup (Resources "DPGenericMessagePopUp"): its UI on a canvas over everything, a full-screen
    /// blocker, the message text and the OK button (with its text), whose click calls OkButton.
    /// </summary>
    public static GameObject BuildGenericMessagePopUp()
    {
        var canvas = ParentsLockPopupCanvas(nameof(DPGenericMessagePopUp), null, 200);
        var ui = canvas.AddComponent<DPGenericMessagePopUpUI>();
        var message = ParentsLockElement("Message", canvas.transform, new Vector2(0, 60), new Vector2(600, 200)).AddComponent<Text>();
        ui.messageText = message;
        ui.buttonText = ParentsLockButton("OkButton", canvas.transform, new Vector2(0, -120), "", ui.OkButton);
        return canvas;
    }

    /// <summary>A screen-space overlay canvas with its raycaster and a full-screen image that blocks the taps behind.</summary>
    private static GameObject ParentsLockPopupCanvas(string name, Transform parent, int sortingOrder)
    {
        var canvas = new GameObject(name, typeof(RectTransform));
        canvas.transform.SetParent(parent);
        canvas.AddComponent<Canvas>().sortingOrder = sortingOrder;
        canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<GraphicRaycaster>();
        ParentsLockElement("Blocker", canvas.transform, Vector2.zero, new Vector2(4096, 4096)).AddComponent<Image>().color = new Color(0, 0, 0, 0.6f);
        return canvas;
    }

    private static GameObject ParentsLockElement(string name, Transform parent, Vector2 position, Vector2 size)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        ((RectTransform)go.transform).sizeDelta = size;
        return go;
    }

    /// <summary>A button with its image and label; returns the label.</summary>
    private static Text ParentsLockButton(string name, Transform parent, Vector2 position, string label, UnityAction onClick)
    {
        var go = ParentsLockElement(name, parent, position, new Vector2(80, 80));
        var button = go.AddComponent<Button>();
        button.targetGraphic = go.AddComponent<Image>();
        button.onClick.AddListener(onClick);
        var text = ParentsLockElement("Text", go.transform, Vector2.zero, new Vector2(80, 80)).AddComponent<Text>();
        text.text = label;
        return text;
    }
}
