// The chocolate machine's scene and its chocolate prefab, built in code with the objects and serialized
// references that the scene file holds (only what the machine's jobs need). Seen from above: the camera looks
// down on the table (x to the right, z up the screen); the conveyor runs along the bottom, the decorating table
// slides in on the left, the pipe, lift and cart sit on the conveyor.
using System;
using System.Linq;
using UnityEngine;
using ZenvoRix;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    /// <summary>
    /// The path used both to register the prefab and to load it when the scene is built, so the two
    /// always match.
    /// </summary>
    public const string ChocolatePrefab = "Prefabs/Chocolate";
    /// <summary>
    /// These layers give the masks used below: the heads aim with 1 &lt;&lt; 9 = 512, the arm is
    /// bounded by 1 &lt;&lt; 10 = 1024 and splashes on 1 &lt;&lt; 11 = 2048.
    /// </summary>
    public const int ChocolateLayer = 8, ChocolateMeshLayer = 9, ChocolateBoundsLayer = 10, ChocolateTableLayer = 11;
    /// <summary>
    /// The same brown as the first paint in the colour pickers.
    /// </summary>
    public static readonly Color ChocolateStartColor = new Color(0.45f, 0.25f, 0.1f);

    /// <summary>
    /// Registers the scene builder and the prefab builder. The scene loads the prefab by path while
    /// it is being built.
    /// </summary>
    static partial void RegisterChocolate()
    {
        EngineHost.AddScene(nameof(SceneType.chocolate), BuildChocolate);
        EngineHost.AddPrefab(ChocolatePrefab, BuildChocolatePrefab);
    }

    /// <summary>
    /// The chocolate: a candy with a box collider on the candy layer, a conveyor controller and the customisation
    /// manager; its visual child holds the top face's mesh (with texture coordinates) in a mesh collider on the
    /// chocolate mesh layer, which the machine's heads aim at, and a blank texture to draw into.
    /// </summary>
    public static GameObject BuildChocolatePrefab()
    {
        // The root is a 1 by 0.4 by 1 box, so its top face is at y 0.2, the height of the quad.
        var go = new GameObject("Chocolate", typeof(Rigidbody), typeof(BoxCollider), typeof(CandyConveyorController)) { layer = ChocolateLayer };
        go.GetComponent<BoxCollider>().size = new Vector3(1f, 0.4f, 1f);
        var visual = ChocolateObject("Visual", go.transform, Vector3.zero, typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
        // Only the visual child is on the mesh layer, so a head's mask of 512 can hit only the top
        // face and not the box.
        visual.layer = ChocolateMeshLayer;
        // One mesh serves both the renderer and the collider. Hits on the collider therefore land
        // on the drawn face, with its texture coordinates.
        var mesh = ChocolateQuad("Bar");
        visual.GetComponent<MeshFilter>().sharedMesh = mesh;
        var meshCollider = visual.GetComponent<MeshCollider>();
        meshCollider.sharedMesh = mesh;
        var renderer = visual.GetComponent<MeshRenderer>();
        // Each chocolate's material gets its own 16 by 16 white texture.
        renderer.sharedMaterial = new Material(Shader.Find("Chocolate")) { mainTexture = ChocolateTexture(16, Color.white) };
        var manager = go.AddComponent<ChocolateCustomizationManager>()
            .Set("meshFilter", visual.GetComponent<MeshFilter>()).Set("meshCollider", meshCollider).Set("chocolateRenderer", renderer);
        go.AddComponent<Chocolate>().Set("customizationManager", manager).Set("meshCol", meshCollider).Set("startColor", ChocolateStartColor);
        return go;
    }

    /// <summary>The chocolate scene: conveyor, spawner, pipe and lift, the decorating table with its arm, heads and tools, the cart.</summary>
    public static void BuildChocolate()
    {
        // The same top view as the chewing-gum scene, 20 above the origin looking down. Here the
        // camera is left in its default projection, not set to orthographic.
        var cameraObject = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(DPRaycastCamera)) { tag = "MainCamera" };
        cameraObject.transform.position = new Vector3(0f, 20f, 0f);
        cameraObject.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        cameraObject.GetComponent<DPRaycastCamera>().Set("mask", (LayerMask)1);
        // Kept for placing the working area from the viewport and for the dials.
        var camera = cameraObject.GetComponent<Camera>();

        var sounds = new GameObject("ChocolateSounds");
        // The first names get Sound's defaults. The second list is built with 2 and true and
        // concatenated after them, so those entries come last.
        sounds.AddComponent<ChocolateSounds>().Set("soundPlayer", AddSoundPlayer(sounds, false, new[]
        {
            "ArmLoop", "ArmMoldChange", "ArmMove", "ArmShapeChocolate", "ArmSwitchButton", "BarrelLid", "CenterButton", "ChocolateCartMove",
            "ChocolateDrop", "ChocolateKnock", "ChocolateMoveDown", "ChocolateMoveUp", "ChocolateOnCart", "ChocolateOut", "ChocolateSuck", "ColourRefill",
            "ConveyorOut", "DecorativeSlideIn", "DecorativeSlideOut", "ExitButtonLidClose", "ExitButtonLidOpen", "FruitNutDrop", "FruitNutLever",
            "FruitNutPickUp", "GreenButton", "MouseJumpScared", "MouseRun", "MouseStandIdle", "PatternChange", "PatternRoll", "PatternSwitchButton", "PipeButton",
            "ShapeMoldLever", "SprinkleWheel", "StampMold", "StampPattern",
        }.Select(n => Sound(n)).Concat(new[] { "ChocolateAmbient", "NozzleSprayLoop", "NozzleSuck", "PipeSuck", "SprinkleSuckLoop", "TurningStampPattern" }
            .Select(n => Sound(n, 2f, true))).ToArray()));

        // Loads the prefab registered under the same path and makes six copies named Chocolate0 to
        // Chocolate5.
        var pool = Resources.Load<GameObject>(ChocolatePrefab);
        for (int i = 0; i < 6; i++) Object.Instantiate(pool).name = "Chocolate" + i;

        // The conveyor: one belt along the bottom, its floor, and the checkers at the spawner, the pipe, the pipe's exit and the cart.
        var belt = ChocolateObject("Conveyor", null, new Vector3(0f, 0.5f, -5f), typeof(BoxCollider), typeof(Conveyor));
        belt.transform.rotation = Quaternion.LookRotation(Vector3.right);
        ChocolateTrigger(belt, new Vector3(2f, 1f, 30f));
        var floor = ChocolateObject("ConveyorFloor", null, new Vector3(0f, 0f, -5f), typeof(MeshRenderer));
        // The floor is given a speed of (1, 0).
        floor.AddComponent<ChocolateConveyorFloor>().Set("beltAnimation", floor.GetComponent<MeshRenderer>()).Set("speed", new Vector2(1f, 0f));
        // Each checker is a 2 by 2 trigger on the belt's row at z -5, on the chocolate layer.
        ChocolateConveyorChecker Checker(string name, float x) =>
            ChocolateTrigger(ChocolateObject(name, null, new Vector3(x, 0.5f, -5f), typeof(BoxCollider), typeof(ChocolateConveyorChecker)), new Vector3(2f, 1f, 2f))
                .GetComponent<ChocolateConveyorChecker>();
        // The checkers run along the belt at x -13 for the spawner, 4 for the pipe, 8 for the
        // pipe's exit and 12 for the cart.
        var spawnChecker = Checker("SpawnChecker", -13f);
        var pipeChecker = Checker("PipeChecker", 4f);
        var pipeOutChecker = Checker("PipeOutChecker", 8f);
        pipeOutChecker.GetComponent<BoxCollider>().size = new Vector3(2f, 1f, 0.8f); // the belt only, clear of the pipe's way out above it
        var cartChecker = Checker("CartChecker", 12f);

        // The spawner: the centre button drops a chocolate from the pool onto the conveyor, or onto the waiting point while the conveyor is busy.
        var spawnButton = ChocolateButtonAt("SpawnButton", new Vector3(-10f, 0.5f, -9.5f));
        // The conveyor point is at x -13, on the spawn checker. The spawn point is at (-14, 2,
        // -8), above the waiting point beside the belt.
        var putOnConveyor = new GameObject("PutOnConveyor", typeof(MeshRenderer)).AddComponent<ChocolatePutOnConveyor>()
            .Set("waitingPoint", ChocolatePoint("WaitingPoint", null, new Vector3(-14f, 0.5f, -7f)))
            .Set("pointOnTheConveyor", ChocolatePoint("PointOnTheConveyor", null, new Vector3(-13f, 0.5f, -5f)))
            .Set("spawnPoint", ChocolatePoint("SpawnPoint", null, new Vector3(-14f, 2f, -8f)))
            .Set("particles", new GameObject("SpawnParticles").AddComponent<ParticleSystem>())
            .Set("conveyorChecker", spawnChecker);
        // Set after the component exists, because its moving conveyor is the renderer on its own
        // object.
        putOnConveyor.Set("movingConveyor", putOnConveyor.GetComponent<MeshRenderer>());
        // The inactive texture is a grey 4 by 4 texture.
        spawnButton.gameObject.AddComponent<ChocolateSpawnButton>().Set("putOnConveyor", putOnConveyor).Set("button", spawnButton)
            .Set("inactiveTexture", ChocolateTexture(4, Color.grey));

        // The decorating table stands at its place on the screen, 30 % from the left (where it slides in), before it slides out upwards.
        var area = new GameObject("WorkingArea");
        // The camera looks straight down from 20, so a depth of 20 lands on y 0. The viewport x of
        // 0.3 gives the world x 30 % across the screen, which depends on the aspect and the field
        // of view when the scene is built.
        area.transform.position = new Vector3(camera.ViewportToWorldPoint(new Vector3(0.3f, 0.5f, 20f)).x, 0f, 2f);
        // The layer assignment drops the reference, so the next line finds the table again by its
        // name under the area.
        ChocolateObject("Table", area.transform, Vector3.zero, typeof(BoxCollider)).layer = ChocolateTableLayer;
        area.transform.Find("Table").GetComponent<BoxCollider>().size = new Vector3(16f, 0.2f, 12f);

        // The pipe takes the chocolate off the conveyor onto the lift, and back to the conveyor when it is done.
        var pipeButton = ChocolateButtonAt("PipeButton", new Vector3(4f, 0.5f, -9f));
        var pipe = new GameObject("Pipe", typeof(MeshRenderer));
        // The snap point is one unit above the belt over the pipe checker at x 4.
        var snapPoint = ChocolatePoint("SnapPoint", pipe.transform, new Vector3(4f, 1f, -5f));
        // The lift's down point is the shaft's origin at (4, 0, -2). Its up point is the working
        // area's origin, so the lift carries the chocolate from the conveyor up to the table.
        var liftShaft = new GameObject("LiftShaft");
        liftShaft.transform.position = new Vector3(4f, 0f, -2f);
        var lift = ChocolateObject("Lift", liftShaft.transform, Vector3.zero).AddComponent<ChocolateLift>()
            .Set("downPoint", ChocolatePoint("DownPoint", liftShaft.transform, Vector3.zero))
            .Set("upPoint", ChocolatePoint("UpPoint", area.transform, Vector3.zero));
        // The pipe component is added here so that the lift can refer to it. The next line fetches
        // it again with GetComponent to fill it.
        lift.Set("chocolatePoint", ChocolatePoint("ChocolatePoint", lift.transform, new Vector3(0f, 1f, 0f))).Set("pipe", pipe.AddComponent<ChocolatePipe>());
        // One button serves as both the button and the blinker. The clips are 1 s and 0.5 s long,
        // knocks come at 0.3 s and 0.6 s, and the exit points step down from z -3 to -4 and onto
        // the belt at -5, at x 8 above the exit checker.
        pipe.GetComponent<ChocolatePipe>().Set("button", pipeButton).Set("blinking", pipeButton).Set("lift", lift).Set("snapPoint", snapPoint)
            .Set("animation", ChocolateAnimation(pipe, ("path", 1f), ("pathfrist", 0.5f))).Set("knockSounds", new[] { 0.3f, 0.6f })
            .Set("conveyorChecker", pipeChecker).Set("conveyorCheckerOut", pipeOutChecker).Set("wind", pipe.GetComponent<MeshRenderer>())
            .Set("pipeOutFirstPoint", ChocolatePoint("PipeOutFirst", null, new Vector3(8f, 1f, -3f)))
            .Set("pipeOutSecondPoint", ChocolatePoint("PipeOutSecond", null, new Vector3(8f, 1f, -4f)))
            .Set("conveyorOutPoint", ChocolatePoint("ConveyorOut", null, new Vector3(8f, 0.5f, -5f)));

        // The arm on its rails around the chocolate: walls on the bounds layer hold it to the rails.
        var arm = ChocolateObject("Arm", area.transform, new Vector3(0f, 3f, -3f)).AddComponent<ChocolateMachineArm>();
        // The head is a touch target one unit ahead of the arm, at (0, 3, -2) in the area's frame.
        var head = ChocolateObject("Head", arm.transform, new Vector3(0f, 0f, 1f), typeof(SphereCollider), typeof(DPRaycastReceiver));
        var rails = ChocolateObject("Rails", area.transform, new Vector3(0f, 3f, 0f), typeof(BoxCollider));
        // The rail box is 6 on each side, centred 3 up.
        rails.GetComponent<BoxCollider>().size = new Vector3(6f, 6f, 6f);
        // Four walls 0.2 thick on the box's sides at ±3 in x and z. Their length of 6.2 makes the
        // corners overlap, so the bounds layer has no gap.
        foreach (var (position, size) in new[] { (new Vector3(3f, 3f, 0f), new Vector3(0.2f, 6f, 6.2f)), (new Vector3(-3f, 3f, 0f), new Vector3(0.2f, 6f, 6.2f)),
            (new Vector3(0f, 3f, 3f), new Vector3(6.2f, 6f, 0.2f)), (new Vector3(0f, 3f, -3f), new Vector3(6.2f, 6f, 0.2f)) })
        {
            var wall = ChocolateObject("RailWall", area.transform, position, typeof(BoxCollider));
            wall.layer = ChocolateBoundsLayer;
            wall.GetComponent<BoxCollider>().size = size;
        }
        // One splash per ChocolateColour name, parked as root objects 50 below the table.
        var splashes = Enum.GetNames(typeof(ChocolateColour)).Select(n => ChocolateObject("Splash" + n, null, new Vector3(0f, -50f, 0f), typeof(ParticleSystem))).ToArray();
        var chocolateMask = (LayerMask)(1 << ChocolateMeshLayer);
        // The switch button is a root box with a receiver at (-10, 0.5, 9).
        var manager = new GameObject("MachinesManager").AddComponent<ChocolateMachinesManager>()
            .Set("button", ChocolateObject("SwitchButton", null, new Vector3(-10f, 0.5f, 9f), typeof(BoxCollider), typeof(DPRaycastReceiver)).GetComponent<DPRaycastReceiver>());

        // The heads, each with its tools: colour pickers on the left of the table, the other tools on the right.
        T Head<T>(string name, ChocolateUtilsContainer utils) where T : ChocolateMachineHead =>
            ChocolateObject(name, head.transform, Vector3.zero).AddComponent<T>().Set("utils", utils).Set("chocolateMask", chocolateMask);
        // Each container starts at its off point 30 units up the screen and keeps an on point at
        // the area's origin.
        ChocolateUtilsContainer Container<T>(string name) where T : ChocolateUtilsContainer
        {
            var c = ChocolateObject(name, area.transform, new Vector3(0f, 0f, 30f)).AddComponent<T>();
            return c.Set("onPoint", ChocolatePoint(name + "On", area.transform, Vector3.zero)).Set("offPoint", ChocolatePoint(name + "Off", area.transform, new Vector3(0f, 0f, 30f)));
        }
        // Every tool starts with an interacting distance of 1.5 and a close distance of 3. Some
        // callers override these.
        TU Util<TU>(string name, Transform parent, Vector3 position, params Type[] more) where TU : ChocolateUtil =>
            ChocolateObject(name, parent, position, more).AddComponent<TU>().Set("interactingDistance", 1.5f).Set("closeDistance", 3f);
        // The shared point 5 right and 3 up in the area where most tools present themselves.
        var toolPoint = new Vector3(5f, 3f, 0f);

        var colours = Container<ChocolateUtilsContainerColour>("Colours");
        // Indexed by a colour's integer value. The first entry matches the chocolate's start
        // colour.
        var paints = new[] { new Color(0.45f, 0.25f, 0.1f), new Color(0.25f, 0.12f, 0.05f), new Color(0.95f, 0.9f, 0.8f) };
        colours.Set("utils", Enum.GetValues(typeof(ChocolateColour)).Cast<ChocolateColour>().Select(colour =>
        {
            // Example: colour 0 gives z -2, colour 1 gives 0 and colour 2 gives 2, so the pickers
            // line up on the left at x -5.
            float z = 2f * (int)colour - 2f;
            var picker = Util<ChocolateUtilColourPicker>("Picker" + colour, colours.transform, new Vector3(-5f, 0.5f, z));
            // Each picker's nozzle is 3 above it and its snap point one unit further right, both
            // under the container.
            return (ChocolateUtil)picker.Set("colour", colour).Set("paint", paints[(int)colour]).Set("particles", picker.gameObject.AddComponent<ParticleSystem>())
                .Set("animation", ChocolateAnimation(picker.gameObject, ("appears", 0.5f), ("disappears", 0.5f)))
                .Set("hintAnimation", ChocolateAnimation(ChocolateObject("Door", picker.transform, Vector3.zero), ("SwingDoor", 0.5f)))
                .Set("cover", ChocolatePoint("Cover", picker.transform, Vector3.zero))
                .Set("customInteractionPoint", ChocolatePoint("Nozzle", colours.transform, new Vector3(-5f, 3f, z)))
                .Set("snapPoint", ChocolatePoint("Snap", colours.transform, new Vector3(-4f, 3f, z)));
        }).ToArray());
        // One spray particle system under the head for each splash.
        var colouring = Head<ChocolateMachineColouringHead>("ColouringHead", colours)
            .Set("particles", splashes.Select(s => ChocolateObject("Spray", head.transform, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>()).ToArray());

        var patterns = Container<ChocolateUtilsContainerPattern>("Patterns");
        patterns.Set("utils", new[] { ChocolatePattern.Stripes, ChocolatePattern.Dots }.Select(pattern =>
        {
            // Stripes go at z -2 and Dots at z 2, both at x 6.5 on the right.
            var picker = Util<ChocolateUtilPatternPicker>("Picker" + pattern, patterns.transform, new Vector3(6.5f, 0.5f, pattern == ChocolatePattern.Stripes ? -2f : 2f),
                typeof(SphereCollider), typeof(DPRaycastReceiver), typeof(MeshRenderer));
            // Both distances are set again to 0 after the 1.5 and 3 given by Util.
            return (ChocolateUtil)picker.Set("interactingDistance", 0f).Set("closeDistance", 0f).Set("pattern", pattern).Set("buttonToMove", picker.transform);
        }).ToArray()).Set("mainVisual", ChocolatePoint("Roll", patterns.transform, toolPoint)).Set("roll", ChocolatePoint("RollBody", patterns.transform, toolPoint))
            .Set("patternVisuals", Enum.GetNames(typeof(ChocolatePattern)).Select(n => ChocolatePoint(n, patterns.transform, toolPoint)).ToArray())
            .Set("interactionPoint", ChocolatePoint("RollPoint", patterns.transform, toolPoint)).Set("distanceToInteract", 1.5f);
        // Pattern models are named after the ChocolatePattern names. There are two textures,
        // magenta and yellow.
        var patternHead = Head<ChocolateMachinePatternHead>("PatternHead", patterns).Set("mainVisual", ChocolatePoint("Visual", head.transform, Vector3.zero))
            .Set("patternModels", Enum.GetNames(typeof(ChocolatePattern)).Select(n => ChocolatePoint(n, head.transform, Vector3.zero)).ToArray())
            .Set("patternTextures", new[] { ChocolateTexture(8, Color.magenta), ChocolateTexture(8, Color.yellow) });

        // One holder per ChocolateStamp value. The None stamp's image is clear, every other
        // stamp's is red.
        var stampHolders = Enum.GetValues(typeof(ChocolateStamp)).Cast<ChocolateStamp>().Select(stamp =>
            ChocolateObject("Stamp" + stamp, area.transform, Vector3.zero).AddComponent<ChocolateStampHolder>().Set("type", stamp)
                .Set("visual", ChocolateTexture(4, Color.white)).Set("stamp", ChocolateTexture(4, stamp == ChocolateStamp.None ? Color.clear : Color.red))
                .Set("shadow", ChocolateTexture(4, Color.black))).ToArray();
        var stamps = Container<ChocolateUtilsContainerStamp>("Stamps");
        var stampPicker = Util<ChocolateUtilStamp>("StampMould", stamps.transform, toolPoint);
        // The gear is a dial at (6.5, 0.5, 2.5) under the stamps container.
        var gear = ChocolateDial("StampGear", stamps.transform, camera);
        stamps.Set("utils", new ChocolateUtil[] { stampPicker }).Set("stampPicker", stampPicker).Set("stamps", stampHolders).Set("gear", gear)
            .Set("gearHint", ChocolateAnimation(gear.gameObject, ("GearHint", 0.5f))).Set("renderer", stamps.gameObject.AddComponent<MeshRenderer>())
            .Set("stampRing", ChocolatePoint("StampRing", stamps.transform, toolPoint));
        // The stamp head starts with no stamp. Its mesh renderer is added to the shared head
        // object, not to the stamp head.
        var stampHead = Head<ChocolateMachineStampHead>("StampHead", stamps).Set("model", ChocolatePoint("Model", head.transform, Vector3.zero))
            .Set("stamps", stampHolders).Set("currentStamp", ChocolateStamp.None).Set("stampVisual", head.AddComponent<MeshRenderer>());
        // The projector sits on the stamp head and is given a material using the shader found as
        // "Projector".
        stampHead.Set("projector", stampHead.gameObject.AddComponent<Projector>());
        stampHead.GetComponent<Projector>().material = new Material(Shader.Find("Projector"));

        var shapes = Container<ChocolateUtilsContainerShape>("Shapes");
        var shapeLever = ChocolateLeverAt("ShapeLever", shapes.transform, camera);
        // One quad mesh per ChocolateShape name, passed to ChocolateQuad as a method group.
        var shapeMeshes = Enum.GetNames(typeof(ChocolateShape)).Select(ChocolateQuad).ToArray();
        var shapeTextures = new[] { ChocolateTexture(16, Color.red), ChocolateTexture(16, Color.cyan), ChocolateTexture(16, Color.white) };
        // Heart and Star moulds both start at the waiting point. Each picks its texture by the
        // shape's integer value. The path runs up x 5 from z -8 through -4, the tool point at 0
        // and 4, to 8.
        shapes.Set("utils", new[] { ChocolateShape.Heart, ChocolateShape.Star }.Select(shape =>
        {
            var mould = Util<ChocolateUtilShape>("Mould" + shape, shapes.transform, new Vector3(5f, 3f, -8f));
            return (ChocolateUtil)mould.Set("meshes", shapeMeshes).Set("textures", shapeTextures).Set("hintAnimation", ChocolateAnimation(mould.gameObject, ("SwingShape", 0.5f)))
                .Set("currentShape", shape).Set("currentTexture", shapeTextures[(int)shape])
                .Set("headShapes", Enum.GetNames(typeof(ChocolateShape)).Select(n => ChocolatePoint(n, shapes.transform, Vector3.zero)).ToArray());
        }).ToArray())
            .Set("lever", shapeLever).Set("moveSpeed", 0.5f)
            .Set("waitingPoint", ChocolatePoint("Waiting", shapes.transform, new Vector3(5f, 3f, -8f)))
            .Set("waitingToMiddle", ChocolatePoint("WaitingToMiddle", shapes.transform, new Vector3(5f, 3f, -4f)))
            .Set("middlePoint", ChocolatePoint("Middle", shapes.transform, toolPoint))
            .Set("middleToEnd", ChocolatePoint("MiddleToEnd", shapes.transform, new Vector3(5f, 3f, 4f)))
            .Set("endPoint", ChocolatePoint("End", shapes.transform, new Vector3(5f, 3f, 8f)));
        // The shape head starts with shape none. Its steam is a root object parked 50 below.
        var shapeHead = Head<ChocolateMachineShapeHead>("ShapeHead", shapes).Set("currentShape", ChocolateShape.none)
            .Set("headShapes", Enum.GetNames(typeof(ChocolateShape)).Select(n => ChocolatePoint(n, head.transform, Vector3.zero)).ToArray())
            .Set("steam", ChocolateObject("Steam", null, new Vector3(0f, -50f, 0f), typeof(ParticleSystem)));

        var sprinkles = Container<ChocolateUtilsContainerSprinkles>("Sprinkles");
        // One door object is shared by both sprinkle tools.
        var door = ChocolateObject("SprinkleDoor", sprinkles.transform, toolPoint).AddComponent<ChocolateSprinkleDoor>();
        // Two tools, Sprinkles0 in green and Sprinkles1 in blue, each with a 2 by 2 texture. The
        // wheel is another dial at the same place as the stamp gear.
        sprinkles.Set("utils", new[] { Color.green, Color.blue }.Select((colour, i) =>
            (ChocolateUtil)Util<ChocolateUtilSprinkle>("Sprinkles" + i, sprinkles.transform, toolPoint).Set("door", door)
                .Set("sprinkles", new[] { ChocolateTexture(2, colour) }).Set("particles", ChocolateObject("Particles", sprinkles.transform, toolPoint, typeof(ParticleSystem)).GetComponent<ParticleSystem>())).ToArray())
            .Set("dragWheel", ChocolateDial("SprinkleWheel", sprinkles.transform, camera)).Set("visualContainer", ChocolatePoint("Barrel", sprinkles.transform, toolPoint))
            .Set("door", ChocolateAnimation(door.gameObject, ("SprinkleDoor", 0.5f), ("SprinkleDoorClose", 0.5f)))
            .Set("wheel", ChocolateAnimation(ChocolateObject("WheelHint", sprinkles.transform, toolPoint), ("WheelRotateHint", 0.5f)))
            .Set("container", ChocolateAnimation(ChocolateObject("ContainerHint", sprinkles.transform, toolPoint), ("ContainerHint", 0.5f)));
        // Each sprinkle burst is set to 10 particles.
        var sprinkleHead = Head<ChocolateMachineSprinklesHead>("SprinklesHead", sprinkles).Set("numberParticlesToEmit", 10);
        // Euler(90, 0, 0) turns the head's forward axis straight down onto the chocolate, and its
        // nozzle sits at the head's origin.
        sprinkleHead.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        sprinkleHead.Set("particlesTransform", ChocolatePoint("Nozzle", sprinkleHead.transform, Vector3.zero));

        var fruitsNuts = Container<ChocolateUtilsContainerFruitsNuts>("FruitsNuts");
        var fruitLever = ChocolateLeverAt("FruitNutLever", fruitsNuts.transform, camera);
        var fruitConveyor = ChocolateObject("FruitNutConveyor", fruitsNuts.transform, Vector3.zero).AddComponent<ChocolateFruitsNutsConveyor>();
        // Fruits and Nuts each start at the conveyor's waiting point, (5, 3, -8).
        var fruitUtils = new[] { "Fruits", "Nuts" }.Select(n =>
        {
            var util = Util<ChocolateUtilFruitsNuts>(n, fruitConveyor.transform, new Vector3(5f, 3f, -8f));
            return util.Set("fruitsNutsInside", new[] { -0.5f, 0.5f }.Select(x =>
            {
                // Two holders per tool at x -0.5 and 0.5. Each holds a sphere on the chocolate
                // layer, named Strawberry for Fruits and Hazelnut otherwise.
                var holder = ChocolateObject("Holder", util.transform, new Vector3(x, 0f, 0f));
                ChocolateObject(n == "Fruits" ? "Strawberry" : "Hazelnut", holder.transform, Vector3.zero, typeof(SphereCollider)).layer = ChocolateLayer;
                return holder.AddComponent<ChocolateFruitNutHolder>();
            }).ToArray());
        }).ToArray();
        // The same five-point path as the shape moulds. The customisation layer is 1 << 8 = 256,
        // the chocolate layer of the held pieces.
        fruitConveyor.Set("lever", fruitLever).Set("moveSpeed", 0.5f).Set("fruitNutUtils", fruitUtils).Set("customisationLayer", (LayerMask)(1 << ChocolateLayer))
            .Set("waitingPoint", ChocolatePoint("Waiting", fruitConveyor.transform, new Vector3(5f, 3f, -8f)))
            .Set("waitingToMiddle", ChocolatePoint("WaitingToMiddle", fruitConveyor.transform, new Vector3(5f, 3f, -4f)))
            .Set("middlePoint", ChocolatePoint("Middle", fruitConveyor.transform, toolPoint))
            .Set("middleToEnd", ChocolatePoint("MiddleToEnd", fruitConveyor.transform, new Vector3(5f, 3f, 4f)))
            .Set("endPoint", ChocolatePoint("End", fruitConveyor.transform, new Vector3(5f, 3f, 8f)));
        // The container holds the same tool objects, cast to the base type.
        fruitsNuts.Set("utils", fruitUtils.Cast<ChocolateUtil>().ToArray()).Set("conveyor", fruitConveyor).Set("lever", fruitLever);
        var fruitHead = Head<ChocolateMachineFruitsNutsHead>("FruitsNutsHead", fruitsNuts);
        fruitHead.Set("grabPoint", ChocolatePoint("Grab", fruitHead.transform, Vector3.zero));

        // The single list instance given to both the arm and the manager.
        var heads = new System.Collections.Generic.List<ChocolateMachineHead> { colouring, patternHead, stampHead, shapeHead, sprinkleHead, fruitHead };
        // The arm's bounds mask, 1024, sees only the rail walls. Its splash mask, 2048, sees only
        // the table. The colouring head is named as the first machine.
        arm.Set("heads", heads).Set("manager", manager).Set("body", ChocolatePoint("Body", arm.transform, Vector3.zero)).Set("head", head.transform)
            .Set("headVisual", ChocolatePoint("HeadVisual", head.transform, Vector3.zero)).Set("wheel", ChocolatePoint("Wheel", arm.transform, Vector3.zero))
            .Set("dragDirection", ChocolatePoint("DragDirection", area.transform, new Vector3(0f, 3f, 0f))).Set("moveOnRailsSpeed", 1f)
            .Set("boundsMask", (LayerMask)(1 << ChocolateBoundsLayer)).Set("splashMask", (LayerMask)(1 << ChocolateTableLayer))
            .Set("railCollider", rails.GetComponent<BoxCollider>()).Set("splashParticles", splashes).Set("machineToEnableFirst", colouring);

        // The finish button is at (-14, 0.5, 6). Its cover and its open and close points all start
        // at the button's origin.
        var finishButton = ChocolateObject("FinishButton", null, new Vector3(-14f, 0.5f, 6f), typeof(BoxCollider), typeof(DPRaycastReceiver)).AddComponent<ChocolateFinishButton>();
        finishButton.Set("cover", ChocolatePoint("Cover", finishButton.transform, Vector3.zero))
            .Set("coverOpenPoint", ChocolatePoint("CoverOpen", finishButton.transform, Vector3.zero))
            .Set("coverClosePoint", ChocolatePoint("CoverClose", finishButton.transform, Vector3.zero));
        // The on point is at z 2, the height the area was placed at. The off point is at z 25. The
        // chocolate's point is one unit above the table.
        var workingArea = area.AddComponent<ChocolateWorkingArea>().Set("lift", lift).Set("finishedButton", finishButton).Set("machineArm", arm)
            .Set("onPoint", ChocolatePoint("AreaOn", null, new Vector3(0f, 0f, 2f))).Set("offPoint", ChocolatePoint("AreaOff", null, new Vector3(0f, 0f, 25f)))
            .Set("chocolateInPoint", ChocolatePoint("ChocolateIn", area.transform, new Vector3(0f, 1f, 0f)));
        // Set last because the working area needs the arm, which needs the manager.
        manager.Set("workingArea", workingArea).Set("heads", heads);

        // The cart: a finished chocolate goes into the next bucket, three for the result screen's camera to follow; the last point is the cart's way out.
        var cartButton = ChocolateButtonAt("CartButton", new Vector3(14f, 0.5f, -9.5f));
        // The cart sits at x 12, on the cart checker. Buckets lie at x 12, 10 and 8 along z -8,
        // and the first bucket's points run from 12 to 18 in steps of 2.
        new GameObject("Cart").AddComponent<ChocolateFinishedConveyorManager>().Set("conveyorChecker", cartChecker)
            .Set("conveyorPoint", ChocolatePoint("CartConveyorPoint", null, new Vector3(12f, 0.5f, -5f)))
            .Set("waitingPoint", ChocolatePoint("CartWaitingPoint", null, new Vector3(12f, 1f, -7f)))
            .Set("buttonVisual", cartButton.transform).Set("chocolateButton", cartButton).Set("inactiveTexture", ChocolateTexture(4, Color.grey))
            .Set("buckets", new[] { 0, 1, 2 }.Select(i => ChocolatePoint("Bucket" + i, null, new Vector3(12f - 2f * i, 0f, -8f))).ToArray())
            .Set("firstBucketPoints", new[] { 12f, 14f, 16f, 18f }.Select(x => ChocolatePoint("BucketPoint", null, new Vector3(x, 0f, -8f))).ToArray());

        // The mouse that runs along the top of the screen now and then, clear of the promo buttons in the top right corner.
        var mouse = ChocolateObject("Mouse", null, new Vector3(3f, 0.5f, 10.5f), typeof(BoxCollider), typeof(DPRaycastReceiver), typeof(Animator)).AddComponent<MouseAni>();
        mouse.GetComponent<Animator>().runtimeAnimatorController = EngineHost.CreateAnimatorController("idle", ("run", "RunToIdle", "idle"));
        // The path runs from x 3 to x 9 along z 10.5, with empty arrays instead of null.
        var path = new GameObject("MousePath").AddComponent<MousePath>().Set("Branches", new MousePath[0]).Set("EscapePath", new MousePath[0])
            .Set("points", new[] { 3f, 9f }.Select(x => ChocolatePoint("MousePoint", null, new Vector3(x, 0.5f, 10.5f))).ToArray());
        new GameObject("ChocolateScene").AddComponent<ChocolateScene>()
            .Set("mouse", new GameObject("MouseControll").AddComponent<MouseControll>().Set("mouse", mouse).Set("startPath", new[] { path }));
    }

    /// <summary>
    /// SetParent with false keeps local values. The position is then set locally, so points are
    /// relative to the parent, and with no parent they are world positions. The object keeps the
    /// new GameObject's layer 0, which the camera's mask of 1 reaches.
    /// </summary>
    private static GameObject ChocolateObject(string name, Transform parent, Vector3 localPosition, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    private static Transform ChocolatePoint(string name, Transform parent, Vector3 localPosition) => ChocolateObject(name, parent, localPosition).transform;

    /// <summary>
    /// Needs a BoxCollider already on the object, because GetComponent returns null without one.
    /// The object is moved to the chocolate layer and its box made a trigger of the given size.
    /// </summary>
    private static GameObject ChocolateTrigger(GameObject go, Vector3 size)
    {
        go.layer = ChocolateLayer;
        var box = go.GetComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
        return go;
    }

    /// <summary>
    /// Each empty clip is stored under its own name. With autoplay off, nothing plays until it is
    /// asked for.
    /// </summary>
    private static Animation ChocolateAnimation(GameObject go, params (string name, float length)[] clips)
    {
        var animation = go.AddComponent<Animation>();
        animation.playAutomatically = false;
        foreach (var (name, length) in clips) animation.AddClip(new AnimationClip { name = name, length = length }, name);
        return animation;
    }

    /// <summary>A blank placeholder texture of one colour.</summary>
    private static Texture2D ChocolateTexture(int size, Color colour)
    {
        // The pixel array has size × size entries, so a size of 16 fills 256 pixels.
        var texture = new Texture2D(size, size);
        texture.SetPixels(Enumerable.Repeat(colour, size * size).ToArray());
        return texture;
    }

    /// <summary>A flat square of side 1, facing up at y = 0.2, with texture coordinates.</summary>
    private static Mesh ChocolateQuad(string name)
    {
        // The four corners sit at y 0.2, the top of the chocolate's box. Both triangles, 0-2-1 and
        // 1-2-3, wind clockwise seen from above, so the face points up. Each corner's texture
        // coordinate is its own corner of the texture, with (-0.5, -0.5) at (0, 0).
        var mesh = new Mesh
        {
            name = name,
            vertices = new[] { new Vector3(-0.5f, 0.2f, -0.5f), new Vector3(0.5f, 0.2f, -0.5f), new Vector3(-0.5f, 0.2f, 0.5f), new Vector3(0.5f, 0.2f, 0.5f) },
            uv = new[] { Vector2.zero, Vector2.right, Vector2.up, Vector2.one },
            triangles = new[] { 0, 2, 1, 1, 2, 3 },
        };
        // Bounds are worked out again from the vertices just set.
        mesh.RecalculateBounds();
        return mesh;
    }

    private static ChocolateButton ChocolateButtonAt(string name, Vector3 position)
    {
        var go = ChocolateObject(name, null, position, typeof(BoxCollider), typeof(DPRaycastReceiver), typeof(MeshRenderer));
        // Every button has the same colour change time of 0.3.
        return go.AddComponent<ChocolateButton>().Set("colourChangeTime", 0.3f);
    }

    /// <summary>A dial turned by dragging around it on the table's plane (the stamp gear, the sprinkle wheel).</summary>
    private static ChocolateDragRotate ChocolateDial(string name, Transform parent, Camera camera)
    {
        // A dial is a 0.8-radius sphere with a receiver at (6.5, 0.5, 2.5) under its parent. It
        // turns around its own transform, using the scene camera.
        var go = ChocolateObject(name, parent, new Vector3(6.5f, 0.5f, 2.5f), typeof(SphereCollider), typeof(DPRaycastReceiver));
        go.GetComponent<SphereCollider>().radius = 0.8f;
        return go.AddComponent<ChocolateDragRotate>().Set("dragCenter", go.transform).Set("camera", camera);
    }

    private static ChocolateLever ChocolateLeverAt(string name, Transform parent, Camera camera)
    {
        var dial = ChocolateDial(name, parent, camera);
        // A lever is a dial with the lever component on the same object. Its off and on points
        // both start at the parent's origin.
        return dial.gameObject.AddComponent<ChocolateLever>().Set("drag", dial)
            .Set("offRotation", ChocolatePoint("Off", parent, Vector3.zero)).Set("onRotation", ChocolatePoint("On", parent, Vector3.zero));
    }
}
