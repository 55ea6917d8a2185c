/*
 * Tests touch input, raycast receivers and the drag components in scenes built by TouchTest. Scene
 * registers a scene containing a tagged main camera that carries the raycast camera, lets the test
 * add objects, loads the scene and steps one frame. Touch converts a world point to screen
 * coordinates through that camera and feeds one touch per frame, so a drag is a Began, a run of
 * Moved frames, then an Ended. The base constructor turns move detection off. Handlers append to
 * events, and each test compares the whole list, so an extra or missing callback fails the test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZenvoRix;

/// <summary>A scene seen by a perspective camera at z = -10 that casts touch rays (DPRaycastCamera), and fingers on the screen.</summary>
public abstract class TouchTest : EngineTest
{
    protected Camera cam;
    protected readonly List<string> events = new List<string>();

    /// <summary>
    /// detectMove is static, so each test starts with it off whatever an earlier test set.
    /// </summary>
    protected TouchTest() { DPRaycaster.detectMove = false; }

    protected void Scene(Action build, string name = "Test")
    {
        EngineHost.AddScene(name, () =>
        {
            var go = new GameObject("Main Camera", typeof(Camera), typeof(DPRaycastCamera)) { tag = "MainCamera" };
            go.transform.position = new Vector3(0, 0, -10);
            cam = go.GetComponent<Camera>();
            build();
        });
        // cam is assigned inside the scene builder, which runs during this load, so ScreenOf can
        // be used only after Scene returns.
        SceneManager.LoadScene(name);
        EngineHost.Step();
    }

    protected static T Make<T>(string name, Vector3 position, params Type[] more) where T : Component
    {
        var go = new GameObject(name, more);
        go.transform.position = position;
        // The object is created with the types in more; if one of them is T, that component is
        // returned, otherwise T is added.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    protected Vector2 ScreenOf(Vector3 world) => cam.WorldToScreenPoint(world);

    /// <summary>
    /// Each frame sets the same touch again before stepping, so frames: 30 holds the finger at one
    /// point for 30 frames.
    /// </summary>
    protected void Touch(TouchPhase phase, Vector3 world, int finger = 0, int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.SetTouches(new Touch { fingerId = finger, phase = phase, position = ScreenOf(world) });
            EngineHost.Step();
        }
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, was {actual}");
}

public class TouchDragTests : TouchTest
{
    private DPRaycastReceiver Receiver(string name, Vector3 position)
    {
        var r = Make<DPRaycastReceiver>(name, position, typeof(BoxCollider));
        // The hit z is logged to one decimal; a ray from the camera hits a default unit box
        // centred at the origin on its front face, at z = -0.5.
        r.OnTouch += h => events.Add($"{name} touch {h.worldPosition.z:F1}");
        r.OnTouching += h => events.Add($"{name} touching");
        r.OnRelease += h => events.Add($"{name} release");
        r.OnTouchAndRelease += h => events.Add($"{name} tap");
        return r;
    }

    private static DPPlaneController Plane(float width, float height)
    {
        var p = Make<DPPlaneController>("DragPlane", Vector3.zero);
        // The plane uses its own transform, and a width and height of 4 around the origin give
        // bounds of -2 to 2 on each axis.
        p.plane = p.transform; p.width = width; p.height = height;
        return p;
    }

    private void Watch(DPDrag drag)
    {
        drag.OnDragStart += d => events.Add("start");
        drag.OnDragStop += d => events.Add("stop");
        drag.OnDragStopByScript += d => events.Add("stop by script");
    }

    [Fact]
    public void TouchDispatch_EngineAndFakeTouchesReachTheSenderByPhase()
    {
        // Stationary counts as touching, Canceled as up, and a fake touch added through DPInput
        // arrives flagged as fake with its own finger id.
        var sender = DPTouchEventSender.Instance;
        sender.OnTouchDown += t => events.Add($"down {t.fingerId} {t.touchPosition} {t.isFake}");
        sender.OnTouching += t => events.Add($"touching {t.touchPhase} {t.touchPosition}");
        sender.OnTouchUp += t => events.Add($"up {t.touchPhase} {t.touchPosition}");
        EngineHost.SetTouches(new Touch { fingerId = 3, phase = TouchPhase.Began, position = new Vector2(100, 200) });
        EngineHost.Step();
        EngineHost.SetTouches(new Touch { fingerId = 3, phase = TouchPhase.Moved, position = new Vector2(110, 200) });
        EngineHost.Step();
        EngineHost.SetTouches(new Touch { fingerId = 3, phase = TouchPhase.Stationary, position = new Vector2(110, 200) });
        EngineHost.Step();
        EngineHost.SetTouches(new Touch { fingerId = 3, phase = TouchPhase.Canceled, position = new Vector2(110, 200) });
        EngineHost.Step();
        DPInput.AddFakeTouch(new DPTouch(-2, TouchPhase.Began, new Vector2(5, 6), Vector2.zero, 0f, false, true));
        EngineHost.Step(2);

        Assert.Equal(new[] { "down 3 (100.0, 200.0) False", "touching Moved (110.0, 200.0)", "touching Stationary (110.0, 200.0)",
            "up Canceled (110.0, 200.0)", "down -2 (5.0, 6.0) True" }, events);
        Assert.Same(sender, DPTouchEventSender.Instance);
        // Loading a new scene keeps the same sender, and only one sender exists.
        Scene(() => { });
        Assert.Same(sender, DPTouchEventSender.Instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<DPTouchEventSender>());
    }

    [Fact]
    public void Tap_AReceiverGetsTouchesOverItsCollider_NotElsewhereOrUnderTheUI()
    {
        GameObject button = null;
        Scene(() =>
        {
            Receiver("Cube", Vector3.zero);
            new GameObject("EventSystem", typeof(EventSystem));
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            button = new GameObject("Button", typeof(RectTransform), typeof(Image));
            button.transform.SetParent(canvas.transform);
            button.SetActive(false);
        });
        // Move detection is switched on so that the Moved touch raises "touching".
        DPRaycaster.detectMove = true;
        Touch(TouchPhase.Began, Vector3.zero);
        Touch(TouchPhase.Moved, new Vector3(0.2f, 0, 0));
        Touch(TouchPhase.Ended, new Vector3(0.2f, 0, 0));
        // A touch at x = 3, off the cube, raises nothing.
        Touch(TouchPhase.Began, new Vector3(3, 0, 0));
        Touch(TouchPhase.Ended, new Vector3(3, 0, 0));
        Assert.Equal(new[] { "Cube touch -0.5", "Cube touching", "Cube release", "Cube tap" }, events);

        events.Clear();
        // With the UI image active, the same touches reach the UI, and the cube receives none of
        // them.
        button.SetActive(true);
        Touch(TouchPhase.Began, Vector3.zero);
        Touch(TouchPhase.Moved, new Vector3(0.2f, 0, 0));
        Touch(TouchPhase.Ended, new Vector3(0.2f, 0, 0));
        Assert.Empty(events);
    }

    [Fact]
    public void Tap_TheNearestColliderTakesTheTouch_NoMovesWithoutMoveDetection_AndATapNeedsTheSameReceiver()
    {
        DPRaycastReceiver front = null;
        Scene(() =>
        {
            Receiver("Back", new Vector3(0, 0, 2));
            front = Receiver("Front", Vector3.zero);
            Receiver("Side", new Vector3(3, 0, 0));
        });
        // Front, nearer the camera, takes the touch over Back behind it; the Moved frame raises
        // nothing because move detection is off.
        Touch(TouchPhase.Began, Vector3.zero);
        Touch(TouchPhase.Moved, Vector3.zero);
        // Ending over Side raises Side's release but no tap, since a tap needs the receiver that
        // took the touch.
        Touch(TouchPhase.Ended, new Vector3(3, 0, 0));
        // With Front disabled, a touch and release over it raise nothing at all, not even on Back
        // behind it.
        front.enabled = false;
        Touch(TouchPhase.Began, Vector3.zero);
        Touch(TouchPhase.Ended, Vector3.zero);
        Assert.Equal(new[] { "Front touch -0.5", "Side release" }, events);
    }

    [Fact]
    public void DragOnPlane_TheObjectFollowsTheFingerWithinThePlaneBounds()
    {
        DPDragOnPlane drag = null;
        Scene(() =>
        {
            var plane = Plane(4, 4);
            drag = Make<DPDragOnPlane>("Candy", Vector3.zero, typeof(BoxCollider));
            drag.planeController = plane;
            drag.clampIntoPlaneBounds = true;
        });
        Watch(drag);
        Touch(TouchPhase.Began, Vector3.zero);
        Touch(TouchPhase.Moved, new Vector3(1, 1, 0));
        // After one Moved frame, the object has covered only part of the way to x = 1, so it
        // follows the finger gradually; 30 frames bring it there.
        Assert.InRange(drag.transform.position.x, 0.2f, 0.5f);
        Touch(TouchPhase.Moved, new Vector3(1, 1, 0), frames: 30);
        Near(new Vector3(1, 1, 0), drag.transform.position);
        Touch(TouchPhase.Moved, new Vector3(5, -1, 0), frames: 30);
        // A finger at x = 5 is clamped to the plane edge at x = 2, while y = -1 lies inside the
        // bounds.
        Near(new Vector3(2, -1, 0), drag.transform.position);
        Assert.True(drag.userDragging);
        Touch(TouchPhase.Ended, new Vector3(5, -1, 0));
        EngineHost.Step(10);
        // After release, the object stays at the edge for ten frames.
        Near(new Vector3(2, -1, 0), drag.transform.position);
        Assert.False(drag.userDragging);
        Assert.Equal(new[] { "start", "stop" }, events);
    }

    [Fact]
    public void DragOnPlane_SetUpWithNoSpeedOnRelease_StopsWhereItIsLetGo()
    {
        DPDragOnPlane drag = null;
        Scene(() =>
        {
            drag = Make<DPDragOnPlane>("Candy", Vector3.zero, typeof(BoxCollider));
            drag.planeController = Plane(4, 4);
        });
        // With a maximum release speed of 0, nothing carries the object on after the finger lifts.
        drag.SetupDragOnPlane(drag.planeController, maxSpeedOnRelease: 0f);
        Touch(TouchPhase.Began, Vector3.zero);
        Touch(TouchPhase.Moved, new Vector3(1, 1, 0), frames: 3);
        Touch(TouchPhase.Ended, new Vector3(1, 1, 0));
        var released = drag.transform.position;
        EngineHost.Step(10);
        Near(released, drag.transform.position);
    }

    [Fact]
    public void DragOnPlane_WithoutAPlaneTheObjectStaysPut_IdleDraggedAndDestroyed()
    {
        DPDragOnPlane drag = null;
        Scene(() => drag = Make<DPDragOnPlane>("Candy", Vector3.zero, typeof(BoxCollider)));
        Touch(TouchPhase.Began, Vector3.zero);
        Touch(TouchPhase.Moved, new Vector3(1, 0, 0), frames: 3);
        Touch(TouchPhase.Ended, new Vector3(1, 0, 0));
        // With no plane controller, the object does not move, and destroying it then logs no
        // exception.
        Near(Vector3.zero, drag.transform.position);
        UnityEngine.Object.Destroy(drag.gameObject);
        EngineHost.Step();
        Assert.DoesNotContain(Log, line => line.Contains("Exception"));
    }

    [Fact]
    public void PlaneController_APointInFrontOfThePlaneIsProjectedOntoIt()
    {
        DPDragOnPlane drag = null;
        Scene(() =>
        {
            drag = Make<DPDragOnPlane>("Candy", Vector3.zero, typeof(BoxCollider));
            drag.planeController = Plane(4, 4);
        });
        // A point 3 units in front of the plane is projected straight onto it at z = 0.
        Near(new Vector3(1, 1, 0), drag.planeController.RaycastPointOnSurface(new Vector3(1, 1, 3), drag));
    }

    [Fact]
    public void Mouse_OnADesktopTheLeftButtonDragsLikeAFinger()
    {
        // On a desktop platform, the left mouse button is read like a finger.
        Application.platform = RuntimePlatform.WindowsPlayer;
        DPDragOnPlane drag = null;
        Scene(() =>
        {
            drag = Make<DPDragOnPlane>("Candy", Vector3.zero, typeof(BoxCollider));
            drag.planeController = Plane(4, 4);
        });
        Watch(drag);
        EngineHost.SetMouse(ScreenOf(Vector3.zero), true);
        EngineHost.Step();
        EngineHost.SetMouse(ScreenOf(new Vector3(1, 1, 0)), true);
        EngineHost.Step(30);
        Near(new Vector3(1, 1, 0), drag.transform.position);
        EngineHost.SetMouse(ScreenOf(new Vector3(1, 1, 0)), false);
        EngineHost.Step();
        Assert.Equal(new[] { "start", "stop" }, events);
    }

    [Fact]
    public void Drag_ASecondFingerDoesNotTakeIt_AndScriptOrDisableEndIt()
    {
        DPDragOnPlane drag = null;
        Scene(() =>
        {
            drag = Make<DPDragOnPlane>("Candy", Vector3.zero, typeof(BoxCollider));
            drag.planeController = Plane(4, 4);
        });
        Watch(drag);
        Touch(TouchPhase.Began, Vector3.zero, finger: 1);
        // A second finger touching and lifting while finger 1 drags neither takes over the drag
        // nor raises any event.
        Touch(TouchPhase.Began, Vector3.zero, finger: 2);
        Touch(TouchPhase.Ended, Vector3.zero, finger: 2);
        Assert.True(drag.userDragging);
        // StopDragging raises the by-script stop rather than stop, and finger 1's later end then
        // raises nothing.
        drag.StopDragging();
        Touch(TouchPhase.Ended, Vector3.zero, finger: 1);
        Touch(TouchPhase.Began, Vector3.zero, finger: 1);
        // Disable, called right after a new start, ends the drag with no stop event, ignores later
        // moves and leaves the body with gravity on.
        drag.Disable();
        Touch(TouchPhase.Moved, new Vector3(1, 0, 0), finger: 1, frames: 5);
        Touch(TouchPhase.Ended, new Vector3(1, 0, 0), finger: 1);
        Assert.Equal(new[] { "start", "stop by script", "start" }, events);
        Near(Vector3.zero, drag.transform.position);
        Assert.False(drag.userDragging);
        Assert.True(drag.GetComponent<Rigidbody>().useGravity);
    }

    [Fact]
    public void DragOnColliders_TheObjectRidesTheSurfacesUnderTheFinger()
    {
        DPDragOnColliders drag = null;
        Scene(() =>
        {
            // The table's front face is at z = -0.5 and the shelf's at z = -1.5 (centre minus half
            // of a depth of 1), matching the finger points used below.
            Make<BoxCollider>("Table", new Vector3(-2, 0, 0)).size = new Vector3(2, 4, 1);
            Make<BoxCollider>("Shelf", new Vector3(2, 0, -1)).size = new Vector3(2, 4, 1);
            var go = new GameObject("Gum") { layer = 8 };
            go.transform.position = new Vector3(-2, 0, -1);
            go.AddComponent<SphereCollider>();
            var surfaces = go.AddComponent<DPColliderSurfaceController>();
            surfaces.collidersToConsider = new List<GameObject> { go };
            drag = go.AddComponent<DPDragOnColliders>();
            drag.dragObjectLerper = new DPMultiSurfacesDragObjectLerper { interpolateBetweenObjects = false };
        });
        Watch(drag);
        Touch(TouchPhase.Began, new Vector3(-2, 0, -1));
        Touch(TouchPhase.Moved, new Vector3(-2.5f, 1, -0.5f));
        Near(new Vector3(-2.5f, 1, -0.5f), drag.transform.position, 0.05f);

        // The messages call the trigger callbacks directly; entering one surface sets isInSurface.
        drag.gameObject.SendMessage("OnTriggerEnter", drag.GetComponent<Collider>());
        Touch(TouchPhase.Moved, new Vector3(-1.5f, 1, -0.5f), frames: 2);
        Assert.True(drag.isInSurface);
        drag.gameObject.SendMessage("OnTriggerEnter", drag.GetComponent<Collider>()); // a second surface, left again
        // After two enters and one exit, isInSurface stays true.
        drag.gameObject.SendMessage("OnTriggerExit", drag.GetComponent<Collider>());
        Touch(TouchPhase.Moved, new Vector3(-1.5f, 1, -0.5f));
        Assert.True(drag.isInSurface);
        // While in a surface, one frame toward x = -1.5 leaves the object between -2.3 and -1.6.
        Assert.InRange(drag.transform.position.x, -2.3f, -1.6f);
        Touch(TouchPhase.Moved, new Vector3(2, 0, -1.5f), frames: 2);
        // Over the shelf, the object reaches the shelf's front face at z = -1.5.
        Near(new Vector3(2, 0, -1.5f), drag.transform.position, 0.05f);
        Touch(TouchPhase.Ended, new Vector3(2, 0, -1.5f));
        Assert.Equal(new[] { "start", "stop" }, events);
    }

    [Fact]
    public void DragRotate_TurnsAroundTheCenterWithinItsRange_AndResetsItsAngle()
    {
        DPDragRotate wheel = null;
        Scene(() =>
        {
            var center = new GameObject("Center").transform;
            // Euler(-90, 0, 0) turns the centre's up axis to point toward the camera along -z, so
            // the wheel turns in the screen plane.
            center.rotation = Quaternion.Euler(-90, 0, 0);
            wheel = Make<DPDragRotate>("Wheel", Vector3.zero);
            wheel.GetComponent<SphereCollider>().radius = 1.5f;
            wheel.Set("dragCenter", center).Set("camera", cam);
        });
        var angles = new List<float>();
        wheel.OnDragStart += w => events.Add("start");
        wheel.OnDrag += w => angles.Add(w.GetCurrentAngle());
        wheel.OnDragStop += w => events.Add("stop");
        Touch(TouchPhase.Began, Vector3.up);
        foreach (var p in new[] { Vector3.right, Vector3.down, Vector3.left, Vector3.up, Vector3.right })
            Touch(TouchPhase.Moved, p);
        Touch(TouchPhase.Ended, Vector3.right);

        Assert.Equal(new[] { "start", "stop" }, events);
        // The angle rises by 90° per quarter turn and stays at 270°, the top of its range, for the
        // later moves; in the final pose the wheel's up points left.
        Assert.Equal(new[] { 90f, 180f, 270f, 270f, 270f, 270f }, angles.ConvertAll(a => Mathf.Round(a)));
        Near(Vector3.left, wheel.transform.up);
        // Reset returns the current angle to 0.
        wheel.Reset();
        Assert.Equal(0f, wheel.GetCurrentAngle());
    }

    [Fact]
    public void ChocolateDragRotate_TurnsFreelyAndStopsWhenItsUserSaysSo()
    {
        ChocolateDragRotate lever = null;
        Scene(() =>
        {
            var center = new GameObject("Center").transform;
            center.rotation = Quaternion.Euler(-90, 0, 0);
            lever = Make<ChocolateDragRotate>("Lever", Vector3.zero);
            lever.GetComponent<SphereCollider>().radius = 1.5f;
            lever.Set("dragCenter", center).Set("camera", cam);
        });
        var total = 0f;
        lever.OnDragStart += () => events.Add("start");
        lever.OnDragEnd += () => events.Add("end");
        // Each callback passes an angle step. Starting at right, the moves through up and left sum
        // to -180°, and the handler then stops the drag, so later moves no longer turn the lever
        // and no end event is raised.
        lever.OnDragging += a => { total += a; if (total <= -180f) lever.StopDragging(); };
        Touch(TouchPhase.Began, Vector3.right);
        foreach (var p in new[] { Vector3.up, Vector3.left, Vector3.down, Vector3.right })
            Touch(TouchPhase.Moved, p);
        Touch(TouchPhase.Ended, Vector3.right);
        Assert.Equal(new[] { "start" }, events);
        Assert.Equal(-180f, Mathf.Round(total));
        // Half a turn leaves the lever's up pointing down.
        Near(Vector3.down, lever.transform.up);
    }
}
