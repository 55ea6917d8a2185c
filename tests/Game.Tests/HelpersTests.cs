/*
 * Checks small engine helpers in isolation on objects built in code: a sprite-frame animator,
 * components that place objects for the screen's aspect, and one that reads aspect-ratio entries
 * into outlines. Each test sets a 1920×1080 screen or builds its own orthographic main camera,
 * then steps the engine. Positions are compared with a tolerance comparer, because the expected
 * coordinates are rounded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using ZalnoNix;

public class HelpersTests : EngineTest
{
    /// <summary>
    /// Blank 4×4 sprites; the tests compare them by reference, so their content does not matter.
    /// </summary>
    private static Sprite[] Frames(int count) =>
        Enumerable.Range(0, count).Select(i => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero)).ToArray();

    /// <summary>
    /// At 10 frames per second each frame lasts 0.1 seconds.
    /// </summary>
    private static ImageAnimationClip Clip(string name, Sprite[] frames, ImageAnimationClip.AnimationTypes type) =>
        new ImageAnimationClip { ClipName = name, Frames = frames, FPS = 10f, AnimationType = type };

    [Fact]
    public void ImageAnimations_AdvanceOverTime_LoopingOrStoppingAtTheirLastFrame()
    {
        var once = Frames(3);
        var loop = Frames(2);
        var go = new GameObject("Hand");
        var animator = go.AddComponent<ImageAnimator>().Set("clips", new[] {
            Clip("Wave", once, ImageAnimationClip.AnimationTypes.PlayOnce), Clip("Blink", loop, ImageAnimationClip.AnimationTypes.Looping) });
        var renderer = go.GetComponent<SpriteRenderer>();
        var done = new List<(string, float)>();
        animator.OnAnimationDone += clip => done.Add((clip, Time.time));

        // Play shows the first frame at once, and the second one 0.1 s later.
        animator.Play("Wave");
        Assert.Same(once[0], renderer.sprite);
        EngineHost.Run(0.1f);
        Assert.Same(once[1], renderer.sprite);
        EngineHost.Run(0.5f);
        Assert.Same(once[2], renderer.sprite);
        // A play-once clip stops on its last frame and reports done once, at about 0.3 s: three
        // frames of 0.1 s each.
        Assert.Equal("Wave", Assert.Single(done).Item1);
        Assert.InRange(done[0].Item2, 0.29f, 0.35f);

        animator.Play("Blink");
        var seen = new List<Sprite>();
        // The looping clip alternates every 0.1 s, starting from its second frame, and never
        // reports done.
        for (int i = 0; i < 5; i++) { EngineHost.Run(0.1f); seen.Add(renderer.sprite); }
        Assert.Equal(new[] { loop[1], loop[0], loop[1], loop[0], loop[1] }, seen);
        Assert.Single(done);

        animator.Play("Missing");
        Assert.True(Logged("Could not find clip: Missing"));
    }

    /// <summary>
    /// Tagged MainCamera so Camera.main finds it; it is orthographic with the default size, a
    /// half-height of 5 units.
    /// </summary>
    private static Camera MainCamera(float z = 0f)
    {
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.transform.position = new Vector3(0, 0, z);
        var camera = go.AddComponent<Camera>();
        camera.orthographic = true;
        return camera;
    }

    [Fact]
    public void ScreenFitting_PlacesObjectsForTheScreensAspect()
    {
        Screen.SetResolution(1920, 1080, true);
        var camera = MainCamera(-10f);
        new GameObject("Frame rate").AddComponent<SetFrameRate>();
        Assert.Equal(60, Application.targetFrameRate);

        var button = new GameObject("Corner button");
        button.SetActive(false);
        // Set while the object is inactive, so the field is in place when the component becomes
        // active. View point (1,1) is the top-right corner: half-width 5 × 1920/1080 ≈ 8.889,
        // half-height 5.
        button.AddComponent<AutoFitScreen>().Set("positionInView", new Vector2(1f, 1f));
        button.SetActive(true);
        Assert.Equal(new Vector3(8.889f, 5f, 0f), button.transform.position, new Vector3Comparer());

        var left = new GameObject("Left panel");
        left.transform.position = new Vector3(-6f, 1f, 0f);
        left.AddComponent<OrthoScreenAlign>().cameraToAlignTo = camera;
        var right = new GameObject("Right panel");
        right.transform.position = new Vector3(6f, 1f, 0f);
        right.AddComponent<ScreenAlign>().cameraToAlignTo = camera;
        EngineHost.Step();

        // 0.667 from the 4:3 band's edge: the same distance from the real left edge, and the same share
        // of the full width from the real right edge.
        Assert.Equal(new Vector3(-8.222f, 1f, 0f), left.transform.position, new Vector3Comparer());
        // 6 is 90% of the 4:3 half-width of 6.667, and 90% of the real half-width of 8.889 is 8.
        Assert.Equal(new Vector3(8f, 1f, 0f), right.transform.position, new Vector3Comparer());
        Assert.NotNull(GameObject.Find("Cube"));
    }

    [Fact]
    public void AspectRatioOutlines_AreFittedToTheScreenHeight_AndAnEntryWithoutSeparatorEndsTheRead()
    {
        Screen.SetResolution(1920, 1080, true);
        var helper = MainCamera().gameObject.AddComponent<AspectRatioHelper>();
        // 16:x is skipped, and wide, which has no separator, ends the read, so 1:1 is never seen.
        helper.Resolutions = new List<string> { "1024x768", "16:x", "4:3", "wide", "1:1" };
        EngineHost.Step();

        Assert.Equal(new[] { "1024x768", "4:3" }, helper.data.Select(d => d.name));
        // 4:3 at a half-height of 5 gives a half-width of 6.667; the outline sits 0.3 in front of
        // the camera at z 0.
        Assert.Equal(new Vector3(-6.667f, -5f, 0.3f), helper.data[0].lb, new Vector3Comparer());
        Assert.Equal(new Vector3(6.667f, 5f, 0.3f), helper.data[1].rt, new Vector3Comparer());
    }

    private class Vector3Comparer : IEqualityComparer<Vector3>
    {
        /// <summary>
        /// Vectors count as equal within 0.01; every vector hashes to 0, so hashed lookups fall
        /// back to this tolerant Equals.
        /// </summary>
        public bool Equals(Vector3 a, Vector3 b) => (a - b).magnitude < 0.01f;
        public int GetHashCode(Vector3 v) => 0;
    }
}
