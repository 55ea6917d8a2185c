/*
 * Drives the tween extension methods on plain and rect transforms and checks the easing functions
 * directly. The first three tests queue several motions on one transform, advance the engine clock
 * with EngineHost and then read position, scale and rotation at chosen times. The Done callbacks
 * record finished tweens in the shared list, which shows both which motions ended and their order.
 * The last two tests call DPTweenEasing.GetEasingFactor with the other three arguments fixed at 0,
 * 1 and 1. With those arguments the result is the curve's progress at the given time.
 */
using System;
using System.Collections.Generic;
using DRATEREX.Base.Tween;
using UnityEngine;
using Xunit;

public class TweenTests : EngineTest
{
    /// <summary>
    /// xUnit builds a new test-class instance for each test, so every test starts with this list
    /// empty.
    /// </summary>
    private readonly List<string> finished = new List<string>();

    /// <summary>
    /// Each callback appends its name when its tween completes, so the list order is the completion
    /// order.
    /// </summary>
    private UnityEngine.Events.UnityAction Done(string name) => () => finished.Add(name);

    [Fact]
    public void Tweens_MoveScaleRotateAndShake_RunInSequenceWithTheirEase_AndCallBack()
    {
        var t = new GameObject("Button").transform;
        t.DPMove(new Vector3(10, 0, 0), 1f, DPTweenEaseType.LinearNone, Done("move"));
        t.DPScale(new Vector3(2, 2, 2), 0.5f, DPTweenEaseType.QuadOut, Done("scale"));
        t.DPRotate(new Vector3(0, 0, 90), Done("rotate"));
        t.DPShake(RectTransform.Axis.Vertical, 0.5f, 2f, Done("shake"));

        // The motions run one after another, not together. Halfway through the one-second linear
        // move x is near 5, while the scale is still untouched and nothing has finished.
        EngineHost.Run(0.5f);
        Assert.InRange(t.position.x, 4.6f, 5.4f);
        Assert.Equal(Vector3.one, t.localScale);
        Assert.Empty(finished);

        Assert.True(EngineHost.RunUntil(() => finished.Count == 1, 2f));
        Assert.Equal(new Vector3(10, 0, 0), t.position);
        EngineHost.Run(0.25f);
        // The scale goes from 1 to 2, and quad-out reaches 0.75 of the way at half time, so x is 1
        // + 0.75 × 1 = 1.75.
        Assert.InRange(t.localScale.x, 1.7f, 1.85f); // quad out: three quarters of the way at half time
        Assert.True(EngineHost.RunUntil(() => finished.Count == 2, 2f));
        Assert.Equal(new Vector3(2, 2, 2), t.localScale);

        EngineHost.Run(0.5f);
        // The rotation starts only once the scale has finished; half a second in, it is near
        // halfway to 90.
        Assert.InRange(t.localEulerAngles.z, 40f, 50f);
        Assert.True(EngineHost.RunUntil(() => finished.Count == 3, 2f));
        Assert.InRange(t.localEulerAngles.z, 89.9f, 90.1f);

        float swing = 0f;
        // The predicate runs on every step, so swing keeps the largest vertical offset seen while
        // shaking.
        Assert.True(EngineHost.RunUntil(() => { swing = Math.Max(swing, Math.Abs(t.position.y)); return finished.Count == 4; }, 2f));
        Assert.InRange(swing, 1f, 2f);
        // The shake ends back at the position the move left.
        Assert.Equal(new Vector3(10, 0, 0), t.position);
        Assert.Equal(new[] { "move", "scale", "rotate", "shake" }, finished);
    }

    [Fact]
    public void StopCurrent_GoesOnWithTheNextMotionFromWhereItStopped_StopAll_DropsTheRest()
    {
        var t = new GameObject("Panel").transform;
        t.DPMoveLocal(new Vector3(10, 0, 0), Done("right"));
        t.DPMoveLocal(new Vector3(0, 10, 0), Done("up"));
        t.DPScale(Vector3.zero, Done("scale"));

        // Half a second into the first local move it is stopped, and the second move then starts
        // from that x.
        EngineHost.Run(0.5f);
        t.StopCurrent();
        EngineHost.Run(0.5f);
        Assert.InRange(t.localPosition.x, 2f, 3f);
        Assert.InRange(t.localPosition.y, 4.6f, 5.4f);

        // After StopAll the queued scale never runs and no callback fires, even after three more
        // seconds.
        t.StopAll();
        var stoppedAt = t.localPosition;
        EngineHost.Run(3f);
        Assert.Equal(stoppedAt, t.localPosition);
        Assert.Equal(Vector3.one, t.localScale);
        Assert.Empty(finished);
    }

    [Fact]
    public void RectTransform_LocalMoveSetsTheAnchoredPosition_AndScaleKeepsItsDepth()
    {
        var rect = (RectTransform)new GameObject("Shop", typeof(RectTransform)).transform;
        // A Vector2 local move on a RectTransform is checked against anchoredPosition.
        rect.DPMoveLocal(new Vector2(30, -20), 0.2f, DPTweenEaseType.CubicOut, Done("move"));
        rect.DPScale(new Vector2(0.5f, 0.5f), 0.2f, DPTweenEaseType.BackInOut, Done("scale"));

        Assert.True(EngineHost.RunUntil(() => finished.Count == 2, 2f));
        Assert.Equal(new Vector2(30, -20), rect.anchoredPosition);
        // A Vector2 scale changes x and y only, and z stays 1.
        Assert.Equal(new Vector3(0.5f, 0.5f, 1f), rect.localScale);
    }

    [Fact]
    public void EveryEase_GoesFromTheStartToTheEnd()
    {
        foreach (DPTweenEaseType ease in Enum.GetValues(typeof(DPTweenEaseType)))
        {
            // Every ease must give 0 at time 0 and 1 at time 1, within 0.001.
            Assert.True(Math.Abs(DPTweenEasing.GetEasingFactor(ease, 0f, 0f, 1f, 1f)) < 1e-3f, ease + " at its start");
            Assert.True(Math.Abs(DPTweenEasing.GetEasingFactor(ease, 1f, 0f, 1f, 1f) - 1f) < 1e-3f, ease + " at its end");
        }
    }

    [Theory]
    [InlineData(DPTweenEaseType.LinearEaseIn, 0.5f, 0.5f)]
    [InlineData(DPTweenEaseType.QuadIn, 0.5f, 0.25f)]
    [InlineData(DPTweenEaseType.CubicOut, 0.5f, 0.875f)]
    [InlineData(DPTweenEaseType.SineInOut, 0.5f, 0.5f)]
    [InlineData(DPTweenEaseType.StrongIn, 0.5f, 0.03125f)]
    [InlineData(DPTweenEaseType.BackIn, 0.2f, -0.04645f)]
    [InlineData(DPTweenEaseType.BounceOut, 0.5f, 0.765625f)]
    [InlineData(DPTweenEaseType.ElasticOut, 0.2f, 1.125f)]
    public void Eases_FollowTheirCurves(DPTweenEaseType ease, float time, float expected)
    {
        // Compared to three decimal places. For example QuadIn is 0.5² = 0.25, CubicOut is 1 −
        // 0.5³ = 0.875 and StrongIn is 0.5⁵ = 0.03125. BackIn dips below 0 early, and ElasticOut
        // overshoots past 1.
        Assert.Equal(expected, DPTweenEasing.GetEasingFactor(ease, time, 0f, 1f, 1f), 3);
    }
}
