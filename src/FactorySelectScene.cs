using UnityEngine;
using ZenvoRix;

/// <summary>
/// The root of the factory screen. The title shows until the enter button is tapped, which brings out the
/// factory bubbles (and, later, the home button); the home button goes back to the title. Coming back from
/// the parents' page skips the title. A screen that opens after the store is set up tells its parts at once.
/// </summary>
public class FactorySelectScene : GameScene
{
    [SerializeField]
    private FactorySelectSplashScreen splash;
    [SerializeField]
    private DPRaycastReceiver enterButton;
    [SerializeField]
    private FactorySelectButton[] bubbles;

    private bool entered;

    protected override void Start()
    {
        base.Start();
        enterButton.OnTouch += OnEnterButtonClick;
        CandyFactoryUI.OnHomeButtonClicked += OnHomeButtonClicked;
        if (CandyFactoryIAPListener.IsSetup && CandyFactoryIAPListener.OnSetupCompleted != null)
        {
            CandyFactoryIAPListener.OnSetupCompleted();
        }
        if (backFromCP)
        {
            backFromCP = false;
            Enter();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        enterButton.OnTouch -= OnEnterButtonClick;
        CandyFactoryUI.OnHomeButtonClicked -= OnHomeButtonClicked;
    }

    public override void LoadingScreenAnimatedOut()
    {
        if (!entered)
        {
            splash.Animate();
        }
    }

    private void OnEnterButtonClick(DPRaycastHit touch)
    {
        if (!entered && !DRATEREX.Base.DPBase.IsOnScreen)
        {
            Enter();
        }
    }

    private void Enter()
    {
        entered = true;
        splash.Enter();
        foreach (FactorySelectButton bubble in bubbles)
        {
            bubble.ShowBubble();
        }
    }

    private void OnHomeButtonClicked()
    {
        entered = false;
        splash.Back();
        foreach (FactorySelectButton bubble in bubbles)
        {
            bubble.HideBubble();
        }
    }
}
