using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The overlay with the home button, kept across scene loads; the button sits in the screen's top left corner.
/// It is hidden while a scene loads and shown by the scenes. A click hides it, tells the listeners and, outside
/// the factory screen, loads the factory screen.
/// </summary>
public class CandyFactoryUI : MonoBehaviour
{
    public static event Action OnHomeButtonClicked;

    private static CandyFactoryUI instance;

    [SerializeField]
    private Button homeButton;

    private static CandyFactoryUI Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject overlay = new GameObject("CandyFactoryUI");
                overlay.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
                overlay.AddComponent<GraphicRaycaster>();
                GameObject button = new GameObject("HomeButton", typeof(RectTransform));
                button.transform.SetParent(overlay.transform);
                ((RectTransform)button.transform).sizeDelta = new Vector2(120, 120);
                button.transform.localPosition = new Vector3(80 - Screen.width / 2f, Screen.height / 2f - 80, 0);
                button.AddComponent<Image>();
                instance = overlay.AddComponent<CandyFactoryUI>();
                instance.homeButton = button.AddComponent<Button>();
                instance.homeButton.onClick.AddListener(instance.HomeButtonClicked);
                DontDestroyOnLoad(overlay);
            }
            return instance;
        }
    }

    public static void HideButton()
    {
        Instance.homeButton.gameObject.SetActive(false);
    }

    public static void ShowWholeButton()
    {
        Instance.homeButton.gameObject.SetActive(true);
    }

    private void HomeButtonClicked()
    {
        HideButton();

        if (OnHomeButtonClicked != null)
        {
            OnHomeButtonClicked();
        }

        if (!SceneManager.GetActiveScene().name.StartsWith(SceneType.factoryselect.ToString()))
        {
            SceneLoader.LoadScene(SceneType.factoryselect);
        }
    }
}
