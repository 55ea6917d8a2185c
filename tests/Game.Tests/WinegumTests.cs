/*
 * Plays the wine-gum scene end to end through simulated touches on its hands, tools and buttons.
 * Open loads the scene and stores it in the scene field, and every test calls it first, either
 * directly or through IntoFirstMachine. Finder helpers locate components by type or name, and
 * gesture helpers build taps, drags, turns and grabs out of Touch phases. IntoFirstMachine and
 * PassOn chain these gestures to carry one gum from the board through a side's machines. The
 * assertions read parents, positions, colliders, materials and playing sounds. A gum counts as
 * held, in a machine or back on the board purely by its parent and by matching named marker
 * transforms.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZenvoRix;
using Object = UnityEngine.Object;

/// <summary>The wine-gum scene as the example builds it, played with a finger on its hands, tools and buttons.</summary>
public class WinegumTests : TouchTest
{
    private WinegumScene scene;
    /// <summary>
    /// Reads through the scene field, so it works only after Open has run.
    /// </summary>
    private SoundPlayer Sounds => scene.winegumSoundPlayer;

    /// <summary>Loads the scene and waits until both hands have dropped their gums on the board.</summary>
    private void Open(bool throughLoader = false)
    {
        Scenes.RegisterAll();
        // The loader path goes through SceneLoader, and the direct path loads the scene by its
        // enum name, "winegum".
        if (throughLoader) SceneLoader.LoadScene(SceneType.winegum); else SceneManager.LoadScene(nameof(SceneType.winegum));
        // Also waiting for the loader to be idle makes the loader path fully settled before the
        // test goes on.
        Assert.True(Until(() => WinegumScene.Instance != null && !SceneLoader.IsLoading()));
        scene = WinegumScene.Instance;
        // Read again after every load, so cam refers to the newly loaded scene's main camera.
        cam = Camera.main;
        // All is true for an empty set, so this wait passes at once if the scene has no
        // HandSelector.
        Assert.True(Until(() => Object.FindObjectsOfType<HandSelector>().All(h => h.GetComponent<Collider>().enabled)));
    }

    /// <summary>
    /// Returns the first component of type T, and any name matches when name is null. First throws
    /// if nothing matches.
    /// </summary>
    private static T Find<T>(string name = null) where T : Component => Object.FindObjectsOfType<T>().First(c => name == null || c.name == name);
    private static HandSelector Hand(HandSelector.HandType type) => Object.FindObjectsOfType<HandSelector>().First(h => h.handType == type);
    private static TransferButton Transfer(TransferButton.ButtonType type) => Object.FindObjectsOfType<TransferButton>().First(b => b.buttonType == type);
    /// <summary>
    /// Board gums are those found under a SlotOnBoard; slots without a gum are dropped.
    /// </summary>
    private static Winegum[] BoardGums => Object.FindObjectsOfType<SlotOnBoard>().Select(s => s.GetComponentInChildren<Winegum>()).Where(g => g != null).ToArray();
    /// <summary>
    /// The front gum is the one with the smallest world z.
    /// </summary>
    private static Winegum FrontGum => BoardGums.OrderBy(g => g.transform.position.z).First();
    private static bool Held(Winegum gum) => gum.transform.parent != null && gum.transform.parent.name == "Hand";
    /// <summary>
    /// A machine counts as in when it stands at the transform named after its type plus "In", for
    /// example ColorMachineIn. Unity's Vector3 equality allows a tiny tolerance.
    /// </summary>
    private static bool In(Component machine) => machine.transform.position == Find<Transform>(machine.GetType().Name + "In").position;
    private static bool Until(System.Func<bool> condition, float seconds = 10f) => EngineHost.RunUntil(condition, seconds);

    private void Tap(Component target)
    {
        // Began and Ended at the same point with no Moved in between.
        Touch(TouchPhase.Began, target.transform.position);
        Touch(TouchPhase.Ended, target.transform.position);
    }

    private void Drag(Component target, Vector3 to, int frames = 20)
    {
        // The Moved phase is issued over the given frame count, 20 unless a caller passes another.
        Touch(TouchPhase.Began, target.transform.position);
        Touch(TouchPhase.Moved, to, frames: frames);
        Touch(TouchPhase.Ended, to);
    }

    /// <summary>Three quarter turns clockwise around a wheel's centre.</summary>
    private void Turn(Component wheel)
    {
        // The touch starts 0.4 above the centre, then passes right, below and left, which is
        // clockwise seen with x right and y up.
        var centre = wheel.transform.position;
        Touch(TouchPhase.Began, centre + Vector3.up * 0.4f);
        foreach (var to in new[] { Vector3.right, Vector3.down, Vector3.left }) Touch(TouchPhase.Moved, centre + to * 0.4f);
        Touch(TouchPhase.Ended, centre + Vector3.left * 0.4f);
    }

    /// <summary>Drags the hand over the gum and holds it there until the hand takes it.</summary>
    private void Grab(HandSelector hand, Winegum gum)
    {
        Touch(TouchPhase.Began, hand.transform.position);
        // Moves over the gum at most 30 times and stops as soon as the hand reports this gum. The
        // touch still ends either way, and callers then assert on Held.
        for (int i = 0; i < 30 && hand.GetWinegumInHand() != gum; i++) Touch(TouchPhase.Moved, gum.transform.position);
        Touch(TouchPhase.Ended, gum.transform.position);
    }

    /// <summary>The hand takes the gum up and lets it go into the machine that slid in.</summary>
    private static void HandOver(Winegum gum)
    {
        // Order matters here. Waiting only for release would pass at once, before the pickup had
        // happened.
        Assert.True(Until(() => Held(gum)));
        Assert.True(Until(() => !Held(gum)));
    }

    /// <summary>A front gum grabbed by that side's hand and dropped into its first machine.</summary>
    private Winegum IntoFirstMachine(HandSelector.HandType side, bool coloured = false, bool sprinkled = false, bool tasted = false, bool shaped = false)
    {
        // Opens a fresh scene each time, and sets the flags before the grab so they are already in
        // place when the machines take the gum.
        Open();
        var gum = FrontGum;
        gum.IsColored = coloured; gum.IsSprinkled = sprinkled; gum.IsTasted = tasted; gum.IsShaped = shaped;
        Grab(Hand(side), gum);
        HandOver(gum);
        return gum;
    }

    /// <summary>The transfer button hands the gum on to the next machine of its side.</summary>
    private void PassOn(TransferButton.ButtonType type, Winegum gum)
    {
        Tap(Transfer(type));
        HandOver(gum);
    }

    /// <summary>Turns the wheel, corks the tube, and pours the bottle over the filled pool for the given time.</summary>
    private ColorBottle PourColour(float seconds)
    {
        // The steps go wheel, cork into the tube, then wait for the bottle to become touchable.
        // The touch is left open so callers can keep pouring or let go; 2 seconds gives 60 Moved
        // frames.
        Turn(Find<WaterPipeWheel>());
        Drag(Find<BathTubCork>(), Find<Transform>("Tube").position);
        var bottle = Find<ColorBottle>();
        Assert.True(Until(() => bottle.GetComponent<Collider>().enabled));
        Touch(TouchPhase.Began, bottle.transform.position);
        Touch(TouchPhase.Moved, Find<Transform>("PoolDetector").position, frames: Mathf.RoundToInt(seconds * 30f));
        return bottle;
    }

    /// <summary>
    /// This sums the absolute differences of the four channels, so it is 0 for equal colours and at
    /// most 4.
    /// </summary>
    private static float Off(Color a, Color b) => Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b) + Mathf.Abs(a.a - b.a);
    /// <summary>
    /// Returns the colour shown by the gum's current renderer, which can differ from its stored
    /// colour.
    /// </summary>
    private static Color Look(Winegum gum) => gum.GetCurrentRender().material.GetColor("_Color");

    [Fact]
    public void Start_LoadedThroughTheLoader_PlaysItsAmbience_AndEachHandDropsItsGumOnTheBoard()
    {
        // Covers the SceneLoader path, which the other tests skip.
        Open(throughLoader: true);
        Assert.True(Sounds.IsSoundPlaying("AMB_WinegumSelection"));
        foreach (var gum in new[] { Find<Winegum>("LeftWinegum"), Find<Winegum>("RightWinegum") })
        {
            Assert.NotNull(gum.transform.parent.GetComponent<SlotOnBoard>());
            Near(Vector3.zero, gum.transform.localPosition);
        }
        // Eight gums are on the board and no slot is empty.
        Assert.Equal(8, BoardGums.Length);
        Assert.DoesNotContain(Object.FindObjectsOfType<SlotOnBoard>(), s => s.GetState() == SlotOnBoard.State.empty);
    }

    [Fact]
    public void Browse_TheBoardTurnsItsSlots_FasterWhileTheSpeedButtonIsHeld()
    {
        Open();
        var board = Find<RotateBoard>().transform;
        // DeltaAngle gives the signed shortest difference, between −180 and 180 degrees.
        float Turned(System.Action during) { var from = board.eulerAngles.y; during(); return Mathf.DeltaAngle(from, board.eulerAngles.y); }
        var button = Find<SpeedUpButton>();
        var slow = Turned(() => EngineHost.Run(1f));
        Touch(TouchPhase.Began, button.transform.position);
        // Measured over 30 stationary frames while the button stays pressed.
        var fast = Turned(() => Touch(TouchPhase.Stationary, button.transform.position, frames: 30));
        Assert.True(Sounds.IsSoundPlaying("ConveyorFast"));
        Touch(TouchPhase.Ended, button.transform.position);
        var again = Turned(() => EngineHost.Run(1f));

        Assert.True(slow > 0f);
        // The held button must turn the board about 60/18 ≈ 3.33 times as far as the free second,
        // to two decimals.
        Assert.Equal(60f / 18f, fast / slow, 2);
        Assert.Equal(slow, again, 2);
        Assert.False(Sounds.IsSoundPlaying("ConveyorFast"));
    }

    [Fact]
    public void Grab_AHandHeldOverAGumPicksItUp_AndThatSidesFirstMachineSlidesIn()
    {
        Open();
        var gum = FrontGum;
        var colour = Find<ColorMachine>();
        Grab(Hand(HandSelector.HandType.Right), gum);
        // The gum is locked as soon as the grab ends, before the hand lifts it.
        Assert.True(gum.GetIsLocked());
        Assert.True(Until(() => Held(gum)));
        var drops = Find<SplashesControllInWinegum>("RightHandSplashes").GetComponentInChildren<ParticleSystem>();
        Assert.True(Until(() => drops.isPlaying));
        // The splash particles start in the gum's current colour.
        Assert.Equal(gum.GetCurrentColor(), drops.startColor);
        Assert.True(Until(() => Sounds.IsSoundPlaying("MachineSlidesIn")));
        Assert.True(Until(() => In(colour)));
        Assert.True(Held(gum));
        // Only the right side's first machine, the colour machine, slides in.
        Assert.False(In(Find<SprinkleMachine>()) || In(Find<TasterMachine>()));
    }

    [Fact]
    public void Drop_TheHandLetsTheGumGoOverTheMachine_WhichTakesItIn()
    {
        var gum = IntoFirstMachine(HandSelector.HandType.Right);
        var colour = Find<ColorMachine>();
        // The gum lands within 0.6 of the machine's put-down point and is no longer kinematic.
        Near(colour.GetWinegumPutDownPoint().position, gum.transform.position, 0.6f);
        Assert.False(gum.MyRigidbody.isKinematic);
        Assert.True(Sounds.IsSoundPlaying("GumDropInEmptySink"));
        Assert.True(Find<BathTubCork>().MyCollider.enabled && Find<WaterPipeWheel>().MyCollider.enabled);
        // The hand then moves off to x greater than 8.
        Assert.True(Until(() => Hand(HandSelector.HandType.Right).transform.position.x > 8f));
    }

    [Fact]
    public void Colour_PouringABottleIntoTheFilledPool_TurnsTheGumGraduallyToTheBottlesColour()
    {
        var gum = IntoFirstMachine(HandSelector.HandType.Right);
        var before = Look(gum);
        var bottle = PourColour(2f);
        var target = bottle.color;
        // Sampled after 60 pour frames and again after 150 more. The halfway colour must be at
        // least 0.1 off the target and at least 0.1 closer than the start.
        var halfway = Look(gum);
        Touch(TouchPhase.Moved, Find<Transform>("PoolDetector").position, frames: 150);

        Assert.True(gum.IsColored);
        Assert.InRange(Off(halfway, target), 0.1f, Off(before, target) - 0.1f);
        Assert.InRange(Off(Look(gum), target), 0f, 0.01f);
        Assert.True(Find<WaterInPool>().transform.position.y > Find<Transform>("WaterReach").position.y);
        Assert.True(Find<Water>("Water").GetComponent<Renderer>().enabled && Find<Water>("Water").GetComponent<Collider>().enabled);
    }

    [Fact]
    public void Colour_ReachesTheCandyOnlyWhenTheMachineMovesOut()
    {
        var gum = IntoFirstMachine(HandSelector.HandType.Right);
        var before = gum.GetColor();
        PourColour(6f);
        Touch(TouchPhase.Ended, Find<Transform>("PoolDetector").position);
        // The stored colour stays unchanged while pouring, and only the rendered colour moves.
        Assert.Equal(before, gum.GetColor());

        PassOn(TransferButton.ButtonType._Color, gum);
        // Passing the gum on writes the rendered colour into both stored colours.
        Assert.Equal(Look(gum), gum.GetColor());
        Assert.Equal(Look(gum), gum.GetCurrentColor());
        Assert.InRange(Off(gum.GetColor(), Find<ColorBottle>().color), 0f, 0.01f);
        // The pool water is hidden and not collidable once the machine has gone.
        Assert.False(Find<Water>("Water").GetComponent<Renderer>().enabled || Find<Water>("Water").GetComponent<Collider>().enabled);
    }

    [Fact]
    public void Colour_ABottleLetGoOverThePoolWhilePouring_FallsIn_AndItsColourStopsFlowing()
    {
        IntoFirstMachine(HandSelector.HandType.Right);
        var bottle = PourColour(2f);
        int stopped = 0;
        // Subscribed after pouring began, so only stops after this point are counted.
        bottle.OnColorOut += (c, b) => stopped++;
        Touch(TouchPhase.Ended, Find<Transform>("PoolDetector").position);
        Assert.False(bottle.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(1, stopped); // the machine stops pushing the gum
    }

    [Fact]
    public void Sprinkle_PluggingTheMachineIn_AndPouringTheTubeOverTheGum_SprinklesIt()
    {
        // With coloured set, passing on from the colour machine brings the sprinkle machine in.
        var gum = IntoFirstMachine(HandSelector.HandType.Right, coloured: true);
        PassOn(TransferButton.ButtonType._Color, gum);
        var plug = Find<PlugHeadInSprinkle>();
        Assert.True(Until(() => plug.MyCollider.enabled));
        // The sprinkle tube becomes usable only after the plug is dragged onto the socket.
        Drag(plug, Find<Transform>("Socket").position);
        var tube = Find<TubeForShaper>();
        Assert.True(Until(() => tube.GetComponent<Collider>().enabled));
        Touch(TouchPhase.Began, tube.transform.position);
        Touch(TouchPhase.Moved, Find<Transform>("CandyArea").position, frames: 90);

        Assert.True(gum.IsSprinkled);
        Assert.NotEmpty(gum.GetSprinkles());
        // Every sprinkle sits under this gum.
        Assert.All(gum.GetSprinkles(), s => Assert.Same(gum, s.GetComponentInParent<Winegum>()));
        Assert.True(Sounds.IsSoundPlaying("ElectricEffectLoop"));
    }

    [Fact]
    public void Flavour_AnIngredientDroppedIntoTheJuicer_AndTheSwitch_GiveTheGumItsTaste()
    {
        // The left hand's first machine is the taster.
        var gum = IntoFirstMachine(HandSelector.HandType.Left);
        var chili = Find<TasteIngredient>();
        var juicer = Find<Juicer>().transform;
        Drag(chili, juicer.position + Vector3.up * 1.2f);
        Tap(Find<JuicerSwitch>());
        Assert.True(Sounds.IsSoundPlaying("BlenderOn"));
        var press = Find<Transform>("Press");
        // This runs at most 150 engine steps and stops early once the gum is tasted.
        for (int i = 0; i < 150 && !gum.IsTasted; i++)
        {
            chili.transform.position = press.position + Vector3.up * 0.2f; // it lies on the press, which juices it down
            EngineHost.Step();
        }

        Assert.Equal(TasteType.Spicy, gum.GetTaste());
        Assert.True(gum.IsTasted);
        Assert.True(gum.GetComponentsInChildren<ParticleSystem>()[3].isPlaying);
        Assert.True(Find<Water>("JuiceSurface").GetComponent<Collider>().enabled);
    }

    [Fact]
    public void Shape_AMouldChosen_TheFlameTurnedUp_AndTheMeltedCandyPoured_ReshapeTheGum()
    {
        // Passing on from the taster brings the shaper in.
        var gum = IntoFirstMachine(HandSelector.HandType.Left, tasted: true);
        PassOn(TransferButton.ButtonType.Taster, gum);
        // Taken before reshaping, so the test can check the shape object is replaced.
        var look = gum.GetComponentInChildren<ShapeObject>();
        Turn(Find<SwitchInShaper>());
        Assert.True(Sounds.IsSoundPlaying("FireOn"));
        Tap(Find<ChangeShapeButton>());
        var pot = Find<MeltedCandyInPot>();
        Assert.True(Until(() => pot.GetComponent<Collider>().enabled));
        // The current mould is read after the change-shape tap and before the pour.
        var mould = Find<ShapersInShapeMachine>().GetCurrentShaper();
        Drag(pot, Find<Transform>("MouldArea").position);
        Assert.True(Until(() => gum.IsShaped));

        var shaped = gum.GetComponentInChildren<ShapeObject>();
        Assert.NotSame(look, shaped);
        // The new shape's enum name matches the mould object's name.
        Assert.Equal(mould.name, shaped.shape.ToString());
        Assert.Equal(mould.transform.position, gum.transform.position);
    }

    [Fact]
    public void Return_TheTransferButtonTakesTheLastMachineOut_AndPutsTheGumBackOnTheBoard()
    {
        var gum = IntoFirstMachine(HandSelector.HandType.Right, coloured: true, sprinkled: true);
        PassOn(TransferButton.ButtonType._Color, gum);
        var sprinkle = Find<SprinkleMachine>();
        Assert.True(In(sprinkle));
        // With the sprinkle machine last in, this transfer returns the gum to the board.
        Tap(Transfer(TransferButton.ButtonType.Sprinkler));
        Assert.True(Until(() => gum.transform.parent != null && gum.transform.parent.GetComponent<SlotOnBoard>() != null));
        // The gum is parented to a slot first and unlocked after that.
        Assert.True(Until(() => !gum.GetIsLocked()));

        Near(Vector3.zero, gum.transform.localPosition);
        Assert.False(In(sprinkle) || In(Find<ColorMachine>()));
        Assert.True(Hand(HandSelector.HandType.Right).GetComponent<Collider>().enabled);
        // The right hand is free and touchable again.
        Assert.Null(Hand(HandSelector.HandType.Right).GetWinegumInHand());
    }

    [Fact]
    public void MachineCycle_TheLeftHandGoesTasterThenShaperThenBackToTheBoard()
    {
        var gum = IntoFirstMachine(HandSelector.HandType.Left, tasted: true, shaped: true);
        TasterMachine taster = Find<TasterMachine>();
        ShaperMachine shaper = Find<ShaperMachine>();
        Assert.True(In(taster) && !In(shaper));
        PassOn(TransferButton.ButtonType.Taster, gum);
        Assert.True(In(shaper));
        // The shaper is in as soon as the pass finishes, while the taster may still be sliding
        // out.
        Assert.True(Until(() => !In(taster)));
        Tap(Transfer(TransferButton.ButtonType.Shaper));
        Assert.True(Until(() => gum.transform.parent != null && gum.transform.parent.GetComponent<SlotOnBoard>() != null));
        Assert.False(In(taster) || In(shaper));
    }

    [Fact]
    public void MachineCycle_MachinesMovedThroughTheirBaseMachine_SlideAsThemselves()
    {
        IntoFirstMachine(HandSelector.HandType.Right, coloured: true);
        // Declared through the base type, so the moves go through CustomMachine's methods.
        CustomMachine colour = Find<ColorMachine>(), sprinkle = Find<SprinkleMachine>();
        colour.MoveOutOfScreen();
        sprinkle.MoveInScreen();
        // The colour machine ends at its stand-by marker while the sprinkle machine is in.
        Assert.True(Until(() => In(sprinkle) && colour.transform.position == Find<Transform>("ColorMachineStandBy").position));

        // A second Open reloads the scene, so the taster found next belongs to the fresh scene.
        IntoFirstMachine(HandSelector.HandType.Left);
        CustomMachine taster = Find<TasterMachine>();
        taster.MoveOutOfScreen();
        Assert.True(Until(() => taster.transform.position == Find<Transform>("TasterMachineStandBy").position));
    }

    [Fact]
    public void Shape_TheFlameKnobTurnedBack_TellsItsListenersTheVolumeOfItsAngle()
    {
        Open();
        var knob = Find<SwitchInShaper>();
        var volumes = new System.Collections.Generic.List<float>();
        knob.onVolumeChange += volumes.Add;
        // Set to a 90° yaw before Reset, so the knob starts from a turned pose.
        knob.transform.rotation = Quaternion.Euler(0f, 90f, 0f); // a knob that stands turned
        knob.Reset();
        EngineHost.Run(1.2f);
        Assert.NotEmpty(volumes);
        Assert.All(volumes, v => Assert.Equal(0f, v)); // its angle since the reset is 0
    }

    [Fact]
    public void FinishAShapedGum_TheBoardCarriesItOverTheSuckPoint_AndTheLitFinishButtonTakesIt()
    {
        var gum = IntoFirstMachine(HandSelector.HandType.Left, tasted: true, shaped: true);
        PassOn(TransferButton.ButtonType.Taster, gum);
        Tap(Transfer(TransferButton.ButtonType.Shaper));
        // Wait until the gum sits in a slot and is also unlocked.
        Assert.True(Until(() => gum.transform.parent != null && gum.transform.parent.GetComponent<SlotOnBoard>() != null && !gum.GetIsLocked()));
        Assert.False(gum.GetComponent<DPDragOnPlane>().enabled); // only the board carries it on
        var suckPoint = Find<WinegumDetector>().GetComponent<Collider>();
        // Gives the board up to 20 seconds to bring the gum over the suck point.
        Assert.True(Until(() => suckPoint.bounds.Intersects(gum.GetCollider().bounds), 20f));
        suckPoint.SendMessage("OnTriggerEnter", gum.GetCollider()); // as the engine does when the gum comes into the suck point
        var button = Find<WinegumFinishButton>();
        // The finish button shows its lit texture once a finishable gum is on the suck point.
        Assert.Equal("FinishEnabled", button.GetComponentInChildren<Renderer>().material.mainTexture.name);
        Tap(button);
        EngineHost.Run(1f);
        Assert.NotNull(gum.transform.parent.GetComponent<BasketSlot>());
    }

    /// <summary>The gum passes the suck point, and the finish button is pressed.</summary>
    private void Finish(Winegum gum)
    {
        // The trigger message is sent directly instead of waiting for the board to carry the gum
        // there.
        Find<WinegumDetector>().SendMessage("OnTriggerEnter", gum.GetCollider());
        Tap(Find<WinegumFinishButton>());
        EngineHost.Run(1f);
    }

    [Fact]
    public void Finish_CustomisedGumsGoIntoTheBasket_AndSixAreKeptForTheResultScreen_WhichLoads()
    {
        Open();
        // Only the first gum is customised, yet all six reach the basket.
        var gums = BoardGums.Take(6).ToArray();
        gums[0].IsColored = true;
        foreach (var gum in gums) Finish(gum);

        Assert.All(gums, g => Assert.NotNull(g.transform.parent.GetComponent<BasketSlot>()));
        Assert.True(Until(() => SceneLoader.IsLoading()));
        Assert.Equal(nameof(SceneType.resultscreen), SceneLoader.GetLoadingScene());
        // The collection compare checks order, so the kept gums must match the finishing order.
        Assert.Equal(gums, CandyManager.GetAllCustomisedCandies());
        // The finished gums sit in the DontDestroyOnLoad scene while the result screen loads.
        Assert.All(gums, g => Assert.Equal("DontDestroyOnLoad", g.gameObject.scene.name));
    }

    [Fact]
    public void FinishGate_TheFirstGumMustBeCustomised_AndOnlyAGumOnTheSuckPointGoes()
    {
        Open();
        var gums = BoardGums;
        Finish(gums[0]);
        // An uncustomised first gum stays on the board.
        Assert.NotNull(gums[0].transform.parent.GetComponent<SlotOnBoard>());

        gums[1].IsTasted = true;
        Find<WinegumDetector>().SendMessage("OnTriggerEnter", gums[1].GetCollider());
        // The gum enters and then leaves before the tap, so no gum is on the suck point when the
        // button is pressed.
        Find<WinegumDetector>().SendMessage("OnTriggerExit", gums[1].GetCollider());
        Tap(Find<WinegumFinishButton>());
        EngineHost.Run(1f);
        Assert.NotNull(gums[1].transform.parent.GetComponent<SlotOnBoard>());

        // Once a customised gum has finished, the uncustomised one is accepted too.
        Finish(gums[1]);
        Finish(gums[0]);
        Assert.NotNull(gums[1].transform.parent.GetComponent<BasketSlot>());
        Assert.NotNull(gums[0].transform.parent.GetComponent<BasketSlot>());
    }
}
