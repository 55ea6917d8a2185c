/*
 * Keeps the factory-select bubbles' lock sprites in step with purchases and decides when the
 * starter purchase UI is shown. Initialise runs when IAP setup completes, when the base utilities
 * launch, or from the debug buttons. It finds the bubbles, refreshes their sprites, and shows the
 * starter UI unless the enter button has been tapped. hasEnterButtonClick is the shared flag: the
 * enter button sets it and hides the UI, and the home button clears it and shows the UI again.
 * Later purchases only refresh the sprites. The subscriptions made in Awake are removed in
 * OnDestroy.
 */
using UnityEngine;
using DRATEREX.Base.TestMode;
using ZenvoRix;

public class CandyFactoryIAPManager : MonoBehaviour
{
    [SerializeField]
    Sprite iapSprite;

    [SerializeField]
    DPRaycastReceiver enterButton;

    bool hasEnterButtonClick = false;

    FactorySelectButton[] factorySelectButtons;

    string remoteSettingsButtonText = "Toggle RemoteSettings";

    void OnGUI()
    {
        if (DPMobileDebugConsoleController.IsDebugEnabled)
        {
            // These IMGUI buttons are drawn only while the debug console is enabled, stacked at y
            // 200, 250 and 300.
            if (GUI.Button(new Rect(0, 200, 140, 45), "Diable IAP Locks"))
            {
                DisableIAPLocks_Test();
            }

            if (GUI.Button(new Rect(0, 250, 140, 45), "Enable IAP Locks"))
            {
                EnableIAPLocks_Test();
            }

            if (GUI.Button(new Rect(0, 300, 140, 45), remoteSettingsButtonText))
            {
                // Flips the static remote flag, and the label then describes the new state.
                var remoteSettingsIsTrueAtBeginning = DPRemoteSettings.IsHalloweenEventEnabled;
                DPRemoteSettings.IsHalloweenEventEnabled = !remoteSettingsIsTrueAtBeginning;
                remoteSettingsButtonText = !DPRemoteSettings.IsHalloweenEventEnabled ? "Remotsettings will disable" : "Remotsettings will enable";
            }
        }
    }

    void Awake()
    {
        CandyFactoryIAPListener.OnSetupCompleted += OnIAPSetupCompleted;
        CandyFactoryIAPListener.OnItemBought += OnItemBought;

        CandyFactoryUI.OnHomeButtonClicked += OnHomeButtonClicked;
        enterButton.OnTouch += OnEnterButtonClick;

        DRATEREX.Base.DPBase.Instance.OnUtilitiesAndModulesLaunched += OnUtilitiesAndModulesLaunched;
    }

    void OnDestroy()
    {
        CandyFactoryIAPHelper.Instance.HideStarterUI();

        CandyFactoryIAPListener.OnSetupCompleted -= OnIAPSetupCompleted;
        CandyFactoryIAPListener.OnItemBought -= OnItemBought;

        CandyFactoryUI.OnHomeButtonClicked -= OnHomeButtonClicked;
        enterButton.OnTouch -= OnEnterButtonClick;

        DRATEREX.Base.DPBase.Instance.OnUtilitiesAndModulesLaunched -= OnUtilitiesAndModulesLaunched;
    }

    void Initialise()
    {
        // This must run before UnlockPurchasedBubbles, which indexes the array it fills.
        FindFactorySelectButtons();

        UnlockPurchasedBubbles();

        if (!hasEnterButtonClick)
        {
            CandyFactoryIAPHelper.Instance.ShowStarterUI();
        }
    }

    void FindFactorySelectButtons()
    {
        // This is a snapshot taken at call time, so bubbles created later are not seen until
        // Initialise runs again.
        factorySelectButtons = UnityEngine.Object.FindObjectsOfType<FactorySelectButton>();
    }

    void OnIAPSetupCompleted()
    {
        Initialise();
    }

    void OnItemBought(string bundleID)
    {
        UnlockPurchasedBubbles();
    }

    void OnHomeButtonClicked()
    {
        hasEnterButtonClick = false;
        CandyFactoryIAPHelper.Instance.ShowStarterUI();
    }

    void OnEnterButtonClick(DPRaycastHit touch)
    {
        // Taps are ignored while DPBase reports something on screen, leaving both the flag and the
        // starter UI unchanged.
        if (DRATEREX.Base.DPBase.IsOnScreen)
        {
            return;
        }

        hasEnterButtonClick = true;

        CandyFactoryIAPHelper.Instance.HideStarterUI();
    }

    void UnlockPurchasedBubbles()
    {
        for (int i = 0; i < factorySelectButtons.Length; i++)
        {
            FactorySelectButton bubble = factorySelectButtons[i];
            // A bubble gets the IAP sprite only if it is both an IAP button and unpurchased. A
            // purchased IAP bubble, or any non-IAP bubble, gets its normal sprite back.
            if (!IsFactoryPurchased(bubble) && bubble.IsIAPButton())
            {
                bubble.SetIAPSprite(iapSprite);
            }
            else
            {
                bubble.ResumeBubbleSprite();
            }
        }
    }

    bool IsFactoryPurchased(FactorySelectButton factorySelectButton)
    {
        SceneType sceneType = factorySelectButton.SceneType;
        return CandyFactoryIAPHelper.Instance.IsSceneTypePurchased(sceneType);
    }

    void InitialiseTruckPath()
    {
        FactorySelectTruckPath[] paths = FindTruckPaths();
        ConnectPathToSceneType(paths);
    }

    private FactorySelectTruckPath[] FindTruckPaths()
    {
        GameObject pathGameObject = GameObject.Find("TruckPaths");
        // Returns the FactorySelectTruckPath components on the object named "TruckPaths" and on
        // its children.
        return pathGameObject.GetComponentsInChildren<FactorySelectTruckPath>();
    }

    void ConnectPathToSceneType(FactorySelectTruckPath[] paths)
    {
        var sceneTypes = CandyFactoryIAPHelper.Instance.GetPurchasableSceneTypes();

        for (int i = 0; i < paths.Length; i++)
        {
            FactorySelectTruckPath path = paths[i];
            string pathGameObjectName = path.name.ToUpper();

            foreach (SceneType sceneType in sceneTypes)
            {
                string sceneTypeName = sceneType.ToString().ToUpper();
                // Matching is a case-insensitive prefix test on the path object's name. If several
                // scene types match, the last one in the returned sequence wins; if none match,
                // NavigateTo is left as it was.
                if (pathGameObjectName.StartsWith(sceneTypeName))
                {
                    path.NavigateTo = sceneType;
                }
            }
        }
    }

    void DisableIAPLocks_Test()
    {
        // Sets the helper's test flag and then re-runs Initialise, so the sprites and the starter
        // UI refresh straight away.
        CandyFactoryIAPHelper.Instance.DsiableLocksTest = true;
        Initialise();
    }

    void EnableIAPLocks_Test()
    {
        CandyFactoryIAPHelper.Instance.DsiableLocksTest = false;
        Initialise();
    }

    void OnUtilitiesAndModulesLaunched()
    {
        Initialise();
    }
}
