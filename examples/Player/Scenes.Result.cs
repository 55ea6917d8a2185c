// The result screen (feeding the animals) and its Halloween variant, and the animal prefabs, built in code with the
// objects and serialized references that the scene files hold (only what the screen's jobs need). Seen from the
// front: the camera looks along z; the candies come in through the pipe above (y 12) and land on the table, the
// animals and the panda stand behind the table (z 3); the drag plane is z 0.
using System;
using System.Linq;
using UnityEngine;
using ZenvoRix;

public static partial class Scenes
{
    public const string ResultHalloween = "resultscreenHalloween";
    public static readonly Vector3 ResultTablePoint = new Vector3(0f, -3f, 0f);
    public static readonly float[] ResultAnimalX = { -7f, -4f, 4f };

    static partial void RegisterResult()
    {
        EngineHost.AddScene(nameof(SceneType.resultscreen), () => BuildResult(false));
        EngineHost.AddScene(ResultHalloween, () => BuildResult(true));
        foreach (var name in Enum.GetNames(typeof(AnimalName)).Skip(1))
        {
            EngineHost.AddPrefab("Prefabs/Animal/" + name, () => BuildResultAnimal(name, false));
            EngineHost.AddPrefab("Prefabs/HalloweenAnimal/" + name, () => BuildResultAnimal(name, true));
        }
    }

