/*
 * Drives the parents lock, the generic message pop-up and the engine's event system with simulated
 * touches, mouse presses and key presses. ParentsLockTestKit turns a UI element into the screen
 * point of its centre, and a tap into a began and an ended touch on two frames; ShowLock opens the
 * lock and keeps every outcome its callback receives. Birth years are typed relative to today's
 * year, so each expected outcome follows from an age.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DPParentsLock;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Taps through the engine's event system: a finger or the mouse on a point of the screen.</summary>
public static class ParentsLockTestKit
{
    /// <summary>
    /// Without an EventSystem and an input module, no touch or click reaches the UI.
    /// </summary>
    public static void AddEventSystem() => new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));

    /// <summary>The screen point of a UI element's centre on an overlay canvas.</summary>
    public static Vector2 ScreenOf(Component ui) => (Vector2)(ui.transform.position - ui.transform.root.position) + new Vector2(Screen.width, Screen.height) / 2f;

    /// <summary>
    /// Press and release fall on separate frames, as a Button clicks on a release over the element
    /// that was pressed.
    /// </summary>
    public static void Tap(Vector2 screen)
    {
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Began, position = screen });
        EngineHost.Step();
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Ended, position = screen });
        EngineHost.Step();
    }

    public static void Tap(Component ui) => Tap(ScreenOf(ui));

    /// <summary>Taps the active button of that name.</summary>
    public static void Tap(string button) => Tap(GameObject.Find(button).GetComponent<Button>());

    /// <summary>The parents lock opened as the game opens it; the outcomes are kept.</summary>
    public static List<bool> ShowLock()
    {
        var outcomes = new List<bool>();
        DPParentsLockManager.Show(outcomes.Add);
        EngineHost.Step();
        return outcomes;
    }

    /// <summary>
    /// One key per decimal digit, so 14 taps Key1 then Key4.
    /// </summary>
    public static void EnterYear(int year) { foreach (var digit in year.ToString()) Tap("Key" + digit); }

    /// <summary>The digits shown, a blank for a hidden one.</summary>
    public static string Digits() => string.Concat(Enumerable.Range(0, 4).Select(i => GameObject.Find("Digit" + i).GetComponent<Text>()).Select(t => t.enabled ? t.text : "_"));
}

public class ParentsLockTests : EngineTest
{
    public ParentsLockTests()
    {
        Scenes.RegisterAll();
        ParentsLockTestKit.AddEventSystem();
    }

    [Fact]
    public void ParentsLock_AnAdultsBirthYearPasses_BackDeletesADigit_AWrongYearShakesAndFails_CloseFails()
    {
        var outcomes = ParentsLockTestKit.ShowLock();
        Assert.True(DPParentsLockManager.IsActiveAndVisible);
        ParentsLockTestKit.Tap("Key1");
        ParentsLockTestKit.Tap("Key9");
        ParentsLockTestKit.Tap("Back");
        Assert.Equal("1___", ParentsLockTestKit.Digits());
        // Subtracting 1000 leaves the three digits after the kept leading 1, which relies on that
        // 1 being the first digit of the year.
        ParentsLockTestKit.EnterYear(DateTime.Today.Year - 30 - 1000);
        Assert.Equal((DateTime.Today.Year - 30).ToString(), ParentsLockTestKit.Digits());
        // The outcome arrives as soon as the fourth digit is typed, before the lock closes.
        Assert.Equal(new[] { true }, outcomes);
        EngineHost.Run(1.1f);
        Assert.False(DPParentsLockManager.IsActiveAndVisible);
        // By 1.1 seconds the lock has closed and its digit labels are gone.
        Assert.Null(GameObject.Find("Digit0"));

        outcomes = ParentsLockTestKit.ShowLock();
        ParentsLockTestKit.EnterYear(DateTime.Today.Year - 10);
        var panel = GameObject.Find("Panel").transform;
        EngineHost.Run(0.2f);
        // An under-age year shakes the panel, moving it off x 0 while the shake runs.
        Assert.NotEqual(0f, panel.position.x);
        ParentsLockTestKit.Tap("Back");
        // Back does nothing while the panel shakes.
        Assert.Equal((DateTime.Today.Year - 10).ToString(), ParentsLockTestKit.Digits());
        Assert.True(EngineHost.RunUntil(() => outcomes.Count > 0, 3f));
        Assert.Equal(0f, panel.position.x, 3); // the shake ends where it started
        Assert.Equal(new[] { false }, outcomes);
        Assert.False(DPParentsLockManager.IsActiveAndVisible);

        outcomes = ParentsLockTestKit.ShowLock();
        ParentsLockTestKit.Tap("Close");
        // Close fails by the end of the tap, without any wait.
        Assert.Equal(new[] { false }, outcomes);
        Assert.False(DPParentsLockManager.IsActiveAndVisible);
    }

    [Fact]
    public void ParentsLock_ItsLabelsShowTheBaseModulesTranslation()
    {
        // The language and the settings singletons are made anew on first use, here and after the test.
        void Anew() { foreach (var t in new[] { typeof(DRATEREX.Base.Language.DPBaseLanguageManager), typeof(DRATEREX.Base.GameSettings.Core.DPGameSettings) })
            t.GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null); }
        Application.systemLanguage = SystemLanguage.German;
        Anew();
        try
        {
            var loaded = false;
            DRATEREX.Base.Language.DPBaseLanguageManager.Instance.LoadModuleLanguage("DPBase", () => loaded = true);
            Assert.True(EngineHost.RunUntil(() => loaded, 1f));
            ParentsLockTestKit.ShowLock();
            // The lock's label is expected to read the German text from the DPBase table loaded
            // above.
            Assert.NotNull(UnityEngine.Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.text == "Frag deine Eltern"));
        }
        finally { Application.systemLanguage = SystemLanguage.English; Anew(); }
    }

    [Fact]
    public void ParentsLock_AgesFrom14To100Pass_13And101Fail()
    {
        // Both edges of the accepted range: 14 and 100 pass, 13 and 101 fail.
        foreach (var (age, passes) in new[] { (14, true), (100, true), (13, false), (101, false) })
        {
            var outcomes = ParentsLockTestKit.ShowLock();
            ParentsLockTestKit.EnterYear(DateTime.Today.Year - age);
            // Two seconds covers a failing year's shake as well as the closing.
            EngineHost.Run(2f);
            Assert.Equal(new[] { passes }, outcomes);
            Assert.False(DPParentsLockManager.IsActiveAndVisible);
        }
    }

    [Fact]
    public void ParentsLock_EscapeDeletesADigit_AndWithNoneLeftFails()
    {
        var outcomes = ParentsLockTestKit.ShowLock();
        ParentsLockTestKit.Tap("Key2");
        // Escape held for one frame deletes the only digit without failing.
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        Assert.Equal("____", ParentsLockTestKit.Digits());
        Assert.Empty(outcomes);
        // Escape is released and pressed again, so the second press counts as new; with no digit
        // left it fails and closes the lock.
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        Assert.Equal(new[] { false }, outcomes);
        Assert.False(DPParentsLockManager.IsActiveAndVisible);
    }

    [Fact]
    public void MessagePopUp_ShowsTheMessageAndTheButtonText_AndClosesWithItsCallbackOnOk()
    {
        var closed = 0;
        DPGenericMessagePopUp.Show("No internet.", "OK", () => closed++);
        EngineHost.Step();
        var ui = UnityEngine.Object.FindObjectOfType<DPGenericMessagePopUpUI>();
        Assert.Equal("No internet.", ui.messageText.text);
        Assert.Equal("OK", ui.buttonText.text);
        Assert.True(DPGenericMessagePopUp.IsActiveAndVisible);

        ParentsLockTestKit.Tap("OkButton");
        Assert.Equal(1, closed);
        Assert.False(DPGenericMessagePopUp.IsActiveAndVisible);
        Assert.Null(UnityEngine.Object.FindObjectOfType<DPGenericMessagePopUpUI>());
    }

    [Fact]
    public void MessagePopUp_ShownAgainWhileOpen_RunsEachCallbackOnceOnOk()
    {
        var closed = new List<string>();
        DPGenericMessagePopUp.Show("No internet.", "OK", () => closed.Add("first"));
        // A second Show while the first is open: one tap on OK must run both callbacks, in the
        // order given, and close the pop-up.
        DPGenericMessagePopUp.Show("No internet.", "OK", () => closed.Add("second"));
        EngineHost.Step();
        ParentsLockTestKit.Tap("OkButton");
        Assert.Equal(new[] { "first", "second" }, closed);
        Assert.False(DPGenericMessagePopUp.IsActiveAndVisible);
    }

    [Fact]
    public void EventSystem_ATapOrAClickReachesTheTopmostElementOnly_AndAButtonClicks()
    {
        var clicks = new List<string>();
        ParentsLockTestKit.AddEventSystem();
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
        Button MakeButton(string name, Vector2 size)
        {
            var go = new GameObject(name, typeof(RectTransform), typeof(Image));
            go.transform.SetParent(canvas.transform);
            ((RectTransform)go.transform).sizeDelta = size;
            var button = go.AddComponent<Button>();
            button.onClick.AddListener(() => clicks.Add(name));
            return button;
        }
        var under = MakeButton("Under", new Vector2(200, 100));
        var label = new GameObject("Label", typeof(RectTransform), typeof(Text));
        label.transform.SetParent(under.transform);
        // Under is 200 wide and centred, so this 40-wide label at x 75 lies in its right part,
        // outside Top, whose 100 width covers x -50 to 50.
        label.transform.localPosition = new Vector3(75, 0);
        ((RectTransform)label.transform).sizeDelta = new Vector2(40, 40);
        // Made last, so Top is drawn above Under and takes taps on their shared middle.
        var top = MakeButton("Top", new Vector2(100, 100));

        ParentsLockTestKit.Tap(top);
        // The label has no Button, so the click goes up to Under's.
        ParentsLockTestKit.Tap(label.GetComponent<Text>());
        // 60 to the right of Top's centre is past its half-width of 50 but inside Under, so the
        // mouse click goes to Under.
        EngineHost.SetMouse(ParentsLockTestKit.ScreenOf(top) + new Vector2(60, 0), true);
        EngineHost.Step();
        EngineHost.SetMouse(ParentsLockTestKit.ScreenOf(top) + new Vector2(60, 0), false);
        EngineHost.Step();
        top.interactable = false;
        // A non-interactable Top still covers Under, so this tap clicks nothing.
        ParentsLockTestKit.Tap(top);
        // A point near the screen's lower-left corner, which the expected list shows clicks
        // nothing.
        ParentsLockTestKit.Tap(new Vector2(10, 10));

        Assert.Equal(new[] { "Top", "Under", "Under" }, clicks);
    }
}
