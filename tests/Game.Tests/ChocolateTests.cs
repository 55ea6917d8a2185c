/*
 * Drives the chocolate scene with simulated single-finger touches and checks what the machine
 * does, from spawning on the conveyor, through the decorating table, to packing and the result
 * screen. Any test that touches the screen must call Load first, because Touch projects world
 * points with the camera that Load caches. Each Touch frame sets one touch and advances one engine
 * step, and the drag helpers turn seconds into step counts at 30 steps per second. Trigger and
 * collision contacts are sent by hand with SendMessage or derived from collider bounds by
 * RunWithTriggers. Private fields are read by reflection to learn which texture, colour or shape a
 * tool holds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZenvoRix;

/// <summary>The chocolate machine, in the example's scene seen from above: a finger taps and drags on the screen.</summary>
public class ChocolateTests : EngineTest
{
    private Camera cam;

    /// <summary>
    /// xUnit builds a new instance for every test, so this static flag is set again before each
    /// one. Being static, it also stays set for whatever runs after these tests.
    /// </summary>
    public ChocolateTests() { DPRaycaster.detectMove = false; }

    /// <summary>
    /// Must run before Touch, Tap or any drag helper, since those project through cam. SpawnLimit
    /// reloads the scene without calling it again, so cam keeps the camera cached here.
    /// </summary>
    private void Load()
    {
        Scenes.RegisterAll();
        SceneManager.LoadScene(nameof(SceneType.chocolate));
        // SceneManager.LoadScene finishes on the next frame, so one step is needed before
        // Camera.main and GameObject.Find see the new scene.
        EngineHost.Step();
        cam = Camera.main;
    }

    /// <summary>
    /// GameObject.Find only sees active objects; a wrong or inactive name gives null and the
    /// GetComponent call then throws.
    /// </summary>
    private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Reads a non-public instance field by name. GetField with these flags does not return private
    /// fields declared on a base type, so the name must belong to the runtime type itself. A wrong
    /// name throws on GetValue, and a wrong T throws on the cast.
    /// </summary>
    private static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// Every frame uses finger 0 and the same phase. WorldToScreenPoint also returns depth in z,
    /// which is dropped when the Vector3 is assigned to the Vector2 position.
    /// </summary>
    private void Touch(TouchPhase phase, Vector3 world, int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.SetTouches(new Touch { fingerId = 0, phase = phase, position = cam.WorldToScreenPoint(world) });
            EngineHost.Step();
        }
    }

    /// <summary>
    /// Takes two steps in all: a Began frame, then an Ended frame at the object's current position.
    /// </summary>
    private void Tap(string name)
    {
        var position = GameObject.Find(name).transform.position;
        Touch(TouchPhase.Began, position);
        Touch(TouchPhase.Ended, position);
    }

    /// <summary>
    /// Assumes the newest candy is last in the active list. When the limit is already reached, as
    /// in the seventh call of the first test, no candy is added and the one returned was spawned
    /// earlier.
    /// </summary>
    private Chocolate Spawn()
    {
        Tap("SpawnButton");
        EngineHost.Run(2.5f);
        return (Chocolate)CandyManager.GetAllActiveCandies().Last();
    }

    /// <summary>A chocolate comes along the conveyor to the pipe, which takes it up to the decorating table.</summary>
    private Chocolate SuckUp()
    {
        var chocolate = Spawn();
        // Moves the chocolate to a fixed point beside the pipe and calls the checker's trigger
        // method directly, so the pipe sees it without a physics overlap.
        chocolate.MyTransform.position = new Vector3(4f, 0.5f, -5f);
        Find<ChocolateConveyorChecker>("PipeChecker").SendMessage("OnTriggerEnter", chocolate.MyCollider);
        Tap("PipeButton");
        EngineHost.Run(3f);
        return chocolate;
    }

    /// <summary>
    /// Compares straight-line distance, so the default 0.05 tolerance bounds all three axes
    /// together.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f) =>
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, was {actual}");

    [Fact]
    public void Spawn_TheCentreButtonPutsAChocolateOnTheConveyor_AtMostSix_AndGreysAtSix()
    {
        Load();
        var button = Find<ChocolateButton>("SpawnButton");
        var onConveyor = GameObject.Find("PointOnTheConveyor").transform.position;
        for (int i = 0; i < 6; i++) Spawn();
        // Six taps give six chocolates, and the seventh at the end adds none.
        Assert.Equal(6, CandyManager.GetAllActiveCandies().Count);
        Assert.All(CandyManager.GetAllActiveCandies(), c => Near(onConveyor, c.MyTransform.position));
        // The grey state is checked by identity against the inactiveTexture held privately by
        // ChocolateSpawnButton on the same object.
        Assert.Same(Field<Texture>(button.GetComponent<ChocolateSpawnButton>(), "inactiveTexture"), button.GetComponent<MeshRenderer>().material.mainTexture);
        Assert.False(button.IsBlinking());

        Spawn();
        Assert.Equal(6, CandyManager.GetNumberOfActiveCandies());
    }

    [Fact]
    public void Button_DeactivatedWhileBlinking_StaysGreyWithItsInactiveTexture()
    {
        // The button is built without a scene, so this test needs neither Load nor touches.
        var button = new GameObject("Button", typeof(DPRaycastReceiver), typeof(MeshRenderer)).AddComponent<ChocolateButton>()
            .Set("colourChangeTime", 1f).Set("textureToReplace", new Texture2D(2, 2));
        var inactive = new Texture2D(2, 2);
        button.StartBlinking();
        EngineHost.Run(0.2f);
        // Deactivation comes 0.2 s into the blink, while blinking is still under way. The 1.5 s
        // that follows outlasts the value 1 given to colourChangeTime, so the texture is checked
        // after that much more time.
        button.Deactivate(inactive);
        EngineHost.Run(1.5f);
        Assert.Same(inactive, button.GetComponent<MeshRenderer>().material.mainTexture);
    }

    [Fact]
    public void Conveyor_ABeltDrivesTheChocolatesOnIt_UntilTheyLeaveIt()
    {
        Load();
        var chocolate = Spawn();
        var belt = Find<Conveyor>("Conveyor");
        // The belt's trigger and the floor's collision are both sent by hand. After one second the
        // chocolate should move at one unit per second along x, and the floor texture's x offset
        // should have passed 0.9.
        belt.SendMessage("OnTriggerEnter", chocolate.MyCollider);
        Find<ChocolateConveyorFloor>("ConveyorFloor").SendMessage("OnCollisionEnter", new Collision { collider = chocolate.MyCollider });
        EngineHost.Run(1f);
        Near(Vector3.right, chocolate.MyRigidbody.velocity);
        Assert.True(Find<Renderer>("ConveyorFloor").material.mainTextureOffset.x > 0.9f);

        // After leaving the belt the chocolate is stopped by hand. One step later it must still be
        // at rest, which shows the belt no longer drives it. Entering again restores the belt
        // speed within a single step.
        belt.SendMessage("OnTriggerExit", chocolate.MyCollider);
        chocolate.MyRigidbody.velocity = Vector3.zero;
        EngineHost.Step();
        Near(Vector3.zero, chocolate.MyRigidbody.velocity);
        belt.SendMessage("OnTriggerEnter", chocolate.MyCollider);
        EngineHost.Step();
        Near(Vector3.right, chocolate.MyRigidbody.velocity);
    }

    [Fact]
    public void SuckUp_ThePipeTakesTheClosestChocolateUpOntoTheTable_AndEnablesTheArm()
    {
        Load();
        var chocolate = SuckUp();
        var arm = Find<ChocolateMachineArm>("Arm");
        // The chocolate rests near ChocolateIn within 0.2, is scaled by three, and has left every
        // conveyor, so its conveyor count is zero.
        Near(GameObject.Find("ChocolateIn").transform.position, chocolate.MyTransform.position, 0.2f);
        Near(Vector3.one * 3f, chocolate.MyTransform.lossyScale);
        Assert.True(Find<ChocolateWorkingArea>("WorkingArea").IsEnabled());
        Assert.Equal(ChocolateMachineArmState.Idle, arm.GetState());
        Assert.Same(chocolate, arm.GetChocolate());
        Assert.IsType<ChocolateMachineColouringHead>(arm.GetEnabledHead());
        Assert.Equal(0, chocolate.GetComponent<CandyConveyorController>().ConveyorsCount);
    }

    [Fact]
    public void SwitchTool_TheSwitchChangesTheArmsHeadToAnotherOne()
    {
        Load();
        SuckUp();
        var arm = Find<ChocolateMachineArm>("Arm");
        var before = arm.GetEnabledHead();
        // Tap takes only two steps, so the head must already have changed when the assert runs.
        Tap("SwitchButton");
        Assert.NotSame(before, arm.GetEnabledHead());
        // Exactly one head among the arm's children may be enabled after the switch.
        Assert.Single(arm.GetComponentsInChildren<ChocolateMachineHead>(), h => h.isEnabled);
    }

    /// <summary>
    /// Looked up by name on every read, so it always gives the head's current position.
    /// </summary>
    private Transform Head => GameObject.Find("Head").transform;

    /// <summary>The finger takes the arm's head and drags it to each point in turn (at the head's height), holding it there a while.</summary>
    private void DragHead(params (Vector3 point, float seconds)[] stops)
    {
        // Begins at the head, then holds still for 10 frames before any move. Each stop lasts
        // CeilToInt(seconds * 30) frames, so 0.5 s gives 15 frames and 1 s gives 30. The height
        // comes from Head.position.y, read once per stop. DragHead never ends the touch, so
        // callers use Release for that; with no stops it only grabs the head.
        var start = Head.position;
        Touch(TouchPhase.Began, start);
        Touch(TouchPhase.Stationary, start, 10);
        foreach (var (point, seconds) in stops) Touch(TouchPhase.Moved, point.CopyChangeY(Head.position.y), Mathf.CeilToInt(seconds * 30f));
    }

    /// <summary>Holds the head at a point (at the head's height) until the condition holds, at most the given time.</summary>
    private bool HoldHead(Vector3 point, System.Func<bool> condition, float seconds = 3f)
    {
        // Sends one Moved frame per pass while the condition is false, for at most seconds * 30
        // passes, so the default 3 s allows 90 frames. The result is the condition checked once
        // more after the loop. Passing () => false with 0.5 s simply holds for 15 frames.
        for (int i = 0; i < seconds * 30f && !condition(); i++) Touch(TouchPhase.Moved, point.CopyChangeY(Head.position.y));
        return condition();
    }

    private void Release() => Touch(TouchPhase.Ended, Head.position);

    [Fact]
    public void Decorate_Colour_TheArmDipsIntoAColourAndSpraysTheChocolate()
    {
        Load();
        var chocolate = SuckUp();
        var arm = Find<ChocolateMachineArm>("Arm");
        var picker = Find<ChocolateUtilColourPicker>("PickerDark");
        var nozzle = Field<Transform>(picker, "customInteractionPoint");
        DragHead();
        // The arm must first snap to the nozzle, and then, while still held there, reach Dragged.
        Assert.True(HoldHead(nozzle.position, () => arm.GetState() == ChocolateMachineArmState.DraggedSnaped));
        Assert.True(HoldHead(nozzle.position, () => arm.GetState() == ChocolateMachineArmState.Dragged));
        HoldHead(chocolate.MyTransform.position, () => false, 0.5f);
        Release();
        EngineHost.Run(1.5f);
        var dark = Field<Color>(picker, "paint");
        Assert.Equal(ChocolateColour.Dark, chocolate.GetChocolateColour());
        Assert.Equal(dark, chocolate.GetColor());
        // Compared with Color's == operator rather than Assert.Equal, which would call Equals.
        Assert.True(dark == chocolate.GetComponentInChildren<MeshRenderer>().material.color);
        Assert.Equal(ChocolateMachineArmState.Idle, arm.GetState());
    }

    /// <summary>The decorating table with a chocolate on it and the given head on the arm, its tools moved in.</summary>
    private Chocolate Table<THead>(out THead head) where THead : ChocolateMachineHead
    {
        var chocolate = SuckUp();
        // Takes the first head of type THead in the scene, hands it to the machines manager, then
        // waits one second for the tools to move in.
        head = Object.FindObjectOfType<THead>();
        Find<ChocolateMachinesManager>("MachinesManager").ChangeHead(head);
        EngineHost.Run(1f);
        return chocolate;
    }

    /// <summary>
    /// A fixed point in WorkingArea's local space, turned into world space on every read, so it
    /// follows the area wherever it has moved.
    /// </summary>
    private static Vector3 ToolPoint => GameObject.Find("WorkingArea").transform.TransformPoint(new Vector3(5f, 3f, 0f));

    private static Texture2D Texture(Chocolate chocolate) => (Texture2D)chocolate.GetComponentInChildren<MeshRenderer>().material.mainTexture;

    /// <summary>
    /// GetPixel returns a Color, and the conversion to Color32 lets tests compare exact byte values
    /// rather than floats.
    /// </summary>
    private static Color32 Pixel(Chocolate chocolate) => Texture(chocolate).GetPixel(8, 8);

    /// <summary>Turns a dial by dragging a finger around its centre, anticlockwise as seen from above, in steps of 30 degrees.</summary>
    private void TurnDial(string name, int steps)
    {
        var centre = GameObject.Find(name).transform.position;
        // The points lie on a circle of radius 0.5 around the centre, one frame each, starting at
        // +z when i is 0 and moving 30 degrees per step toward +x. With steps = 3 the finger
        // passes (0, 0, 0.5), (0.25, 0, 0.433), (0.433, 0, 0.25) and (0.5, 0, 0), a 90 degree
        // sweep. The finger is then lifted at the centre itself.
        for (int i = 0; i <= steps; i++)
            Touch(i == 0 ? TouchPhase.Began : TouchPhase.Moved, centre + 0.5f * new Vector3(Mathf.Sin(i * 30f * Mathf.Deg2Rad), 0f, Mathf.Cos(i * 30f * Mathf.Deg2Rad)));
        Touch(TouchPhase.Ended, centre);
    }

    [Fact]
    public void Decorate_Pattern_TheHeadTakesTheRollsPatternAndRollsItOntoTheChocolate()
    {
        Load();
        var chocolate = Table(out ChocolateMachinePatternHead head);
        // Before rolling, the sampled pixel must be plain white.
        Assert.Equal((Color32)Color.white, Pixel(chocolate));
        DragHead((ToolPoint, 0.5f), (chocolate.MyTransform.position, 0.5f));
        var pattern = head.GetPattern();
        Assert.NotEqual(ChocolatePattern.None, pattern);
        Release();
        EngineHost.Run(2.5f);
        // The expected colour depends on which pattern the head took: magenta for Stripes, yellow
        // for any other.
        Assert.Equal((Color32)(pattern == ChocolatePattern.Stripes ? Color.magenta : Color.yellow), Pixel(chocolate));
    }

    [Fact]
    public void Decorate_Stamp_TurningTheGearChoosesTheStampThatTheHeadPressesIntoTheChocolate()
    {
        Load();
        var chocolate = Table(out ChocolateMachineStampHead head);
        var stamps = Object.FindObjectOfType<ChocolateUtilsContainerStamp>();
        // Three steps, a 90 degree sweep, leave the Smile stamp in the mould.
        TurnDial("StampGear", 3);
        Assert.Equal(ChocolateStamp.Smile, stamps.GetStamp());
        DragHead((ToolPoint, 0.5f), (chocolate.MyTransform.position, 0.5f));
        Assert.Equal(ChocolateStamp.Smile, head.GetCurrentStamp());
        Release();
        EngineHost.Run(2f);
        Assert.Equal((Color32)Color.red, Pixel(chocolate));
        // Single throws unless exactly one Splash system sits above y = -10. Only x and z are
        // compared with the chocolate, so height does not count.
        var splash = Object.FindObjectsOfType<ParticleSystem>().Single(p => p.name.StartsWith("Splash") && p.transform.position.y > -10f).transform.position;
        Assert.True(Vector2.Distance(new Vector2(splash.x, splash.z), new Vector2(chocolate.MyTransform.position.x, chocolate.MyTransform.position.z)) < 1.5f, splash.ToString());
    }

    [Fact]
    public void Stamp_TheStampGivenBackToTheMouldStaysUntilTheGearIsTurnedFarEnough()
    {
        Load();
        Table(out ChocolateMachineStampHead head);
        var stamps = Object.FindObjectOfType<ChocolateUtilsContainerStamp>();
        DragHead((ToolPoint, 0.5f));
        Release();
        EngineHost.Run(1f);
        // The head took Flower, and the mould now shows Smile.
        Assert.Equal(ChocolateStamp.Flower, head.GetCurrentStamp());
        Assert.Equal(ChocolateStamp.Smile, stamps.GetStamp());
        // One step, a 30 degree sweep, is not enough to change the mould, unlike the three steps
        // in the test above.
        TurnDial("StampGear", 1);
        Assert.Equal(ChocolateStamp.Smile, stamps.GetStamp());
    }

    [Fact]
    public void Decorate_Shape_PullingTheLeverBringsTheNextMould_WhichTheHeadPressesIntoANewShape()
    {
        Load();
        var chocolate = Table(out ChocolateMachineShapeHead head);
        // The mould nearest ToolPoint counts as the middle one, both before and after the lever is
        // pulled.
        var middle = GameObject.Find("Shapes").GetComponentsInChildren<ChocolateUtilShape>().OrderBy(u => Vector3.Distance(u.transform.position, ToolPoint)).First();
        TurnDial("ShapeLever", 3);
        EngineHost.Run(1f);
        var next = GameObject.Find("Shapes").GetComponentsInChildren<ChocolateUtilShape>().OrderBy(u => Vector3.Distance(u.transform.position, ToolPoint)).First();
        Assert.NotSame(middle, next);
        // The shape comes from the mould's private currentShape field, and the mesh names of both
        // the chocolate's renderer and its collider must match the shape's name.
        var shape = Field<ChocolateShape>(next, "currentShape");
        DragHead((ToolPoint, 0.5f), (chocolate.MyTransform.position, 0.5f));
        Assert.Equal(shape, head.GetCurrentShape());
        Release();
        EngineHost.Run(2f);
        Assert.Equal(shape.ToString(), chocolate.GetComponentInChildren<MeshFilter>().mesh.name);
        Assert.Equal(shape.ToString(), chocolate.GetComponentInChildren<MeshCollider>().sharedMesh.name);
        Assert.Equal((Color32)(shape == ChocolateShape.Heart ? Color.red : Color.cyan), Pixel(chocolate));
    }

    [Fact]
    public void Levers_PulledBeforeTheirToolsCameIn_DoNothing()
    {
        Load();
        // Both levers are pulled directly before Table has brought in any tool. Log comes from the
        // base class and is searched for any line containing Exception.
        Find<ChocolateLever>("ShapeLever").OnLeverPulled();
        Find<ChocolateLever>("FruitNutLever").OnLeverPulled();
        Assert.DoesNotContain(Log, line => line.Contains("Exception"));
    }

    [Fact]
    public void FruitsNuts_TheLeverSendsTheTrayBackWithItsFruitsNutsUntouchable_AndTheNextTrayIsTouchable()
    {
        Load();
        Table(out ChocolateMachineFruitsNutsHead head);
        var trays = Object.FindObjectsOfType<ChocolateUtilFruitsNuts>();
        var middle = trays.OrderBy(u => Vector3.Distance(u.transform.position, ToolPoint)).First();
        TurnDial("FruitNutLever", 3);
        EngineHost.Run(1f);
        Assert.All(middle.GetComponentsInChildren<Collider>(), c => Assert.False(c.enabled));
        // Single requires exactly two trays: the one sent back keeps every collider disabled, and
        // the other has all its colliders enabled.
        Assert.All(trays.Single(u => u != middle).GetComponentsInChildren<Collider>(), c => Assert.True(c.enabled));
    }

    [Fact]
    public void Shape_WhileTheToolWaits_TheMouldInTheMiddleSwingsAsAHint()
    {
        Load();
        Table(out ChocolateMachineShapeHead head);
        // Waits up to 5 s for any Animation under Shapes to play SwingShape, with no touch at all.
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("Shapes").GetComponentsInChildren<Animation>().Any(a => a.IsPlaying("SwingShape")), 5f));
        Assert.DoesNotContain(Log, line => line.Contains("Exception"));
    }

    [Fact]
    public void Decorate_Sprinkles_TheHeadSprinklesTheChocolateWhereItIsDraggedOverIt()
    {
        Load();
        var chocolate = Table(out ChocolateMachineSprinklesHead head);
        var centre = chocolate.MyTransform.position;
        // The head passes over the centre, a point 0.1 along both x and z, and the centre again,
        // for 0.3 s at each.
        DragHead((ToolPoint, 0.5f), (centre, 0.3f), (centre + new Vector3(0.1f, 0f, 0.1f), 0.3f), (centre, 0.3f));
        Release();
        // The pattern binds the converted pixel to c so it can be compared with both green and
        // blue.
        Assert.Contains(Texture(chocolate).GetPixels(), p => (Color32)p is var c && (c.Equals((Color32)Color.green) || c.Equals((Color32)Color.blue)));
    }

    [Fact]
    public void Decorate_FruitsNuts_TheHeadPicksAFruitOrNutFromTheConveyorAndPutsItOnTheChocolate()
    {
        Load();
        var chocolate = Table(out ChocolateMachineFruitsNutsHead head);
        // Holding over the tool for 0.5 s is enough for the head to pick up a fruit or nut.
        DragHead((ToolPoint, 0.5f));
        var fruitNut = head.GetFruitNut();
        Assert.NotNull(fruitNut);
        DragHead((chocolate.MyTransform.position, 0.5f));
        Release();
        EngineHost.Run(0.5f);
        Assert.Equal(1, chocolate.GetNumberOfFruitsNuts());
        // The placed piece is parented to the chocolate, and the head is left empty.
        Assert.Same(chocolate.MyTransform, fruitNut.parent);
        Assert.Null(head.GetFruitNut());

        var arm = Find<ChocolateMachineArm>("Arm");
        Assert.True(EngineHost.RunUntil(() => arm.GetState() == ChocolateMachineArmState.Idle, 2f));
        // A second drag with an empty head over the chocolate must not add a piece, so the count
        // stays at one.
        DragHead((chocolate.MyTransform.position, 0.5f));
        Release();
        Assert.True(EngineHost.RunUntil(() => arm.GetState() == ChocolateMachineArmState.Idle, 2f));
        Assert.Equal(1, chocolate.GetNumberOfFruitsNuts());
        Assert.DoesNotContain(Log, line => line.Contains("Exception"));
    }

    /// <summary>Runs, sending the conveyor's checkers the trigger messages that the engine would send for the chocolate's box.</summary>
    private static void RunWithTriggers(Chocolate chocolate, float seconds)
    {
        // Tracks the checkers the chocolate is inside. A checker gets a message only when its
        // overlap differs from this set, so Enter and Exit alternate. A disabled chocolate
        // collider counts as no overlap. Bounds are axis-aligned boxes, so this is coarser than a
        // real trigger test. Checkers are fetched each frame, so ones that appear during the run
        // are included.
        var inside = new System.Collections.Generic.HashSet<ChocolateConveyorChecker>();
        for (int i = 0; i < seconds * 30f; i++)
        {
            EngineHost.Step();
            foreach (var checker in Object.FindObjectsOfType<ChocolateConveyorChecker>())
            {
                bool overlaps = chocolate.MyCollider.enabled && checker.GetComponent<Collider>().bounds.Intersects(chocolate.MyCollider.bounds);
                if (overlaps == inside.Contains(checker)) continue;
                checker.SendMessage(overlaps ? "OnTriggerEnter" : "OnTriggerExit", chocolate.MyCollider);
                // Add returns false when the checker is already in the set, and in that case it is
                // removed, which toggles the membership.
                if (!inside.Add(checker)) inside.Remove(checker);
            }
        }
    }

    [Fact]
    public void FruitsNuts_AFruitGivenBackToTheTray_ThenAReleaseOverTheChocolate_TheArmGoesBackAndTheSwitchWorks()
    {
        Load();
        var chocolate = Table(out ChocolateMachineFruitsNutsHead head);
        var arm = Find<ChocolateMachineArm>("Arm");
        // The piece picked at the tool is carried over the chocolate and then back to the tool
        // without release, so the head ends up empty.
        DragHead((ToolPoint, 0.5f), (chocolate.MyTransform.position, 0.5f), (ToolPoint, 0.5f));
        Assert.Null(head.GetFruitNut());
        DragHead((chocolate.MyTransform.position, 0.5f));
        Release();
        Assert.True(EngineHost.RunUntil(() => arm.GetState() == ChocolateMachineArmState.Idle, 2f));
        Assert.Equal(0, chocolate.GetNumberOfFruitsNuts());
        Tap("SwitchButton");
        Assert.NotSame(head, arm.GetEnabledHead());
        Assert.DoesNotContain(Log, line => line.Contains("Exception"));
    }

    [Fact]
    public void FinishDecorating_TheFinishButtonSlidesTheChocolateOutDownTheLiftAndBackOntoTheConveyor()
    {
        Load();
        var chocolate = SuckUp();
        var arm = Find<ChocolateMachineArm>("Arm");
        // A single tap leaves the area enabled. The second tap, 0.6 s later, is the one after
        // which the arm is asserted Disabled.
        Tap("FinishButton");
        Assert.True(Find<ChocolateWorkingArea>("WorkingArea").IsEnabled());
        EngineHost.Run(0.6f);
        Tap("FinishButton");
        Assert.Equal(ChocolateMachineArmState.Disabled, arm.GetState());
        // 4 s at 30 steps per second is 120 steps of synthetic triggers.
        RunWithTriggers(chocolate, 4f);
        Assert.False(Find<ChocolateWorkingArea>("WorkingArea").IsEnabled());
        Near(GameObject.Find("AreaOff").transform.position, GameObject.Find("WorkingArea").transform.position);
        Near(GameObject.Find("ConveyorOut").transform.position, chocolate.MyTransform.position);
        // Back on the conveyor the chocolate has its normal scale again, no parent, and a
        // non-kinematic body.
        Near(Vector3.one, chocolate.MyTransform.lossyScale);
        Assert.Null(chocolate.MyTransform.parent);
        Assert.True(chocolate.IsCustomized());
        Assert.False(chocolate.MyRigidbody.isKinematic);
    }

    [Fact]
    public void Pack_TheCartTakesFinishedChocolatesIntoItsBuckets_KeepsThemSweetWithTheirColour_WhenFullTheResultScreenServesThem()
    {
        Load();
        var cart = Find<ChocolateConveyorChecker>("CartChecker");
        var first = Spawn();
        // Colours the first chocolate white and marks it customized, so the cart accepts it
        // without going through the table.
        first.GetCustomizationManager().AddColour(Color.white, ChocolateColour.White);
        first.SetCustomized();
        cart.SendMessage("OnTriggerEnter", first.MyCollider);
        EngineHost.Step();
        Tap("CartButton");
        EngineHost.Run(2f);
        Assert.Same(GameObject.Find("Bucket0").transform, first.MyTransform.parent);
        Assert.Equal(new Candy[] { first }, CandyManager.GetAllCustomisedCandies());
        // One full bucket does not start a scene load.
        Assert.False(SceneLoader.IsLoading());

        // Only the second and third chocolates are sent, since the first is already in the cart.
        // Loading the result screen is expected after the third.
        var packed = new[] { first, Spawn(), Spawn() };
        foreach (var chocolate in packed.Skip(1))
        {
            cart.SendMessage("OnTriggerEnter", chocolate.MyCollider);
            EngineHost.Step();
            Tap("CartButton");
            EngineHost.Run(2f);
        }
        Assert.True(EngineHost.RunUntil(() => SceneLoader.IsLoading(), 3f));
        Assert.Equal(nameof(SceneType.resultscreen), SceneLoader.GetLoadingScene());
        EngineHost.Run(3f);
        // Unity's overloaded != also treats destroyed objects as null, so this checks that the
        // chocolates survived the scene change.
        Assert.True(packed.All(c => c != null));
        Assert.Equal(packed, CandyManager.GetAllCustomisedCandies());
        Assert.All(CandyManager.GetAllCustomisedCandies(), c => Assert.Equal(TasteType.Sweet, c.GetTaste()));
        Assert.Equal(Color.white, first.GetColor());
        Assert.Equal(ChocolateColour.White, first.GetChocolateColour());

        // the result screen's camera follows the three down to the table, where the panda welcomes; once it is down, an animal eats one
        Assert.True(EngineHost.RunUntil(() => packed.All(c => c.transform.position == Scenes.ResultTablePoint), 12f));
        Assert.True(Object.FindObjectOfType<PandaInFeedingScreen>().GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("welcome"));
        // The result screen has its own camera, so the cached one is replaced before any touch is
        // projected.
        cam = Camera.main;
        // The leftmost animal is the one fed: the finger drags from the table point to it over 15
        // frames and lets go there.
        var animal = Object.FindObjectsOfType<CandyFactoryAnimal>().OrderBy(a => a.transform.position.x).First();
        EngineHost.Run(3f);
        Touch(TouchPhase.Began, Scenes.ResultTablePoint);
        Touch(TouchPhase.Moved, animal.transform.position, 15);
        Touch(TouchPhase.Ended, animal.transform.position);
        Assert.True(animal.IsEating);
        // The customised candies outlive scene loads, as asserted above, so the list is emptied
        // here.
        CandyManager.CleanCandyList();
    }

    [Fact]
    public void SpawnLimit_CountsTheChocolatesOfThisVisitOnly()
    {
        Load();
        Spawn();
        Spawn();
        // Leaving for the empty scene must clear the active candies.
        SceneManager.LoadScene(nameof(SceneType.empty));
        EngineHost.Step();
        Assert.Equal(0, CandyManager.GetNumberOfActiveCandies());

        SceneManager.LoadScene(nameof(SceneType.chocolate));
        EngineHost.Step();
        for (int i = 0; i < 5; i++) Spawn();
        // After the reload, five spawns still leave the button blinking, so the two chocolates
        // from the first visit do not count toward the limit of six.
        Assert.True(Find<ChocolateButton>("SpawnButton").IsBlinking());
        Spawn();
        Assert.Equal(6, CandyManager.GetNumberOfActiveCandies());
        Assert.False(Find<ChocolateButton>("SpawnButton").IsBlinking());
    }

    [Fact]
    public void Spawn_WhileTheConveyorIsBusyTheChocolateWaits_ThenGoesOnWhenItIsFree()
    {
        Load();
        var checker = Find<ChocolateConveyorChecker>("SpawnChecker");
        var first = Spawn();
        // Marks the spawn area as busy with the first chocolate. The second then waits at
        // WaitingPoint with a kinematic body until Exit frees the area.
        checker.SendMessage("OnTriggerEnter", first.MyCollider);
        var second = Spawn();
        Near(GameObject.Find("WaitingPoint").transform.position, second.MyTransform.position);
        Assert.True(second.MyRigidbody.isKinematic);

        checker.SendMessage("OnTriggerExit", first.MyCollider);
        EngineHost.Run(1.5f);
        Near(GameObject.Find("PointOnTheConveyor").transform.position, second.MyTransform.position);
        Assert.False(second.MyRigidbody.isKinematic);
    }

    [Fact]
    public void Arm_ReleasedWhileSnappedStaysSnapped_IgnoresTheFinishButton_ThenGoesBackToIdle()
    {
        Load();
        SuckUp();
        var arm = Find<ChocolateMachineArm>("Arm");
        var nozzle = Field<Transform>(Find<ChocolateUtilColourPicker>("PickerWhite"), "customInteractionPoint");
        DragHead();
        Assert.True(HoldHead(nozzle.position, () => arm.GetState() == ChocolateMachineArmState.DraggedSnaped));
        // Released while snapped, the arm stays Snapped instead of returning to Idle.
        Release();
        Assert.Equal(ChocolateMachineArmState.Snapped, arm.GetState());
        // This tap comes while the colouring head is busy, and the area must still be enabled
        // after it.
        Tap("FinishButton");
        EngineHost.Run(0.2f);
        Assert.True(Find<ChocolateMachineColouringHead>("ColouringHead").IsBusy());
        Assert.True(EngineHost.RunUntil(() => arm.GetState() == ChocolateMachineArmState.MoveBack, 1f));
        Assert.True(Find<ChocolateWorkingArea>("WorkingArea").IsEnabled());
        Assert.True(EngineHost.RunUntil(() => arm.GetState() == ChocolateMachineArmState.Idle, 1.5f));
        Assert.Equal(ChocolateColour.White, Find<ChocolateMachineColouringHead>("ColouringHead").GetColour());
        // Once Idle, the head's origin sits at the point one unit along the arm's local z.
        Near(GameObject.Find("Head").transform.TransformPoint(Vector3.zero), arm.transform.TransformPoint(new Vector3(0f, 0f, 1f)));
    }

    [Fact]
    public void Colour_BlendsFromTheOldColourToTheNew_IsBusyMeanwhile_AndIsHandedOnAtOnce()
    {
        Load();
        var chocolate = Spawn();
        var manager = chocolate.GetCustomizationManager();
        var material = chocolate.GetComponentInChildren<MeshRenderer>().material;
        Assert.True(Scenes.ChocolateStartColor == material.color);
        manager.AddColour(Color.white, ChocolateColour.White);
        // The new colour is reported at once while the material still blends, and the previous
        // colour is the start colour.
        Assert.True(manager.IsBusy());
        Assert.Equal(Color.white, chocolate.GetColor());
        Assert.Equal(Scenes.ChocolateStartColor, chocolate.GetPreviousColor());
        EngineHost.Run(0.5f);
        // Halfway through, the red channel lies strictly between the start colour's red and full
        // white.
        Assert.True(material.color.r > Scenes.ChocolateStartColor.r && material.color.r < 1f);

        manager.AddColour(Color.black, ChocolateColour.Dark);
        // The previous colour is the last target, white, and not the half-blended colour on the
        // material.
        Assert.Equal(Color.white, chocolate.GetPreviousColor());
        // Finishing ends the blend at once: the manager is no longer busy and the material shows
        // the newest colour.
        manager.FinishedCustomising();
        Assert.False(manager.IsBusy());
        Assert.True(Color.black == material.color);
        Assert.Equal(ChocolateColour.Dark, chocolate.GetChocolateColour());
    }

    [Fact]
    public void FruitsNuts_AtMostTwentyOnAChocolate_AndHoveringOverOnePicksItBackUp()
    {
        Load();
        var chocolate = Table(out ChocolateMachineFruitsNutsHead head);
        var manager = chocolate.GetCustomizationManager();
        for (int i = 0; i < 20; i++)
            manager.AddFruitNut(chocolate.MyTransform.position, new GameObject("Nut", typeof(SphereCollider)).transform, 0f);
        DragHead((ToolPoint, 1f));
        // With twenty already on the chocolate, a full second at the tool gives the head nothing.
        Assert.Null(head.GetFruitNut());

        // Hovering over the chocolate for up to 3 s takes one piece back, leaving 19, and that
        // piece's collider is enabled again.
        Assert.True(HoldHead(chocolate.MyTransform.position, () => head.GetFruitNut() != null));
        Assert.Equal(19, chocolate.GetNumberOfFruitsNuts());
        Assert.True(head.GetFruitNut().GetComponent<Collider>().enabled);
    }
}