    private static GameObject ResultObject(string name, Transform parent, Vector3 position, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent);
        go.transform.position = position;
        return go;
    }

    /// <summary>A character's model: its animator (the animation events reach the receiver), and a head bone the head turns.</summary>
    private static GameObject ResultModel(Transform parent, string defaultState, params (string, string, string)[] transitions)
    {
        var model = ResultObject("Model", parent, parent.position, typeof(AnimalEventReceiver));
        var animator = model.AddComponent<Animator>();
        animator.runtimeAnimatorController = EngineHost.CreateAnimatorController(defaultState, transitions);
        var bone = ResultObject("HeadBone", model.transform, parent.position + Vector3.up);
        model.AddComponent<RoomCharacterHead>().Set("characterAnimator", animator).Set("headBoneTransform", bone.transform);
        return model;
    }

    private static Renderer ResultRenderer(string name, Transform parent) =>
        ResultObject(name, parent, parent.position, typeof(MeshRenderer)).GetComponent<MeshRenderer>();

    /// <summary>
    /// An animal (Prefabs/Animal/name, or Prefabs/HalloweenAnimal/name with a basket beside it): a body on the Animal
    /// layer that takes taps, its model, the eating effects (head and tongue tint, bubble, particles) and its sounds.
    /// </summary>
    public static GameObject BuildResultAnimal(string name, bool halloween)
    {
        var go = new GameObject(name, typeof(BoxCollider), typeof(DPRaycastReceiver)) { layer = LayerMask.NameToLayer("Animal") };
        go.GetComponent<BoxCollider>().size = new Vector3(2f, 3f, 1f);
        ResultModel(go.transform, "wait_idle", ("wait_openmouth_open", "CancelFeed", "wait_idle"), ("wait_idle", "RunToWindow", "run"));
        var effects = ResultObject("Effects", go.transform, Vector3.zero);
        var bubble = ResultObject("Bubble", effects.transform, Vector3.zero);
        ResultRenderer("BubbleMesh", bubble.transform);
        ParticleSystem Particles(string n) => ResultObject(n, effects.transform, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        effects.AddComponent<AnimalEatEffectHelper>().Set("head", ResultRenderer("Head", effects.transform)).Set("tongue", ResultRenderer("Tongue", effects.transform))
            .Set("chewinggumBubble", bubble).Set("chocolateSprinkle", Particles("ChocolateSprinkle")).Set("sweetEffect", Particles("Sweet"))
            .Set("spicyEffect", Particles("Spicy")).Set("sourEffect", Particles("Sour")).Set("frostyEffect", Particles("Frosty"));
        AddSoundPlayer(ResultObject("Sounds", go.transform, Vector3.zero), false, new[]
        {
            "idletap", "mouthopen", "mouthclose", "mouthidle", "idle", "idlerandom", "byebye", "scare", "thankful", "chewinggumpop",
            "chewinggumsuccess", "chocolate", "winegum", "chew", "frosty", "sour", "spicy", "sweet",
        }.Select(n => Sound(n)).ToArray());
        if (halloween)
        {
            var basket = ResultObject("Basket", go.transform, new Vector3(1.5f, -1.5f, -0.5f), typeof(BoxCollider));
            basket.layer = LayerMask.NameToLayer("Basket");
            ResultObject("force field", basket.transform, basket.transform.position, typeof(ParticleSystem));
        }
        go.AddComponent<CandyFactoryAnimal>();
        return go;
    }

    /// <summary>
    /// The result screen: its scene root holds the camera (from the pipe down to the table), the candy preparation
    /// (drag plane, scale and fall points, test candies), the entry points in the pipe, the destroy plane, the animals'
    /// places and the panda; at Halloween also the door the animals knock on.
    /// </summary>
    public static void BuildResult(bool halloween)
    {
        var root = new GameObject("ResultScreenScene");
        var scene = root.AddComponent<ResultScreenScene>().Set("soundPlayer", AddSoundPlayer(root, false, new[]
        {
            "S_FootStep", "BucketImpact", "chewinggumpop", "resultfrosty", "resultsour", "resultspicy", "resultsweet", "S_DoorKnock", "S_DoorOpen",
        }.Select(n => Sound(n)).Append(Sound("shopbackground", 30f, true)).ToArray()));
        Transform Point(string name, Vector3 position, Transform parent = null) => ResultObject(name, parent ?? root.transform, position).transform;

        var cameraObject = ResultObject("Main Camera", root.transform, new Vector3(0f, 0f, -10f), typeof(Camera), typeof(AudioListener), typeof(DPRaycastCamera));
        cameraObject.tag = "MainCamera";
        var pipes = Point("Pipes", new Vector3(0f, 12f, 0f));
        var camera = cameraObject.AddComponent<CameraInResultScreen>().Set("startPosition", Point("CameraStart", new Vector3(0f, 10f, -10f)))
            .Set("endPosition", Point("CameraEnd", new Vector3(0f, 0f, -10f))).Set("pipes", pipes).Set("pipesOutPosition", Point("PipesOut", new Vector3(0f, 20f, 0f)));

        var prepare = ResultObject("CandyPrepare", root.transform, Vector3.zero);
        var plane = ResultObject("DragPlane", prepare.transform, Vector3.zero).AddComponent<DPPlaneController>();
        plane.plane = plane.transform; plane.width = 30f; plane.height = 20f;
        prepare.AddComponent<CandyPrepare>().Set("dragPlane", plane).Set("candyScalePoint", Point("ScalePoint", new Vector3(0f, 5f, 0f)))
            .Set("physicMaterialInPipe", new PhysicMaterial()).Set("physicMaterialInPlate", new PhysicMaterial())
            .Set("camera", camera).Set("forceFallPosition", Point("ForceFall", ResultTablePoint));
        var fakes = ResultObject("FakeData", prepare.transform, new Vector3(0f, -50f, 0f), typeof(FakeDataHelper));
        foreach (var (name, taste, color) in new[] { ("chocolate", TasteType.Sweet, new Color(0.45f, 0.25f, 0.1f)), ("chewinggum", TasteType.Cool, Color.blue), ("winegum", TasteType.Sour, Color.red) })
        {
            var candy = ResultObject(name, fakes.transform, fakes.transform.position, typeof(BoxCollider));
            candy.AddComponent<DPDragOnPlane>().planeController = plane; // as in the scene: its Awake sets the drag plane up
            candy.AddComponent<Candy>().Set("disableOnStart", false);
            candy.AddComponent<FakeData>().Set("testTasteType", taste).Set("color", color);
        }

        for (int i = -1; i <= 1; i++) ResultObject("CandyEntryPoint", pipes, new Vector3(i, 12f, 0f), typeof(CandyEntryPoint));
        ResultObject("DestroyPlane", root.transform, new Vector3(0f, -20f, 0f), typeof(BoxCollider), typeof(CandyDestroyPlane)).GetComponent<BoxCollider>().isTrigger = true;

        var animals = ResultObject("Animals", root.transform, Vector3.zero).AddComponent<AnimalHelper>();
        var places = ResultAnimalX.Select(x => new AnimalPosition().Set("animalPosition", Point("AnimalPosition", new Vector3(x - (halloween ? 15f : 0f), 0f, 3f), animals.transform))
            .Set("animalName", AnimalName.None)).ToArray();
        animals.Set("animalRunOutPoint", Point("RunOut", new Vector3(25f, 0f, 3f))).Set("animalPositions", places)
            .Set("targetPos", ResultAnimalX.Select(x => Point("Target", new Vector3(x, 0f, 3f))).ToArray());

        var panda = ResultObject("Panda", root.transform, new Vector3(0f, 0f, 3f), typeof(BoxCollider), typeof(DPRaycastReceiver));
        panda.layer = LayerMask.NameToLayer("Animal");
        panda.GetComponent<BoxCollider>().size = new Vector3(2f, 3f, 1f);
        ResultModel(panda.transform, "idle");
        AddSoundPlayer(ResultObject("Sounds", panda.transform, Vector3.zero), false,
            new[] { "welcome", "idletap", "donteat", "byebye", "idle", "idlerandom" }.Select(n => Sound(n)).ToArray());
        panda.AddComponent<PandaInFeedingScreen>();

        if (halloween)
        {
            var door = ResultObject("Door", root.transform, new Vector3(-8f, 0f, 4f), typeof(BoxCollider), typeof(DPRaycastReceiver));
            var doorAnimation = door.AddComponent<Animation>();
            doorAnimation.playAutomatically = false;
            doorAnimation.AddClip(new AnimationClip { name = "anim_resultscene_door@Open", length = 1f }, "anim_resultscene_door@Open");
            door.AddComponent<ResultSceneBackgroundMgr>().Set("animalHelper", animals).Set("doorAnimation", doorAnimation)
                .Set("raycastReceiver", door.GetComponent<DPRaycastReceiver>()).Set("knockDoorFx", door.AddComponent<ParticleSystem>());
        }
    }
}
