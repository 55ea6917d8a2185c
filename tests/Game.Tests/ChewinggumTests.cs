/*
 * Plays the chewing-gum pinball scene end to end, then checks that no overlay button covers a
 * touchable part of the machine scenes. Each ChewinggumTests test starts with the scene loaded
 * through SceneLoader. Touches are given as world points, turned into screen points by the main
 * camera, one frame per touch; collisions, triggers and animation clip events are sent as
 * messages. DropGum brings the gum waiting on the spring to the floor, Shoot launches the gum
 * lying by the shooter and EnterMachine puts a gum inside a machine and wakes it. Checks read
 * positions, velocities, colours, animator flags and the sounds ChewinggumSounds reports playing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using ZenvoRix;

/// <summary>The chewing-gum scene as the example builds it, played with a finger on the table seen from above; the
/// test sends the collision, trigger and animator clip messages that the engine would.</summary>
public class ChewinggumTests : EngineTest
{
    public ChewinggumTests()
    {
        _ = DPTouchEventSender.Instance; // it lives since the start, made before the scene's objects, as the earlier scenes made it
        Scenes.RegisterAll();
        SceneLoader.LoadScene(SceneType.chewinggum); // as the factory screen's chewing-gum bubble asks
        // The load runs over frames; the tests start once SceneLoader reports it finished, within
        // five seconds.
        Assert.True(EngineHost.RunUntil(() => !SceneLoader.IsLoading(), 5f));
    }

    /// <summary>
    /// The first component of that type on an object of that name; First throws when there is none,
    /// failing the test.
    /// </summary>
    private static T Find<T>(string name) where T : Component => Object.FindObjectsOfType<T>().First(c => c.name == name);
    private static Vector3 At(string name) => GameObject.Find(name).transform.position;

    /// <summary>
    /// Each frame holds one touch, finger 1, at the point's screen position; frames repeats the
    /// phase, as a finger held or dragged over several frames.
    /// </summary>
    private static void Touch(TouchPhase phase, Vector3 world, int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.SetTouches(new Touch { fingerId = 1, phase = phase, position = Camera.main.WorldToScreenPoint(world) });
            EngineHost.Step();
        }
    }

    private static void Tap(Vector3 world) { Touch(TouchPhase.Began, world); Touch(TouchPhase.Ended, world); }

    /// <summary>
    /// The gum waiting on the spring, an active gum whose parent is BallPosition, or null while
    /// none waits.
    /// </summary>
    private static Chewinggum Spare() => CandyManager.GetCandies().OfType<Chewinggum>()
        .FirstOrDefault(g => g.gameObject.activeSelf && g.transform.parent != null && g.transform.parent.name == "BallPosition");

    /// <summary>Waits for the spring's gum, presses and releases the spring, and lets the gum roll to the floor.</summary>
    private static Chewinggum DropGum()
    {
        // A new gum can take up to six seconds to appear; the 1.1 s after the tap are its roll
        // from the spring to the floor point.
        Assert.True(EngineHost.RunUntil(() => Spare() != null, 6f));
        var gum = Spare();
        Tap(At("Spawner"));
        EngineHost.Run(1.1f);
        return gum;
    }

    /// <summary>Touches the shooter, pulls the finger back by the stretch (the shooter grabs the gum lying by it) and lets go.</summary>
    private static void Shoot(float stretch)
    {
        // After the eight Moved frames the gum is held at the shooter's Head, as the launch test
        // checks, so the gum must already lie by the shooter.
        var pulled = At("Shooter") + Vector3.back * stretch;
        Touch(TouchPhase.Began, At("Shooter"));
        Touch(TouchPhase.Moved, pulled, 8);
        Touch(TouchPhase.Ended, pulled);
    }

    private static void Trigger(Component target, Chewinggum gum, string message = "OnTriggerEnter") => target.SendMessage(message, gum.MyCollider);

    /// <summary>
    /// The collision holds only the gum's collider and one contact point with the given normal.
    /// </summary>
    private static void Collide(Component target, Chewinggum gum, Vector3 normal, string message = "OnCollisionEnter") =>
        target.SendMessage(message, new Collision { collider = gum.MyCollider, contacts = new[] { new ContactPoint { normal = normal } } });

    /// <summary>The gum, shot up the table, runs into the machine's entrance; once it is inside, the machine's clip says it has turned big.</summary>
    private static void EnterMachine(ChewinggumMachine machine, Chewinggum gum)
    {
        var entrance = machine.GetComponentInChildren<ChewinggumMachineEntrance>();
        // Twenty along the entrance's forward is taken in; five, or twenty at 30° off, is refused,
        // as the machine-state test checks.
        gum.MyRigidbody.velocity = entrance.transform.forward * 20;
        Trigger(entrance, gum);
        EngineHost.Run(0.6f);
        machine.GetComponentInChildren<ChewinggumMachineEventReceiver>().SendMessage("TurnedBig");
    }

    /// <summary>
    /// Sums the red, green and blue differences; alpha is ignored.
    /// </summary>
    private static void Near(Color expected, Color actual) =>
        Assert.True(Mathf.Abs(expected.r - actual.r) + Mathf.Abs(expected.g - actual.g) + Mathf.Abs(expected.b - actual.b) < 0.01f, $"expected {expected}, was {actual}");

    private static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, was {actual}");

    [Fact]
    public void Intro_TheTableCyclesItsLightsAndMachines_AndTheSpringGivesTheFirstGum()
    {
        var indicator = Find<Renderer>("Indicator");
        // The intro then cycles the indicator to yellow and lights FinishTrack2.
        Near(Color.blue, indicator.material.GetColor("_TintColor"));
        var gum = Spare();
        Assert.NotNull(gum);
        Assert.True(gum.MyRigidbody.isKinematic);
        Near(At("BallPosition"), gum.transform.position);

        Assert.True(EngineHost.RunUntil(() => indicator.material.GetColor("_TintColor") == Color.yellow, 5f));
        Assert.True(EngineHost.RunUntil(() => Find<Renderer>("FinishTrack2").material.GetFloat("_Blend") > 0f, 8f));
        Assert.Equal(Vector3.one, gum.transform.localScale);
        Assert.True(ChewinggumSounds.IsSoundPlaying("ChewinggumAmbient"));
    }

    [Fact]
    public void GetAGum_PressingAndReleasingTheSpringDropsTheGumToTheFloor_AndStopsTheIntro()
    {
        EngineHost.Run(1f);
        var gum = Spare();
        var pin = Find<ChewinggumPinBumper>("Pin0").transform.position;
        // Pressing plays the spring sound but keeps the gum on the spring; only the release frees
        // it and marks it busy until it lands.
        Touch(TouchPhase.Began, At("Spawner"));
        Assert.True(ChewinggumSounds.IsSoundPlaying("SpringShoot"));
        Assert.Same(gum, Spare());
        Touch(TouchPhase.Ended, At("Spawner"));
        Assert.Null(gum.transform.parent);
        Assert.True(gum.IsBusy());

        EngineHost.Run(1.1f);
        Near(Scenes.ChewinggumFloorPoint, gum.transform.position);
        // On the floor the gum is free again, cannot move in y and is pulled by the gravity area.
        Assert.False(gum.IsBusy() || gum.MyRigidbody.isKinematic);
        Assert.Equal(RigidbodyConstraints.FreezePositionY, gum.MyRigidbody.constraints);
        Assert.Contains(gum.MyRigidbody, Find<ChewinggumGravitationArea>("GravityArea").objectsInTheArea);
        // Pin0 has sunk by one unit.
        Near(pin + Vector3.down, Find<ChewinggumPinBumper>("Pin0").transform.position);
        var indicator = Find<Renderer>("Indicator").material.GetColor("_TintColor");
        // Four seconds with the indicator unchanged show the intro's colour cycle has stopped;
        // meanwhile the spring gets a new gum.
        EngineHost.Run(4f);
        Assert.Equal(indicator, Find<Renderer>("Indicator").material.GetColor("_TintColor"));
        Assert.NotNull(Spare());
    }

    [Fact]
    public void Launch_TheShooterGrabsTheGumAndShootsItHarderTheFurtherItIsStretched()
    {
        var gum = DropGum();
        var shooter = At("Shooter");
        Touch(TouchPhase.Began, shooter);
        Touch(TouchPhase.Moved, shooter + Vector3.back * 2, 8);
        Near(At("Head"), gum.transform.position);
        Assert.True(gum.MyRigidbody.isKinematic);
        Assert.True(ChewinggumSounds.IsSoundPlaying("PinballSucked"));
        Touch(TouchPhase.Ended, shooter + Vector3.back * 2);
        // Stretch 2 gives 20 along z; stretch 0.3 below gives 10.
        Assert.Equal(new Vector3(0, 0, 20), gum.MyRigidbody.velocity);
        Assert.False(gum.MyRigidbody.isKinematic);
        Assert.True(ChewinggumSounds.IsSoundPlaying("PinballShoot"));

        EngineHost.Run(0.5f);
        gum.transform.position = Scenes.ChewinggumFloorPoint; // it rolls back to the shooter
        Shoot(0.3f);
        Assert.Equal(new Vector3(0, 0, 10), gum.MyRigidbody.velocity);
    }

    [Fact]
    public void Aim_PullingBackToTheLeftTurnsTheShooterRight_AlsoWhenTheTableLiesLowerThanIt()
    {
        // Lowered by one unit, so the table and the shooter no longer lie at one height; pulling
        // back and 0.8 to the left must still turn the shooter's forward to positive x.
        GameObject.Find("Table").transform.position = Vector3.down;
        var shooter = At("Shooter");
        Touch(TouchPhase.Began, shooter);
        Touch(TouchPhase.Moved, shooter + new Vector3(-0.8f, 0, -2), 10);
        Assert.True(Find<ChewinggumShooter>("Shooter").transform.forward.x > 0.3f);
    }

    [Fact]
    public void PlayTheTable_GravityFlippersBumpersAndRailsPushAndGuideTheGum()
    {
        var gum = DropGum();
        gum.MyRigidbody.velocity = Vector3.zero;
        EngineHost.Step();
        // Gravity pulls towards (0,0,-9): one step from rest gives that direction at 9.81 / 30 ≈
        // 0.33.
        Near((new Vector3(0, 0, -9) - gum.transform.position).normalized * 9.81f / 30f, gum.MyRigidbody.velocity);
        Collide(gum, gum, Vector3.up);
        Assert.True(ChewinggumSounds.IsSoundPlaying("BallBounceNormal"));

        var flipper = Find<ChewinggumFlipper>("LeftFlipper");
        Touch(TouchPhase.Began, At("LeftFlipperButton"));
        // After three held frames the flipper stands at 30° about y; a gum touching it is pushed
        // at 20 towards its Push child, and 0.1 s after release the flipper is back at rest.
        Touch(TouchPhase.Stationary, At("LeftFlipperButton"), 3);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 30, 0), flipper.transform.rotation) < 0.1f);
        gum.MyRigidbody.velocity = Vector3.zero;
        Collide(flipper, gum, Vector3.up, "OnCollisionStay");
        Near((flipper.transform.Find("Push").position - gum.transform.position).normalized * 20, gum.MyRigidbody.velocity);
        Touch(TouchPhase.Ended, At("LeftFlipperButton"));
        EngineHost.Run(0.1f);
        Assert.True(Quaternion.Angle(Quaternion.identity, flipper.transform.rotation) < 0.1f);

        gum.MyRigidbody.velocity = Vector3.zero;
        Collide(Find<ChewinggumRoundBumper>("Round0"), gum, Vector3.left);
        Near(new Vector3(8 + 3, 0, 0), gum.MyRigidbody.velocity);
        Assert.True(ChewinggumSounds.IsSoundPlaying("BallBounceOrange"));
        gum.MyRigidbody.velocity = Vector3.zero;
        Collide(Find<ChewinggumBigBumper>("BigBumper"), gum, Vector3.back);
        Assert.Equal(new Vector3(0, 0, 5), gum.MyRigidbody.velocity);
        Assert.True(Find<Animation>("BigBumper").IsPlaying("Bounce"));

        EngineHost.Run(0.5f);
        gum.transform.position = Scenes.ChewinggumFloorPoint;
        Shoot(2f);
        // On the swap rail the gum's collider is off while the rail carries it, then on again at
        // SwapExit, moving at 10 along x.
        Trigger(Find<ChewinggumRailPath>("SwapRail"), gum);
        Assert.False(gum.MyCollider.enabled);
        Assert.True(EngineHost.RunUntil(() => gum.MyCollider.enabled, 2f));
        Near(At("SwapExit"), gum.transform.position);
        Near(new Vector3(10, 0, 0), gum.MyRigidbody.velocity);
    }

    [Fact]
    public void Customise_AGumEnteringTheColourerWakesIt_ItColoursTheGum_AndTheMachineSleepsAgain()
    {
        var gum = DropGum();
        var machine = Find<ChewinggumMachineColourer>("ColourMachine");
        var indicator = Find<Renderer>("Indicator");
        Tap(At("ChangeButton"));
        // With no machine working, the change button moves the indicator on to the next colour.
        EngineHost.Run(0.3f);
        Near(Color.yellow, indicator.material.GetColor("_TintColor"));

        EnterMachine(machine, gum);
        // Entering makes the machine and the gum busy and the gum customised; the gum is held at
        // the machine and the table dims to grey.
        Assert.True(machine.IsBusy() && gum.IsCustomised() && gum.IsBusy());
        Assert.True(Find<Animator>("Unwrapped").GetBool("MakeBig"));
        Assert.True(ChewinggumSounds.IsSoundPlaying("ColourMachineStartup"));
        Near(At("ColourMachine"), gum.transform.position);
        Near(Color.grey, Find<Renderer>("Table").material.GetColor("_TintColor"));
        // While the machine works the change button does nothing: 3.5 s later the indicator still
        // shows yellow.
        Tap(At("ChangeButton"));
        EngineHost.Run(3.5f);
        Near(Color.yellow, indicator.material.GetColor("_TintColor"));
        // This holder paints the gum yellow, as both the gum's own and the base Candy's GetColor
        // report.
        Trigger(Find<ChewinggumColourHolder>("ColourHolder2"), gum);
        Near(Color.yellow, gum.GetColor());
        Near(Color.yellow, ((Candy)gum).GetColor());

        // About 3.5 s with no touch and the machine turns off; the clip messages then bring the
        // gum to Exit and free it.
        EngineHost.Run(3.5f);
        Assert.True(Find<Animator>("Unwrapped").GetBool("TurnOff"));
        var clips = machine.GetComponentInChildren<ChewinggumMachineEventReceiver>();
        clips.SendMessage("MachineBigToSmall");
        EngineHost.Run(0.6f);
        Near(At("Exit"), gum.transform.position);
        clips.SendMessage("TurnedSmall");
        Assert.False(machine.IsBusy() || gum.IsBusy());
        Assert.Contains(gum.MyRigidbody, Find<ChewinggumGravitationArea>("GravityArea").objectsInTheArea);
        EngineHost.Run(0.6f);
        // Once it is free, the table is white again and the change button works: red follows
        // yellow.
        Near(Color.white, Find<Renderer>("Table").material.GetColor("_TintColor"));
        Tap(At("ChangeButton"));
        EngineHost.Run(0.3f);
        Near(Color.red, indicator.material.GetColor("_TintColor"));
    }

    [Fact]
    public void PatternMachine_ItsButtonsCycleThePatternAndItsColours_AndItsWallsPrintThePatternOnTheGum()
    {
        var machine = Find<ChewinggumMachinePattern>("PatternMachine");
        var gum = DropGum();
        var before = (int)machine.GetSelectedPattern().GetPattern();
        var ring = Find<Renderer>("Ring0").sharedMaterial;
        var ringColour = ring.GetColor("_Color");
        Tap(machine.transform.Find("ChangeButton").position);
        var selected = machine.GetSelectedPattern();
        // Three patterns in a cycle: from index 2 the next is (2 + 1) % 3 = 0.
        Assert.Equal((before + 1) % 3, (int)selected.GetPattern());
        Assert.Same(selected.GetTexture(), Find<Renderer>("Pads").sharedMaterial.mainTexture);
        Tap(At("ColourPicker"));
        Assert.NotEqual(ringColour, ring.GetColor("_Color"));

        EnterMachine(machine, gum);
        Assert.True(ChewinggumSounds.IsSoundPlaying("PatternMachineStartup"));
        // A wall hit while inside stamps the selected pattern's texture onto the gum's _StampTex
        // and sends it off at speed 10; while the gum is inside, the selection stays.
        Collide(Find<ChewinggumPatternWall>("Wall0"), gum, Vector3.forward);
        Assert.Same(selected.GetPatternTexture(), gum.GetComponent<Renderer>().material.GetTexture("_StampTex"));
        Assert.Equal(10f, gum.MyRigidbody.velocity.magnitude, 3);
        Tap(machine.transform.Find("ChangeButton").position);
        Assert.Same(selected, machine.GetSelectedPattern());
    }

    [Fact]
    public void PatternButton_TheGumCirclesIt_ItsTapPushesTheGumAwayOverTheFloor_AndAWallSendsItBack()
    {
        var machine = Find<ChewinggumMachinePattern>("PatternMachine");
        var button = At("PatternButton");
        var gum = DropGum();
        EnterMachine(machine, gum);
        var from = gum.transform.position;
        // Inside, the gum circles the pattern button: in 0.3 s it moves more than 0.3 while its
        // distance from the button stays the same.
        EngineHost.Run(0.3f);
        Assert.True(Vector3.Distance(from, gum.transform.position) > 0.3f);
        Assert.Equal(Vector3.Distance(from, button), Vector3.Distance(gum.transform.position, button), 3);

        // Velocities here are flat (y dropped) and of length 10: a tap pushes the gum straight
        // away from the button, a wall sends it straight back.
        Vector3 Flat(Vector3 direction) => new Vector3(direction.x, 0, direction.z).normalized * 10;
        Touch(TouchPhase.Began, button);
        Near(Flat(gum.transform.position - button), gum.MyRigidbody.velocity);
        Assert.True(ChewinggumSounds.IsSoundPlaying("PatternButton"));
        Touch(TouchPhase.Ended, button);
        Collide(Find<ChewinggumPatternWall>("Wall2"), gum, Vector3.forward);
        Near(Flat(button - gum.transform.position), gum.MyRigidbody.velocity);
    }

    [Fact]
    public void SizeMachine_ScalesTheGumWithTheTouchDistanceFromItsCentre()
    {
        var machine = Find<ChewinggumMachineSizer>("SizeMachine");
        var gum = DropGum();
        EnterMachine(machine, gum);
        EngineHost.Run(0.3f);
        Assert.True(ChewinggumSounds.IsSoundPlaying("RingLoop"));
        Vector3 big = At("BigPoint"), small = At("SmallPoint");
        // Dragged from BigPoint to SmallPoint the gum follows at scale 0.6; left halfway between
        // the points, it keeps 0.8 after release.
        Touch(TouchPhase.Began, big);
        Touch(TouchPhase.Moved, small, 2);
        Near(Vector3.one * 0.6f, gum.transform.localScale);
        Near(small, gum.transform.position);
        Touch(TouchPhase.Moved, (big + small) / 2, 2);
        Touch(TouchPhase.Ended, (big + small) / 2);
        EngineHost.Step();
        Near(Vector3.one * 0.8f, gum.transform.localScale);
    }

    [Fact]
    public void TasteMachine_ItsButtonCyclesTheTastes_ThreeHitsGiveTheGumTheShownTaste_AndItsBumpersPushTheGum()
    {
        var machine = Find<ChewinggumMachineTaster>("TasteMachine");
        var holders = machine.GetComponentsInChildren<ChewinggumTasteHolder>();
        // The shown holder is the one not shrunk, with x scale above 0.5.
        ChewinggumTasteHolder Shown() => holders.Single(h => h.transform.localScale.x > 0.5f);
        var gum = DropGum();
        var first = Shown();
        Tap(machine.transform.Find("ChangeButton").position);
        // The 0.6 s lets the swap of holders finish; the new one is never the sweet taste.
        EngineHost.Run(0.6f);
        var shown = Shown();
        Assert.NotSame(first, shown);
        Assert.NotEqual(TasteType.Sweet, shown.GetTaste());

        EnterMachine(machine, gum);
        // The taste changes only on the third hit; before each of the three it is still sweet.
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(TasteType.Sweet, gum.GetTaste());
            Collide(shown, gum, Vector3.back);
        }
        Assert.Equal(shown.GetTaste(), gum.GetTaste());
        // Each taste has its own Trail<taste> child, and the gained taste's trail is switched on.
        Assert.True(gum.transform.Find("Trail" + shown.GetTaste() + "/TrailRenderer").GetComponent<TrailRenderer>().enabled);
        Assert.True(ChewinggumSounds.IsSoundPlaying("FruitSplash"));

        var bumper = Find<ChewinggumTasterBumper>("TasterBumper0");
        Trigger(bumper, gum);
        // The bumper's trigger starts a pull; one step from rest measures that pull's gain for a
        // frame, which is taken away below so that the tap's own push shows: a unit vector from
        // the machine's centre out through the bumper.
        gum.MyRigidbody.velocity = Vector3.zero;
        EngineHost.Step();
        var pulled = gum.MyRigidbody.velocity;
        gum.MyRigidbody.velocity = Vector3.zero;
        Touch(TouchPhase.Began, bumper.transform.position);
        Near((bumper.transform.position - machine.transform.position).normalized, gum.MyRigidbody.velocity - pulled);
        Assert.True(bumper.GetComponent<Animation>().IsPlaying("Bounce"));
    }

    [Fact]
    public void TasteTrail_EachTasteShowsItsOwnTrail_AndTheSweetPlainTasteNone()
    {
        var gum = DropGum();
        var trails = gum.GetComponentsInChildren<TrailRenderer>();
        Assert.All(trails, t => Assert.False(t.enabled));
        foreach (var holder in Find<ChewinggumMachineTaster>("TasteMachine").GetComponentsInChildren<ChewinggumTasteHolder>().Reverse())
        {
            gum.ChangeTaste(holder);
            Assert.Equal(holder.GetTaste(), gum.GetTaste());
            // Trail i is on only when i equals the taste's enum value and i is not 0, so after
            // each change every other trail is off.
            Assert.Equal(Enumerable.Range(0, trails.Length).Select(i => i != 0 && i == (int)holder.GetTaste()), trails.Select(t => t.enabled));
        }
    }

    [Fact]
    public void MachineStates_ASlowOrAskewGumStaysOut_TouchKeepsAWorkingMachineAwake_AndWakesOneGoingToSleep()
    {
        var machine = Find<ChewinggumMachineColourer>("ColourMachine");
        var entrance = machine.GetComponentInChildren<ChewinggumMachineEntrance>();
        var unwrapped = Find<Animator>("Unwrapped");
        var gum = DropGum();
        // Too slow (5 straight in) or askew (20 at 30° off), the gum is not taken in and the
        // machine stays idle.
        foreach (var velocity in new[] { Vector3.forward * 5, Quaternion.Euler(0, 30, 0) * Vector3.forward * 20 })
        {
            gum.MyRigidbody.velocity = velocity;
            Trigger(entrance, gum);
            Assert.False(machine.IsBusy());
        }

        EnterMachine(machine, gum);
        var colour = Find<Renderer>("Indicator").material.GetColor("_TintColor");
        Tap(At("ChangeButton"));
        EngineHost.Run(0.3f);
        // The tap on the machine 2.8 s in keeps it awake: 2.5 s after that tap it is still on and
        // 3.5 s after it has turned off; another tap then turns it on and busy again.
        Assert.Equal(colour, Find<Renderer>("Indicator").material.GetColor("_TintColor"));
        EngineHost.Run(2.5f);
        Tap(At("ColourMachine"));
        EngineHost.Run(2.5f);
        Assert.False(unwrapped.GetBool("TurnOff"));
        EngineHost.Run(1f);
        Assert.True(unwrapped.GetBool("TurnOff"));
        Tap(At("ColourMachine"));
        Assert.True(unwrapped.GetBool("TurnOn"));
        Assert.True(machine.IsBusy());
    }

    [Fact]
    public void ArrowsAndPins_LightingEveryArrowRaisesThePins_TheyTakeTheGumsColourThenSink_AndTheLastBringsConfetti()
    {
        var gum = DropGum();
        gum.AddColour(Color.red);
        // Triggering every arrow lights them all; 1.2 s later every pin has risen.
        foreach (var arrow in Object.FindObjectsOfType<ChewinggumArrow>()) Trigger(arrow, gum);
        Assert.True(ChewinggumSounds.IsSoundPlaying("ArrowLightup"));
        EngineHost.Run(1.2f);
        var pins = Object.FindObjectsOfType<ChewinggumPinBumper>();
        Assert.All(pins, p => Assert.True(p.IsActive()));
        // Each pin takes two hits: the first gives it the gum's colour, red here, the second sinks
        // it, and confetti starts only when the last one sinks.
        foreach (var pin in pins) Collide(pin, gum, Vector3.left);
        EngineHost.Run(0.4f);
        Assert.All(pins, p => Near(Color.red, p.GetComponent<Renderer>().material.GetColor("_TintColor")));
        var confetti = Find<ParticleSystem>("Confetti");
        foreach (var pin in pins)
        {
            Assert.False(confetti.isPlaying);
            Collide(pin, gum, Vector3.left);
        }
        Assert.All(pins, p => Assert.False(p.IsActive()));
        Assert.True(confetti.isPlaying);
        Assert.True(ChewinggumSounds.IsSoundPlaying("Confetti"));
    }

    [Fact]
    public void Finish_CustomisedGumsThatRunTheFinishRailAreKept_AndWhenEveryEndIsUsedTheResultScreenLoads_WithoutAnException()
    {
        var finish = Find<ChewinggumRailPath>("FinishRail");
        var kept = new System.Collections.Generic.List<Candy>();
        // Gum i should finish at End i, within 0.05.
        var ends = Enumerable.Range(0, Scenes.ChewinggumEndPositions).Select(i => At("End" + i)).ToArray();
        for (int i = 0; i < Scenes.ChewinggumEndPositions; i++)
        {
            Assert.False(SceneLoader.IsLoading());
            var gum = DropGum();
            gum.SetCustomised();
            Shoot(2f);
            Trigger(finish, gum);
            // The finish rail adds a customised gum to the kept list, so RunUntil waits for it;
            // the ?. allows for no list yet.
            Assert.True(EngineHost.RunUntil(() => CandyManager.GetAllCustomisedCandies()?.Contains(gum) == true, 1f));
            Assert.True(ChewinggumSounds.IsSoundPlaying("ExitTube"));
            EngineHost.Run(0.35f);
            Near(ends[i], gum.transform.position, 0.05f);
            kept.Add(gum);
        }
        // Filling the last end starts loading the result screen, which passes through the empty
        // scene; there the chewing-gum scene is gone while the kept gums remain, and no log line
        // mentions an exception.
        Assert.True(SceneLoader.IsLoading());
        Assert.Equal(nameof(SceneType.resultscreen), SceneLoader.GetLoadingScene());
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == nameof(SceneType.empty), 3f));
        Assert.Null(Object.FindObjectOfType<ChewinggumScene>());
        Assert.Equal(kept, CandyManager.GetAllCustomisedCandies());
        Assert.All(kept, g => Assert.True(g != null));
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == nameof(SceneType.resultscreen), 3f));
        Assert.DoesNotContain(Log, line => line.Contains("Exception"));
    }

    [Fact]
    public void FinishGate_RefusesPlainGumsUntilACustomisedGumIsGrabbed_AndTakesOnlyGumsJustShotUpTheRail()
    {
        var finish = Find<ChewinggumRailPath>("FinishRail");
        var arrow = GameObject.Find("GateArrow0").transform;
        var gum = DropGum();
        // GateArrow0 stands at 90° about x while the gate refuses plain gums; a plain gum shot up
        // the rail keeps its collider on, so it is not taken in.
        Assert.True(Quaternion.Angle(Quaternion.Euler(90, 0, 0), arrow.localRotation) < 0.1f);
        Shoot(2f);
        Trigger(finish, gum);
        Assert.True(gum.MyCollider.enabled);

        gum.SetCustomised();
        gum.transform.position = Scenes.ChewinggumFloorPoint;
        EngineHost.Run(0.5f);
        Shoot(2f);
        // Grabbing a customised gum with the shooter clears the gate's need for one, and the arrow
        // turns back to rest.
        Assert.False(FinishRailHelper.needGumCustomized);
        gum.transform.position = new Vector3(0, 0, 8);
        var plain = DropGum();
        Assert.True(Quaternion.Angle(Quaternion.identity, arrow.localRotation) < 0.1f);
        Shoot(2f);
        // A plain gum is now taken only just after a shot: not 2.1 s later and not when it merely
        // moves at 20 along x.
        EngineHost.Run(2.1f);
        Trigger(finish, plain);
        Assert.True(plain.MyCollider.enabled);
        plain.MyRigidbody.velocity = Vector3.right * 20;
        Trigger(finish, plain);
        Assert.True(plain.MyCollider.enabled);
        Shoot(2f);
        Trigger(finish, plain);
        Assert.False(plain.MyCollider.enabled);
    }
}

/// <summary>The machine scenes loaded from the factory screen as its bubbles load them, under the overlay buttons kept across scenes.</summary>
public class MachineLayoutTests : FactoryTest
{
    [Theory]
    [InlineData(SceneType.chewinggum)]
    [InlineData(SceneType.winegum)]
    [InlineData(SceneType.chocolate)]
    public void EveryTouchPart_TakesATapAtItsPlace_NoButtonKeptAcrossScenesLiesOverIt(SceneType scene)
    {
        Start();
        SceneLoader.LoadScene(scene);
        Assert.True(EngineHost.RunUntil(() => !SceneLoader.IsLoading(), 5f));
        // The overlay buttons must still be there after the load.
        Assert.All(new[] { "HomeButton", "AboutUsButton", "PromoButton", "PopUp", "NewsButton" }, name => Assert.NotNull(GameObject.Find(name)));
        // Each moving part is placed where it rests in play, at the marker named after it.
        foreach (var machine in Object.FindObjectsOfType<CustomMachine>()) machine.transform.position = GameObject.Find(machine.GetType().Name + "In").transform.position; // slid in
        foreach (var table in Object.FindObjectsOfType<ChocolateWorkingArea>()) table.transform.position = GameObject.Find("AreaOn").transform.position;
        foreach (var tools in Object.FindObjectsOfType<ChocolateUtilsContainer>()) tools.transform.position = GameObject.Find(tools.name + "On").transform.position;
        foreach (var part in Object.FindObjectsOfType<DPRaycastReceiver>())
        {
            var bounds = part.GetComponent<Collider>().bounds;
            for (int corner = 0; corner < 9; corner++)
            {
                // Corners 0 to 7 take min or max per axis from the bits (bit 0 x, bit 1 y, bit 2
                // z), so 5 (binary 101) is max x, min y, max z; point 8 is the centre.
                var at = corner == 8 ? bounds.center : new Vector3((corner & 1) == 0 ? bounds.min.x : bounds.max.x,
                    (corner & 2) == 0 ? bounds.min.y : bounds.max.y, (corner & 4) == 0 ? bounds.min.z : bounds.max.z);
                EngineHost.SetMouse(Camera.main.WorldToScreenPoint(at), false);
                EngineHost.Step();
                // A point over a UI element means an overlay button would take the tap meant for
                // this part.
                Assert.False(EventSystem.current.IsPointerOverGameObject(), $"{part.name} at {at}");
            }
        }
    }
}
