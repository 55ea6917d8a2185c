using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Taps through the engine's event system: a finger or the mouse on a point of the screen.</summary>
public static class ParentsLockTestKit
{
    public static void AddEventSystem() => new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));

    /// <summary>The screen point of a UI element's centre on an overlay canvas.</summary>
    public static Vector2 ScreenOf(Component ui) => (Vector2)(ui.transform.position - ui.transform.root.position) + new Vector2(Screen.width, Screen.height) / 2f;

    public static void Tap(Vector2 screen)
    {
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Began, position = screen });
        EngineHost.Step();
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Ended, position = screen });
        EngineHost.Step();
    }

    public static void Tap(Component ui) => Tap(ScreenOf(ui));
}

public class ParentsLockTests : EngineTest
{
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
        label.transform.localPosition = new Vector3(75, 0);
        ((RectTransform)label.transform).sizeDelta = new Vector2(40, 40);
        var top = MakeButton("Top", new Vector2(100, 100));

        ParentsLockTestKit.Tap(top);
        ParentsLockTestKit.Tap(label.GetComponent<Text>());
        EngineHost.SetMouse(ParentsLockTestKit.ScreenOf(top) + new Vector2(60, 0), true);
        EngineHost.Step();
        EngineHost.SetMouse(ParentsLockTestKit.ScreenOf(top) + new Vector2(60, 0), false);
        EngineHost.Step();
        top.interactable = false;
        ParentsLockTestKit.Tap(top);
        ParentsLockTestKit.Tap(new Vector2(10, 10));

        Assert.Equal(new[] { "Top", "Under", "Under" }, clicks);
    }
}
