/*
 * Checks test mode and the on-screen debug console on top of the base test class. StartTestMode
 * registers the scenes, then subscribes two lists that record each toggle value, one through the
 * test-mode event and one through the event aggregator. It returns the controls found among the
 * test mode's children, including inactive ones. The saved flag is set before StartTestMode is
 * called, because the starting state follows it. ConsoleText reads the console's text, which shows
 * which log lines it keeps.
 */
using System.Collections.Generic;
using DRATEREX.Base;
using DRATEREX.Base.EventAggregator;
using DRATEREX.Base.TestMode;
using DRATEREX.Base.TestMode.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TestModeTests : BaseTest
{
    private readonly List<bool> toggled = new List<bool>();
    private readonly List<bool> published = new List<bool>();

    /// <summary>The base starts test mode, as at the game's start.</summary>
    private DPBaseTestModeControls StartTestMode()
    {
        Scenes.RegisterAll();
        // Both lists are appended on every toggle, and the first test checks that they receive the
        // same values in the same order.
        DPBaseTestMode.Instance.OnTestModeToggled += toggled.Add;
        DPBaseEventAggregator.GetEvent<OnTestModeToggledEvent>().Subscribe(published.Add);
        Assert.NotNull(DPBase.Instance);
        // The true argument includes inactive children, so the controls are found even while
        // hidden, as in the no-permission case.
        return DPBaseTestMode.Instance.GetComponentInChildren<DPBaseTestModeControls>(true);
    }

    private static Text ConsoleText => DPMobileDebugConsole.instance.GetComponentInChildren<Text>();

    [Fact]
    public void TestMode_WithTheSavedFlagOn_ItsButtonTogglesTestMode_SavesIt_AndSwitchesTheConsoleAndTheLogger()
    {
        DPBaseTestModePrefs.SetIsEnabled(true);
        var controls = StartTestMode();
        var label = controls.GetComponentInChildren<Text>();
        Assert.True(controls.gameObject.activeInHierarchy);
        Assert.Equal("Test Mode Enabled", label.text);
        Assert.True(DPLogger.IsEnabled);
        Assert.Contains("Test mode is enabled.", ConsoleText.text);

        var button = controls.GetComponentInChildren<DPBaseTestModeButton>();
        button.OnPointerClick(new PointerEventData(EventSystem.current));
        EngineHost.Step();
        Assert.Equal("Test Mode Disabled", label.text);
        // The disabled state also turns the control's image red.
        Assert.Equal(Color.red, controls.GetComponentInChildren<Image>().color);
        Assert.False(DPBaseTestModePrefs.GetIsEnabled());
        Assert.False(DPBaseTestMode.Instance.IsEnabled);
        Assert.False(DPMobileDebugConsoleController.IsDebugEnabled);
        Assert.False(DPLogger.IsEnabled);

        button.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.True(DPBaseTestModePrefs.GetIsEnabled());
        Assert.True(DPMobileDebugConsoleController.IsDebugEnabled);
        Assert.True(DPLogger.IsEnabled);
        // The starting state counts as the first toggle, so a start plus two clicks gives three
        // values.
        Assert.Equal(new[] { true, false, true }, toggled);
        Assert.Equal(toggled, published);
    }

    [Fact]
    public void TestMode_StaysClosed_WithoutItsPermission()
    {
        var controls = StartTestMode();
        // Seven seconds pass without permission: the controls stay inactive and only the initial
        // false is published.
        EngineHost.Run(7f);

        Assert.False(controls.gameObject.activeSelf);
        Assert.False(DPBaseTestMode.Instance.IsEnabled);
        Assert.False(DPMobileDebugConsoleController.IsDebugEnabled);
        Assert.Equal(new[] { false }, published);
    }

    [Fact]
    public void DebugConsole_ShowsTheLatestLogMessagesWhileEnabled_OnlyOnce()
    {
        DPMobileDebugConsoleController.EnableDebugging();
        // Enabling twice still leaves a single console.
        DPMobileDebugConsoleController.EnableDebugging();
        Debug.Log("candy made");
        Debug.LogWarning("belt jammed");
        for (int i = 0; i < 40; i++) Debug.Log("line " + i);

        Assert.Single(Object.FindObjectsOfType<DPMobileDebugConsole>());
        Assert.True(ObbetorDebug.IsDebugEnabled);
        Assert.StartsWith("line 10\n", ConsoleText.text);
        Assert.EndsWith("line 39", ConsoleText.text);
        Debug.LogWarning("belt jammed");
        // A warning is appended with a "Warning: " prefix.
        Assert.EndsWith("Warning: belt jammed", ConsoleText.text);

        DPMobileDebugConsoleController.DisableDebugging();
        EngineHost.Step();
        Assert.False(DPMobileDebugConsoleController.IsDebugEnabled);
    }

    [Fact]
    public void TestModeButton_DragsSidewaysOnly_LargerAndHalfTransparentWhileDragged()
    {
        DPBaseTestModePrefs.SetIsEnabled(true);
        var button = StartTestMode().GetComponentInChildren<DPBaseTestModeButton>();
        var rect = button.GetComponent<RectTransform>();
        // A delta of (40, 25) moves the button only along x, so it lands at (40, 0).
        var drag = new PointerEventData(null) { delta = new Vector2(40, 25) };

        button.OnBeginDrag(drag);
        button.OnDrag(drag);
        EngineHost.Run(0.6f);
        Assert.Equal(new Vector2(40, 0), rect.anchoredPosition);
        // While dragged, the button grows to scale 1.3 and its graphic becomes half transparent;
        // after the drag ends, both return to 1 within 0.6 s.
        Assert.Equal(1.3f, rect.localScale.x, 3);
        Assert.Equal(0.5f, button.targetGraphic.color.a);

        button.OnEndDrag(drag);
        EngineHost.Run(0.6f);
        Assert.Equal(1f, rect.localScale.x, 3);
        Assert.Equal(1f, button.targetGraphic.color.a);
    }
}
