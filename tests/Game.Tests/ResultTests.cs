/*
 * Drives the result screen end to end. Candies are registered with CandyManager as a finished
 * machine would, the result scene is loaded, and host time, touches and taps carry it through its
 * stages. ResultTestKit gathers the shared steps: handing candies over, dropping them off the
 * table, fingers and drags, and ending an eating clip. ResultTests checks the sequence: candies
 * coming in through entry points, the camera reaching the table, feeding and reactions, the
 * Halloween door and basket, and the final scene change. The times the tests wait, such as
 * ToTable, follow the screen's schedule, so they change when its delays do.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZenvoRix;

/// <summary>The result screen built by the example's code, candies handed over as a machine scene does, a finger on the screen.</summary>
public abstract class ResultTestKit : EngineTest
{
    /// <summary>
    /// This runs before every test, since xUnit makes a new instance each time. All scenes are
    /// registered so loads by name resolve.
    /// </summary>
    protected ResultTestKit() { Scenes.RegisterAll(); DPRaycaster.detectMove = false; }

    /// <summary>
    /// Candies that a machine scene finished (kept across the load; a machine hands over 3 or more, and the camera
    /// follows them once 3 came in), then the machine's end: the load of the result screen.
    /// </summary>
    protected static Candy[] FromMachine(bool halloween, params (string name, TasteType taste, Color color)[] made)
    {
        // The flag is set before the load, so it decides which result scene appears; the Halloween
        // tests expect ResultHalloween.
        DPRemoteSettings.IsHalloweenEventEnabled = halloween;
        var candies = made.Select(m =>
        {
            var candy = new GameObject(m.name, typeof(BoxCollider)).AddComponent<Candy>().Set("disableOnStart", false);
            candy.SetTaste(m.taste); candy.SetColor(m.color);
            // The registered candies are what the result screen receives. The end test checks that
            // this list is empty afterwards.
            CandyManager.AddCustomisedCandy(candy);
            return candy;
        }).ToArray();
        SceneLoader.LoadScene(SceneType.resultscreen);
        // The test fails if the screen's instance does not appear within 5 s of host time.
        Assert.True(EngineHost.RunUntil(() => ResultScreenScene.Instance != null, 5f));
        return candies;
    }

    /// <summary>From the load until the camera is down at the table and the candies can be dragged.</summary>
    protected const float ToTable = 9f;

    /// <summary>Candies fall off the table onto the destroy plane (the engine's trigger message).</summary>
    protected static void FallOff(System.Collections.Generic.IEnumerable<Candy> candies)
    {
        var plane = Object.FindObjectOfType<CandyDestroyPlane>();
        // Each candy gets its own trigger message, and the single step afterwards lets the destroy
        // plane act on all of them.
        foreach (var candy in candies) plane.SendMessage("OnTriggerEnter", candy.MyCollider);
        EngineHost.Step();
    }

    protected static CandyFactoryAnimal[] Animals => Object.FindObjectsOfType<CandyFactoryAnimal>();
    /// <summary>
    /// Only layer 0 of the first Animator under the component is checked.
    /// </summary>
    protected static bool In(Component c, string state) => c.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
    protected static bool Playing(Component c, string sound) => c.GetComponentInChildren<SoundPlayer>().IsSoundPlaying(sound);
    protected static bool ScenePlaying(string sound) => ResultScreenScene.Instance.ResultSceneSoundPlayer.IsSoundPlaying(sound);

    protected static void Touch(TouchPhase phase, Vector3 world, int frames = 1, float delta = 0f)
    {
        for (int i = 0; i < frames; i++)
        {
            // There is one touch per frame, always finger 0, placed by projecting the world point
            // through the main camera. deltaPosition is (delta, delta).
            EngineHost.SetTouches(new Touch { fingerId = 0, phase = phase, position = Camera.main.WorldToScreenPoint(world), deltaPosition = Vector2.one * delta });
            EngineHost.Step();
        }
    }

    /// <summary>
    /// Each phase takes one frame.
    /// </summary>
    protected static void Tap(Vector3 world) { Touch(TouchPhase.Began, world); Touch(TouchPhase.Ended, world); }

    /// <summary>Drags what lies under the finger at <paramref name="from"/> to <paramref name="to"/> and lets go there with a flick.</summary>
    protected static void Drag(Vector3 from, Vector3 to, bool release = true)
    {
        Touch(TouchPhase.Began, from);
        // Fifteen Moved frames at the target carry the held candy there. With release false the
        // finger stays down, so the candy is still held.
        Touch(TouchPhase.Moved, to, 15);
        if (!release) return;
        // The last move reports a delta of 20, which is the flick, before Ended lets go.
        Touch(TouchPhase.Moved, to, delta: 20f);
        Touch(TouchPhase.Ended, to);
    }

    /// <summary>The eating clip runs out, as the animator's clip would: its events, then back to wait_idle.</summary>
    protected static void EatClipEnds(CandyFactoryAnimal animal, params string[] events)
    {
        var model = animal.GetComponentInChildren<Animator>();
        // Events go to the animator's object first, then the state returns to wait_idle, and a
        // step lets the reactions run.
        foreach (var e in events) model.SendMessage("OnAnimationEvent", e);
        model.Play("wait_idle");
        EngineHost.Step();
    }
}

public class ResultTests : ResultTestKit
{
    /// <summary>
    /// The tongue colour is compared against this exact value.
    /// </summary>
    private static readonly Color Red = new Color(1f, 0f, 0f);

    [Fact]
    public void SetTheTable_MachineCandiesDropInThroughThePipeAndLandOnTheTable_AnimalsTakeTheirPlaces_PandaWelcomes()
    {
        SceneManager.LoadScene(nameof(SceneType.winegum)); // the wine-gum machine's basket keeps its gums, then loads the result screen
        EngineHost.Run(1f);
        // At most three gums are taken from the slots that hold one.
        Candy[] candies = Object.FindObjectsOfType<SlotOnBoard>().Select(s => s.GetComponentInChildren<Winegum>()).Where(g => g != null).Take(3).ToArray();
        foreach (var gum in candies) CandyManager.AddCustomisedCandy(gum);
        SceneLoader.LoadScene(SceneType.resultscreen);
        Assert.True(EngineHost.RunUntil(() => ResultScreenScene.Instance != null, 5f));
        EngineHost.Run(1f);
        // One second after the load the candies are at the entry height of 12, checked to 3
        // decimals.
        Assert.All(candies, c => Assert.Equal(12f, c.transform.position.y, 3));
        Assert.True(ScenePlaying("shopbackground"));
        Assert.Equal(3, Animals.Select(a => a.name).Distinct().Count());

        EngineHost.Run(ToTable - 1f); // the camera reaches the table 7 s after the third candy came; those still in the pipe fall onto it
        var panda = Object.FindObjectOfType<PandaInFeedingScreen>();
        Assert.True(In(panda, "welcome"));
        // By ToTable all candies rest at the table point, so the drag below starts on them.
        Assert.All(candies, c => Assert.Equal(Scenes.ResultTablePoint, c.transform.position));
        Drag(Scenes.ResultTablePoint, new Vector3(0f, -5f, 0f), release: false);
        // The drag is left unreleased, so a candy under the finger stays in userDragging.
        Assert.Contains(candies, c => c.GetComponent<DPDrag>().userDragging);
    }

    [Fact]
    public void SetTheTable_CandiesOnTheTableBeforeTheSevenSeconds_TheCameraReachesItOnce()
    {
        var candies = FromMachine(false, ("wine gum", TasteType.Sweet, Red), ("wine gum", TasteType.Sweet, Red), ("wine gum", TasteType.Sweet, Red));
        EngineHost.Run(1f);
        int reached = 0;
        // The counter is subscribed after the first second, and the candies are moved to the table
        // before the 7 s are up. Over the next 8 s the event must fire exactly once.
        Object.FindObjectOfType<CameraInResultScreen>().OnCameraReachTable += () => reached++;
        foreach (var candy in candies) candy.transform.position = Scenes.ResultTablePoint; // they fell onto the table
        EngineHost.Run(8f);
        Assert.Equal(1, reached);
    }

    [Fact]
    public void SetTheTable_NoCandyCame_TheTestCandiesAreServed()
    {
        // Loading the scene directly, with no candies handed over, serves three test candies
        // instead.
        SceneManager.LoadScene(nameof(SceneType.resultscreen));
        EngineHost.Run(1f);
        var served = Object.FindObjectsOfType<CandyInResultScreen>().Select(c => c.name).OrderBy(n => n);
        Assert.Equal(new[] { "chewinggum", "chocolate", "winegum" }, served);
        Assert.Equal(Color.blue, GameObject.Find("chewinggum").GetComponent<Candy>().GetColor());
    }

    [Fact]
    public void Feed_CandyOnAnAnimalIsEatenWithItsReactionAndColour_ElsewhereItIsThrown_ThePandaRefuses()
    {
        var candies = FromMachine(false, ("wine gum", TasteType.Sour, Red), ("wine gum", TasteType.Sour, Red), ("wine gum", TasteType.Sour, Red));
        EngineHost.Run(ToTable);
        var panda = Object.FindObjectOfType<PandaInFeedingScreen>();
        var animal = Animals.OrderBy(a => a.transform.position.x).First();

        // Holding the candy over the panda, unreleased, triggers its refusal.
        Drag(Scenes.ResultTablePoint, panda.transform.position, release: false);
        Assert.True(In(panda, "DontEat"));
        Assert.True(Playing(panda, "donteat"));
        Touch(TouchPhase.Moved, animal.transform.position, 15);
        Assert.True(In(animal, "wait_openmouth_open"));
        Touch(TouchPhase.Ended, animal.transform.position);
        Assert.True(animal.IsEating);
        Assert.True(In(animal, "wait_openmouth_close"));
        var animator = animal.GetComponentInChildren<Animator>();
        // A wine gum maps to candy type 3 and sour to taste 1, as in the EatReaction row for "wine
        // gum".
        Assert.Equal(3, animator.GetInteger("CandyType"));
        Assert.Equal(1, animator.GetInteger("Taste"));
        EngineHost.Run(3.1f);
        // About 3 s after release the eaten candy is destroyed, leaving two.
        Assert.Equal(1, candies.Count(c => c == null));
        var tongue = animal.transform.Find("Effects/Tongue").GetComponent<Renderer>().material;
        Assert.Equal(Red, tongue.GetColor("_Color"));
        Assert.Equal(1f, tongue.GetFloat("_Blend"));
        EatClipEnds(animal, "OnEatWinegum", "OnChewFinish", "OnSour");
        Assert.True(Playing(animal, "sour") && ScenePlaying("resultsour"));
        Assert.True(animal.transform.Find("Effects/Sour").GetComponent<ParticleSystem>().isPlaying);

        // A surviving candy is dropped on an empty spot with a flick. It gets gravity, a solid
        // collider and a push, and no animal eats it.
        var left = candies.First(c => c != null);
        Drag(Scenes.ResultTablePoint, new Vector3(2f, -5f, 0f));
        Assert.True(left.MyRigidbody.useGravity);
        Assert.False(left.MyCollider.isTrigger);
        Assert.NotEqual(Vector3.zero, left.MyRigidbody.GetAccumulatedForce());
        Assert.All(Animals, a => Assert.False(a.IsEating));
    }

    [Fact]
    public void Halloween_KnockAfter5s_TapTheDoorLetsCandiesAndAnimalsIn_CandyOnTheBasketFliesIntoIt_TheEndComesAfter03s()
    {
        var candies = FromMachine(true, ("wine gum", TasteType.Spicy, Red), ("wine gum", TasteType.Spicy, Red), ("wine gum", TasteType.Spicy, Red));
        var candy = candies[0];
        // With the Halloween flag on, the Halloween result scene loads.
        Assert.Equal(Scenes.ResultHalloween, SceneManager.GetActiveScene().name);
        var door = Object.FindObjectOfType<ResultSceneBackgroundMgr>();
        var panda = Object.FindObjectOfType<PandaInFeedingScreen>();
        EngineHost.Run(6.5f);
        // At 6.5 s the candies have not been let in at height 12, because the door is still shut.
        Assert.NotEqual(12f, candy.transform.position.y);
        Assert.True(door.GetComponent<ParticleSystem>().isPlaying);
        // The knock sound may start slightly later, so up to 2 more seconds are allowed.
        Assert.True(ScenePlaying("S_DoorKnock") || EngineHost.RunUntil(() => ScenePlaying("S_DoorKnock"), 2f));

        Tap(door.transform.position);
        Assert.True(door.GetComponent<Animation>().IsPlaying("anim_resultscene_door@Open"));
        EngineHost.Run(1.5f); // the panda hides after 1 s, the animals come in after 1 s
        Assert.False(panda.gameObject.activeSelf);
        // The animals now stand at the ResultAnimalX positions, compared as sorted sets.
        Assert.Equal(Scenes.ResultAnimalX.OrderBy(x => x), Animals.Select(a => a.transform.position.x).OrderBy(x => x));
        EngineHost.Run(1f); // the candies come in 2 s after the door opened
        Assert.Equal(12f, candy.transform.position.y, 3);

        EngineHost.Run(ToTable);
        // Dropping the other two candies off the table leaves only the first.
        FallOff(candies.Skip(1));
        var animal = Animals.First();
        var basket = animal.transform.Find("Basket");
        Drag(Scenes.ResultTablePoint, basket.position);
        // A candy let go over the basket is not eaten. After 0.5 s it is parented beside the
        // basket with the force field playing, and after 1.5 s more it is gone.
        Assert.False(animal.IsEating);
        EngineHost.Run(0.5f);
        Assert.Equal(basket.parent, candy.transform.parent);
        Assert.True(basket.Find("force field").GetComponent<ParticleSystem>().isPlaying);
        EngineHost.Run(1.5f);
        Assert.True(candy == null);
        Assert.True(Playing(animal, "thankful"));
        EngineHost.Run(0.3f);
        // 0.3 s after the thank-you a load has started, ending at factoryselectHalloween.
        Assert.True(SceneLoader.IsLoading());
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "factoryselectHalloween", 1.5f));
    }

    [Fact]
    public void Halloween_CandyLetGoOverAnAnimalInFrontOfItsBasket_IsEatenOnly()
    {
        var candies = FromMachine(true, ("wine gum", TasteType.Spicy, Red), ("wine gum", TasteType.Spicy, Red), ("wine gum", TasteType.Spicy, Red));
        EngineHost.Run(6.5f);
        Tap(Object.FindObjectOfType<ResultSceneBackgroundMgr>().transform.position);
        EngineHost.Run(2.5f + ToTable);
        FallOff(candies.Skip(1));
        var animal = Animals.First();
        var basket = animal.transform.Find("Basket");
        // Enlarging the body collider puts the basket inside the animal's area, so a release there
        // hits both.
        animal.GetComponent<BoxCollider>().size = new Vector3(5f, 5f, 1f); // the animal's body stands around its basket
        int eaten = 0;
        candies[0].GetComponent<CandyInResultScreen>().OnCandyEaten += c => eaten++;
        Drag(Scenes.ResultTablePoint, basket.position);
        Assert.True(animal.IsEating);
        // Eating takes precedence: the candy is not also moved to the basket, and OnCandyEaten
        // fires exactly once.
        Assert.NotEqual(basket.parent, candies[0].transform.parent); // it does not fly to the basket as well
        EngineHost.Run(2f);
        Assert.True(candies[0] == null);
        Assert.Equal(1, eaten);
    }

    [Fact]
    public void TapCharacters_AnimalsAndPandaReact_HeadsFollowTheFinger()
    {
        FromMachine(false, ("wine gum", TasteType.Sweet, Red), ("wine gum", TasteType.Sweet, Red), ("wine gum", TasteType.Sweet, Red));
        EngineHost.Run(2f);
        var panda = Object.FindObjectOfType<PandaInFeedingScreen>();
        var animal = Animals.OrderBy(a => a.transform.position.x).Last();
        var head = animal.GetComponentInChildren<RoomCharacterHead>();
        Assert.True(head.IsLookingAt()); // the heads follow the candy
        // A finger held far left at (-9, 0, 0) for 30 frames turns the rightmost animal's head
        // bone to face left.
        Touch(TouchPhase.Began, new Vector3(-9f, 0f, 0f));
        Touch(TouchPhase.Stationary, new Vector3(-9f, 0f, 0f), 30);
        Assert.True(head.HeadBoneTransform.forward.x < -0.3f, head.HeadBoneTransform.forward.ToString());
        var pandaHead = panda.GetComponentInChildren<RoomCharacterHead>();
        Assert.True(pandaHead.IsLookingAt());
        Touch(TouchPhase.Ended, new Vector3(-9f, 0f, 0f));
        // The panda follows the finger only while it is down.
        Assert.False(pandaHead.IsLookingAt());

        Tap(panda.transform.position);
        Assert.True(In(panda, "idletap"));
        Tap(animal.transform.position);
        Assert.True(In(animal, "wait_idletap"));
        Assert.True(Playing(animal, "idletap"));
        // After a tap, this animal's head no longer follows.
        Assert.False(head.IsLookingAt()); // a tapped animal stops following
    }

    [Fact]
    public void End_NoCandyLeftAndNobodyEating_GoodbyeThenTheFactoryScreen()
    {
        var candies = FromMachine(false, ("chocolate", TasteType.Sweet, Color.white), ("chocolate", TasteType.Sweet, Color.white), ("chocolate", TasteType.Sweet, Color.white));
        EngineHost.Run(ToTable);
        FallOff(candies.Skip(1));
        var panda = Object.FindObjectOfType<PandaInFeedingScreen>();
        // One candy is still on the table, so the goodbye has not started.
        Assert.False(In(panda, "byebye")); // a candy is left
        var candy = candies[0];
        var animal = Animals.OrderBy(a => a.transform.position.x).First();
        Drag(Scenes.ResultTablePoint, animal.transform.position);
        EngineHost.Run(1f);
        Assert.True(candy == null);
        // The last candy is gone, but the animal is still in its eating clip, so the goodbye
        // waits.
        Assert.False(In(panda, "byebye")); // no candy is left, but the animal still eats

        // Ending the clip with no events is enough to trigger the goodbye and send all animals
        // running.
        EatClipEnds(animal);
        Assert.True(In(panda, "byebye"));
        Assert.All(Animals, a => Assert.True(In(a, "run")));
        EngineHost.Run(4.5f);
        // The scene is still the result screen 4.5 s into the goodbye. factoryselect follows
        // within 3 s more, with the candy list emptied.
        Assert.Equal(nameof(SceneType.resultscreen), SceneManager.GetActiveScene().name);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == nameof(SceneType.factoryselect), 3f));
        Assert.Empty(CandyManager.GetAllCustomisedCandies());
    }

    [Theory]
    [InlineData("chocolate bar", TasteType.Sweet, 2, 3)]
    [InlineData("wine gum", TasteType.Sour, 3, 1)]
    [InlineData("other", TasteType.Spicy, 0, 2)]
    [InlineData("chewing gum", TasteType.Cool, -1, 0)]
    public void EatReaction_KindByClassOrElseByName_TasteIndexCoolSourSpicySweet(string name, TasteType taste, int kind, int tasteIndex)
    {
        var candy = new GameObject(name).AddComponent<Candy>();
        candy.SetTaste(taste);
        var reaction = new EatReactionHelper().GetEatReaction(candy);
        Assert.Equal(tasteIndex, reaction.taste);
        if (kind >= 0) Assert.Equal(kind, reaction.candyType);
        else Assert.InRange(reaction.candyType, 0, 1); // a chewing gum pops or succeeds at random
        // A Winegum named "no name" still gets type 3, so the component class wins over the name.
        Assert.Equal(3, new EatReactionHelper().GetEatReaction(new GameObject("no name").AddComponent<Winegum>()).candyType);
    }

    [Fact]
    public void EntryPoints_OneCandyEvery02sAtAFreePoint_APointIsBusyFor07s()
    {
        var candies = FromMachine(false, Enumerable.Repeat(("wine gum", TasteType.Sweet, Red), 4).ToArray());
        var arrived = new float[4];
        EngineHost.RunUntil(() =>
        {
            // The first time each candy reaches the entry height of 12 is recorded.
            for (int i = 0; i < 4; i++) if (arrived[i] == 0f && candies[i].transform.position.y == 12f) arrived[i] = Time.time;
            return arrived.All(t => t > 0f);
        }, 3f);
        Assert.InRange(arrived[1] - arrived[0], 0.2f, 0.3f); // counted down frame by frame
        Assert.InRange(arrived[2] - arrived[1], 0.2f, 0.3f);
        // Three candies take three different points. The fourth reuses the first point, arriving
        // 0.7–1 s after it, once that point is no longer busy.
        Assert.InRange(arrived[3] - arrived[0], 0.7f, 1f); // the fourth waits for the first point to be free again
        Assert.Equal(3, candies.Take(3).Select(c => c.transform.position).Distinct().Count()); // a used point is busy
        Assert.Equal(candies[0].transform.position, candies[3].transform.position);
    }

    [Fact]
    public void EntryPoints_APlacedCandyFallsOffWhileOthersWait_EveryWaitingCandyIsStillPlaced()
    {
        var candies = FromMachine(false, Enumerable.Repeat(("wine gum", TasteType.Sweet, Red), 5).ToArray());
        Assert.True(EngineHost.RunUntil(() => candies[2].transform.position.y == 12f, 3f));
        // The first candy falls off once the third has reached its entry point, while the last two
        // still wait.
        FallOff(candies.Take(1));
        EngineHost.Run(2f);
        // After 2 s none of the remaining candies is kinematic, which the test takes as every
        // waiting candy having been placed.
        Assert.All(candies.Skip(1), c => Assert.False(c.MyRigidbody.isKinematic));
    }
}
