// The wine-gum scene, built in code as its scene file would hold it: the scene root (WinegumScene with its
// sound player) over the selection area (the board of slots on the table car, the speed button, the mouse),
// two hands each holding a gum, the four machines that slide in beside the board (colour and sprinkle on the
// right, the taster with its juicer and the shaper with its pot and moulds on the left), and the finish
// button that pipes gums into the basket. Six gums lie in the board's slots; two slots are left empty for
// the hands' gums. A camera casts the touch rays; drags run on two planes facing it, the hands' in front
// of the machines' tools. Machines wait above the screen and slide down into it; their touched parts keep clear of
// the buttons kept across scenes.
using UnityEngine;
using ZenvoRix;

public static partial class Scenes
{
    /// <summary>
    /// Registers one scene builder with the host; that builder lays the whole wine-gum scene out in
    /// world space and hands the parts to one another. Every part comes from WinegumPart, which
    /// places it at a world position under its parent. WinegumTouchable adds a box collider and
    /// raycast receiver, and WinegumDraggable adds a drag on a given plane. Two pools and the tool
    /// plane are made first because every gum, including the hands' gums, shares them. Each machine
    /// is built at its screen place, so all offsets are simple, and only then is it parked 12 units
    /// higher by WinegumPark.
    /// </summary>
    static partial void RegisterWinegum()
    {
        // The scene is looked up by the name of SceneType.winegum, not by a separate string
        // constant.
        EngineHost.AddScene(nameof(SceneType.winegum), BuildWinegum);
    }

    /// <summary>
    /// Order matters here: the planes and pools exist before any gum, and the board exists before
    /// the finish button, whose suck point is placed from the board's position and which is handed
    /// back to the board as doneButton.
    /// </summary>
    public static void BuildWinegum()
    {
        // Only the camera sits outside the scene root; the MainCamera tag is what makes it
        // Camera.main.
        var cameraObject = new GameObject("Main Camera", typeof(Camera), typeof(DPRaycastCamera)) { tag = "MainCamera" };
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        var camera = cameraObject.GetComponent<Camera>();

        var root = new GameObject(nameof(WinegumScene)).transform;
        // The sound player lives on a "Sounds" child of the root and is handed to WinegumScene's
        // soundPlayer field.
        root.gameObject.AddComponent<WinegumScene>().Set("soundPlayer", AddSoundPlayer(WinegumPart("Sounds", root, Vector3.zero), false, WinegumSounds()));
        // The hand plane at z -1 is nearer the camera (z -10) than the tool plane at z -0.5, so a
        // dragged hand passes in front of the tools.
        var handPlane = WinegumPlane("HandPlane", root, -1f);
        var toolPlane = WinegumPlane("ToolPlane", root, -0.5f);
        // The sprinkle template is a bare renderer part; WinegumPool deactivates it before
        // pooling.
        var sprinkles = WinegumPool("Sprinkle", root, WinegumPart("SprinkleBit", root, Vector3.zero, typeof(MeshRenderer)));
        // Index 0 is the cube pool and index 1 the heart pool; every gum gets this same array.
        var shapes = new[] { WinegumPool("Cube", root, WinegumLook(root, WinegumShape.Cube).gameObject), WinegumPool("Heart", root, WinegumLook(root, WinegumShape.Heart).gameObject) };

        // the selection area: the board of slots on the table car, the speed button and the mouse
        var area = WinegumPart("SelectionArea", root, Vector3.zero).AddComponent<SelectionArea>();
        // The car and its three stop points share y -3 and z 1; left and right lie 2 units either
        // side of the centre.
        var car = WinegumPart("TableCar", area.transform, new Vector3(0f, -3f, 1f)).AddComponent<TableCar>()
            .Set("leftPoint", WinegumPart("LeftPoint", area.transform, new Vector3(-2f, -3f, 1f)).transform)
            .Set("centrePoint", WinegumPart("CentrePoint", area.transform, new Vector3(0f, -3f, 1f)).transform)
            .Set("rightPoint", WinegumPart("RightPoint", area.transform, new Vector3(2f, -3f, 1f)).transform);
        // The board is a child of the car at the car's position, so it follows the car between its
        // points.
        var board = WinegumPart("Board", car.transform, car.transform.position).AddComponent<RotateBoard>();
        for (int i = 0; i < 8; i++)
        {
            // Eight slots, 45 degrees apart on a circle of radius 1.6 in the x-z plane and 0.3
            // above the board. For example, i = 0 gives an offset (1.6, 0.3, 0), which is world
            // (1.6, -2.7, 1), and i = 2 gives (0, 0.3, 1.6).
            var at = board.transform.position + new Vector3(1.6f * Mathf.Cos(i * Mathf.PI / 4f), 0.3f, 1.6f * Mathf.Sin(i * Mathf.PI / 4f));
            var slot = WinegumPart("Slot" + i, board.transform, at).AddComponent<SlotOnBoard>();
            // Slots 0 and 4 stay empty; the other six each get a gum whose hue is i/8, so slot 3
            // has hue 0.375.
            if (i % 4 == 0) slot.state = SlotOnBoard.State.empty;
            else WinegumGum("Winegum" + i, slot.transform, at, Color.HSVToRGB(i / 8f, 0.3f, 1f), toolPlane, sprinkles, shapes);
        }
        // Unlike the machines' buttons, the speed button's collider starts enabled.
        var speed = WinegumTouchable("SpeedButton", area.transform, new Vector3(-5f, -4.5f, -0.5f), 0.8f, true);
        // The renderer shown as the speed texture is on the button object itself.
        speed.AddComponent<SpeedUpButton>().Set("speedTexture", speed.AddComponent<MeshRenderer>());
        var mouse = WinegumTouchable("Mouse", area.transform, new Vector3(6.5f, -5f, 0f), 0.4f, true);
        mouse.AddComponent<Animator>();
        // The mouse's only path runs from x 6 to x 7 at y -5, with empty branch and escape lists.
        var path = WinegumPart("MousePath", area.transform, Vector3.zero).AddComponent<MousePath>()
            .Set("points", new[] { WinegumPart("From", area.transform, new Vector3(6f, -5f, 0f)).transform, WinegumPart("To", area.transform, new Vector3(7f, -5f, 0f)).transform })
            .Set("Branches", new MousePath[0]).Set("EscapePath", new MousePath[0]);
        // MouseAni is added to the mouse here and handed to MouseControll, which starts on the
        // single path above.
        WinegumPart("MouseControll", area.transform, Vector3.zero).AddComponent<MouseControll>().Set("mouse", mouse.AddComponent<MouseAni>()).Set("startPath", new[] { path });

        // Both hands get the hand plane for their own drag and the tool plane for the gums they
        // hold.
        foreach (var type in new[] { HandSelector.HandType.Left, HandSelector.HandType.Right })
            WinegumHand(root, type, area, handPlane, toolPlane, sprinkles, shapes);
        // Colour and sprinkle machines use side 1 and share the place (3, 1, 0); the taster and
        // the shaper use side -1 and share (-3, 1, 0).
        WinegumColourMachine(root, toolPlane, camera);
        WinegumSprinkleMachine(root, toolPlane);
        WinegumTasterMachine(root, toolPlane);
        WinegumShaperMachine(root, toolPlane, camera);

        // the finish button with the suck point's detector, and the basket the pipe fills
        var controller = WinegumPart("Finish", root, new Vector3(5.5f, -3f, 0f)).AddComponent<GetWinegumController>();
        // f is the finish controller's world position, (5.5, -3, 0); the button, basket and pipe
        // points are offsets from it.
        var f = controller.transform.position;
        // The finish button sits at (5.5, -4.5, -0.5), and its collider is enabled from the start.
        var button = WinegumTouchable("FinishButton", controller.transform, f + new Vector3(0f, -1.5f, -0.5f), 0.8f, true);
        // The offset (1.6, 0.3, 0) from the board is slot 0's spot, (1.6, -2.7, 1). The detector
        // is a child of the button but is placed where the board's slots pass.
        var suckPoint = WinegumPart("SuckPoint", button.transform, board.transform.position + new Vector3(1.6f, 0.3f, 0f), typeof(BoxCollider)); // where the board's slots pass
        // AddComponent returns the detector, whose GetComponent finds the box collider created
        // with the part and makes it a trigger.
        suckPoint.AddComponent<WinegumDetector>().GetComponent<Collider>().isTrigger = true;
        var model = WinegumPart("Model", button.transform, button.transform.position, typeof(MeshRenderer));
        // The finish button is stored on the board as doneButton, along with the model, renderer
        // and the two 4x4 textures it switches between.
        board.Set("doneButton", button.AddComponent<WinegumFinishButton>().Set("buttonModel", model.transform).Set("buttonRender", model.GetComponent<Renderer>())
            .Set("enableTexture", new Texture2D(4, 4) { name = "FinishEnabled" }).Set("disableTexture", new Texture2D(4, 4) { name = "FinishDisabled" }));
        // The basket sits at (5.5, -1.5, 0.5).
        var basket = WinegumPart("Basket", controller.transform, f + new Vector3(0f, 1.5f, 0.5f)).AddComponent<BasketForWinegum>();
        var basketSlots = new BasketSlot[6];
        // Six basket slots step 0.8 to the right, so slot 5 is at x 9.5.
        for (int i = 0; i < basketSlots.Length; i++)
            basketSlots[i] = WinegumPart("BasketSlot" + i, basket.transform, basket.transform.position + Vector3.right * (0.8f * i)).AddComponent<BasketSlot>();
        basket.Set("basketSlots", basketSlots);
        // The pipe runs one unit up from f, and the basket's move-out point lies 6 units right of
        // the basket, at (11.5, -1.5, 0.5).
        controller.Set("pipeNodeStart", WinegumPart("PipeStart", controller.transform, f).transform)
            .Set("pipeNodeEnd", WinegumPart("PipeEnd", controller.transform, f + Vector3.up).transform)
            .Set("basketMoveOutPoint", WinegumPart("BasketOut", controller.transform, f + new Vector3(6f, 1.5f, 0.5f)).transform);
    }

    /// <summary>
    /// The names are split on spaces. Any name ending in * is built as Sound(name without the star,
    /// 30f, true); for example, "FireLoop*" becomes Sound("FireLoop", 30f, true). All other names
    /// are built with Sound(name).
    /// </summary>
    private static SoundPlayer.Sound[] WinegumSounds() => System.Array.ConvertAll(
        ("AMB_WinegumSelection* BasketMove BasketSlideOut BlenderGuide BlenderOn BoilingGum* ChangeModelButton ColorBottleLoop* " +
         "ConveyorFast* CorkLock CorkSelect ElectricEffectLoop* ElectricSpark* FireLoop* FireOn GlassBottleAppear GlassButtonPutBack " +
         "GlassButtonSelect GlassCorkOut GumDropInEmptySink GumDropSurface JarPutBack JarSelected MachineSlidesDown MachineSlidesIn " +
         "MouseJumpScared MouseRun* MouseStandIdle NozzleGetGum NozzlePutGumBack NozzlePutGumDown PlugOn PlugSelect PouringMeltedGum " +
         "SpeedUpButtonClick SprinkleRotate SprinkleTubePutBack SprinkleTubeSelect TasteIngredientSelect ThingsDropInWater " +
         "TransferButtonClick WaterLoop* WheelTurnOff WheelTurnOn WinegumSucked").Split(' '),
        name => name.EndsWith("*") ? Sound(name.TrimEnd('*'), 30f, true) : Sound(name));

    /// <summary>A part at a world position under its parent.</summary>
    private static GameObject WinegumPart(string name, Transform parent, Vector3 position, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        // Parenting with worldPositionStays false and then setting the world position means the
        // given position holds whatever the parent's transform is.
        go.transform.SetParent(parent, false);
        go.transform.position = position;
        return go;
    }

    private static GameObject WinegumTouchable(string name, Transform parent, Vector3 position, float size, bool enabled)
    {
        var go = WinegumPart(name, parent, position, typeof(BoxCollider), typeof(DPRaycastReceiver));
        // The collider is a cube with sides of length size. Passing false for enabled leaves the
        // part untouchable until something enables its collider.
        go.GetComponent<BoxCollider>().size = Vector3.one * size;
        go.GetComponent<BoxCollider>().enabled = enabled;
        return go;
    }

    private static GameObject WinegumDraggable(string name, Transform parent, Vector3 position, float size, DPPlaneController plane, bool enabled)
    {
        var go = WinegumTouchable(name, parent, position, size, enabled);
        // The drag component is given its plane at once.
        go.AddComponent<DPDragOnPlane>().planeController = plane;
        return go;
    }

    private static DPPlaneController WinegumPlane(string name, Transform root, float z)
    {
        var plane = WinegumPart(name, root, new Vector3(0f, 0f, z)).AddComponent<DPPlaneController>();
        // The plane uses its own transform as the plane; it is 20 by 20 and faces the camera from
        // its z.
        plane.plane = plane.transform;
        plane.width = plane.height = 20f;
        return plane;
    }

    private static ParticleSystem WinegumParticles(string name, Transform parent)
    {
        var particles = WinegumPart(name, parent, parent.position, typeof(MeshRenderer)).AddComponent<ParticleSystem>();
        // With playOnAwake off, these effects stay still until something plays them.
        particles.playOnAwake = false;
        return particles;
    }

    private static SplashesControllInWinegum WinegumSplashes(string name, Transform parent, Vector3 position)
    {
        var splashes = WinegumPart(name, parent, position);
        WinegumParticles("Drops", splashes.transform);
        // The splash part has one "Drops" particle child, and the caller gets its controller.
        return splashes.AddComponent<SplashesControllInWinegum>();
    }

    private static ObjectPoolScript WinegumPool(string name, Transform root, GameObject template)
    {
        // The template is deactivated before it goes to the pool; each pool is set to two pooled
        // copies.
        template.SetActive(false);
        var pool = WinegumPart(name, root, Vector3.zero).AddComponent<ObjectPoolScript>();
        pool.pooledObject = template;
        pool.pooledAmount = 2;
        return pool;
    }

    /// <summary>A gum's look: its shape with a collider, a renderer and three points where sprinkles stick.</summary>
    private static ShapeObject WinegumLook(Transform parent, WinegumShape shape)
    {
        // The part is named after the shape, for example "CubeShape", and its collider is a 0.5
        // cube.
        var go = WinegumPart(shape + "Shape", parent, parent.position, typeof(BoxCollider), typeof(MeshRenderer));
        go.GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
        for (int i = 0; i < 3; i++)
            WinegumPart("SprinklePoint", go.transform, parent.position + new Vector3(0.2f * (i - 1), 0.3f, 0f), typeof(SprinklePoint));
        return go.AddComponent<ShapeObject>().Set("_shape", shape).Set("_renderer", go.GetComponent<Renderer>());
    }

    private static Winegum WinegumGum(string name, Transform parent, Vector3 position, Color color, DPPlaneController plane, ObjectPoolScript sprinkles, ObjectPoolScript[] shapes)
    {
        // Every gum is a draggable of size 0.6 with its collider enabled. All callers pass the
        // tool plane, so gums are dragged behind the hands.
        var gum = WinegumDraggable(name, parent, position, 0.6f, plane, true);
        // The colour-machine float starts disabled.
        gum.AddComponent<FloatInColorMachine>().enabled = false;
        gum.AddComponent<ChangeColorGradually>().timeDuration = 4f;
        // Each gum starts with a cube look tinted with its colour through the material's _Color
        // property.
        WinegumLook(gum.transform, WinegumShape.Cube).renderer.material.SetColor("_Color", color);
        var tastes = new ParticleSystem[4];
        for (int i = 0; i < tastes.Length; i++) tastes[i] = WinegumParticles("Taste" + i, gum.transform);
        // The one sprinkle pool is wrapped in a one-element array, and the shape pools are the
        // shared cube and heart pair.
        return gum.AddComponent<Winegum>().Set("disableOnStart", false).Set("sprinkle", new[] { sprinkles }).Set("tasteParticles", tastes).Set("shapes", shapes);
    }

    /// <summary>A hand that holds its gum until it drops it on the board; it is dragged on the hands' plane.</summary>
    private static void WinegumHand(Transform root, HandSelector.HandType type, SelectionArea area, DPPlaneController plane, DPPlaneController toolPlane, ObjectPoolScript sprinkles, ObjectPoolScript[] shapes)
    {
        // side is -1 for the left hand and 1 for the right, so the hands start at x -3 and 3 on
        // the hand plane's z of -1.
        var side = type == HandSelector.HandType.Left ? -1f : 1f;
        var at = new Vector3(side * 3f, 0f, -1f);
        // The hand's collider starts disabled and is then flattened to 1 by 1 by 0.2.
        var hand = WinegumDraggable(type + "Hand", root, at, 1f, plane, false);
        hand.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.2f);
        var model = WinegumPart("Hand", hand.transform, at + Vector3.up * 0.5f, typeof(MeshRenderer));
        // The held gum is white and is a child of the hand model, 0.2 below the hand's point, so
        // it moves with the hand.
        WinegumGum(type + "Winegum", model.transform, at + Vector3.down * 0.2f, Color.white, toolPlane, sprinkles, shapes);
        // The hide point is 6 further out on the hand's side, at x -9 or 9. The start point, the
        // detect point 0.5 below, and the splashes sit at the hand's place.
        hand.AddComponent<HandSelector>().Set("handType", type).Set("Hand", model.transform).Set("handRender", model.GetComponent<Renderer>())
            .Set("hidePoint", WinegumPart(type + "HandHidden", root, at + Vector3.right * (side * 6f)).transform)
            .Set("initializePosition", WinegumPart(type + "HandStart", root, at).transform).Set("selectionArea", area)
            .Set("detectPoint", WinegumPart("DetectPoint", hand.transform, at + Vector3.down * 0.5f).transform)
            .Set("splash", WinegumSplashes(type + "HandSplashes", root, at));
    }

    /// <summary>
    /// A machine built at its place on the screen (its side's x, y 1), then parked at its stand-by point above
    /// the screen: the points it moves between, where the hand puts the gum, its splashes and its transfer button.
    /// </summary>
    private static T WinegumMachine<T>(Transform root, float side, TransferButton.ButtonType type, string inField, string outField, string standByField) where T : CustomMachine
    {
        // A machine's screen place is x 3 on the right (side 1) or -3 on the left, at y 1.
        var at = new Vector3(side * 3f, 1f, 0f);
        // The field names for the in, out and stand-by points differ per machine class, so they
        // are passed as strings. The points are children of the root, not the machine, so parking
        // leaves them in place: out is 12 below, stand-by 12 above.
        var machine = WinegumPart(typeof(T).Name, root, at).AddComponent<T>()
            .Set(inField, WinegumPart(typeof(T).Name + "In", root, at).transform)
            .Set(outField, WinegumPart(typeof(T).Name + "Out", root, at + Vector3.down * 12f).transform)
            .Set(standByField, WinegumPart(typeof(T).Name + "StandBy", root, at + Vector3.up * 12f).transform);
        // By default the gum is put down 1 below and 0.3 behind the machine's place.
        machine.Set("winegumPutDownPoint", WinegumPart("PutDown", machine.transform, at + new Vector3(0f, -1f, 0.3f)).transform)
            .Set("splash", WinegumSplashes("Splashes", machine.transform, at));
        // The transfer button sits on the inner side, at x -side*1.8, which puts it at x 1.2 for
        // right machines and -1.2 for left ones, with y -1.2. Its collider starts disabled.
        var button = WinegumTouchable("TransferButton", machine.transform, at + new Vector3(-side * 1.8f, -2.2f, -0.5f), 0.6f, false).AddComponent<TransferButton>();
        button.buttonType = type;
        button.Set("buttonModel", WinegumPart("Model", button.transform, button.transform.position, typeof(MeshRenderer)).transform);
        return machine;
    }

    /// <summary>
    /// Raising the machine by 12 puts it exactly on its stand-by point, and all its child parts
    /// move with it.
    /// </summary>
    private static void WinegumPark(CustomMachine machine) => machine.transform.position += Vector3.up * 12f;

    /// <summary>A wheel turned by dragging around its centre, whose up axis points at the camera.</summary>
    private static GameObject WinegumWheel(string name, Transform parent, Vector3 position, Camera camera)
    {
        var center = WinegumPart(name + "Centre", parent, position);
        // Turning the centre -90 degrees about x points its up axis to (0, 0, -1), toward the
        // camera at z -10.
        center.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
        var wheel = WinegumPart(name, parent, position);
        wheel.AddComponent<DPDragRotate>().Set("dragCenter", center.transform).Set("camera", camera);
        wheel.GetComponent<SphereCollider>().radius = 0.6f;
        wheel.GetComponent<SphereCollider>().enabled = false;
        return wheel;
    }

    /// <summary>The colour machine: the water wheel, the cork for the pool's tube, the pool filled by the pipe and a colour bottle.</summary>
    private static void WinegumColourMachine(Transform root, DPPlaneController plane, Camera camera)
    {
        // Colour machine, right side; the out-point field name is used as the class spells it.
        var machine = WinegumMachine<ColorMachine>(root, 1f, TransferButton.ButtonType._Color, "moveInScreenPosition", "moveOutScreenPoisition", "standByPosition");
        var t = machine.transform;
        var at = t.position;
        // Before parking, this is (3, 0, 0.6), 1 below the machine's place, just behind the pool.
        var poolDetector = WinegumPart("PoolDetector", t, at + new Vector3(0f, -1f, 0.6f), typeof(BoxCollider)).GetComponent<BoxCollider>();
        poolDetector.size = new Vector3(2.5f, 1.5f, 0.2f);
        // The same detector is also handed to the colour bottle below.
        machine.Set("bottleReleaseOnPoolDetector", poolDetector).Set("bottleHeightOnShelf", WinegumPart("ShelfHeight", t, at + Vector3.up * 2.5f).transform);

        // The tube's collider starts disabled and is handed to the cork as its detector.
        var tube = WinegumPart("Tube", t, at + new Vector3(1.5f, -1.5f, 0f), typeof(SphereCollider)).GetComponent<SphereCollider>();
        tube.radius = 0.4f;
        tube.enabled = false;
        // The cork is dragged on the tool plane and starts untouchable.
        var cork = WinegumDraggable("Cork", t, at + new Vector3(1.5f, 1.5f, -0.5f), 0.5f, plane, false);
        cork.AddComponent<Animator>();
        cork.AddComponent<BathTubCork>().Set("CorkDetector", tube);
        WinegumWheel("WaterWheel", t, at + new Vector3(-1.5f, 1.5f, -0.5f), camera).AddComponent<WaterPipeWheel>();

        // With the pool 2 below the machine's place, the water's max height is 0.6 above the pool
        // and its reach is 0.5 above it.
        var pool = WinegumPart("Pool", t, at + new Vector3(0f, -2f, 0.5f));
        var water = WinegumPart("Water", pool.transform, pool.transform.position, typeof(BoxCollider), typeof(MeshRenderer), typeof(Water));
        // The water surface starts with its collider and renderer off.
        water.GetComponent<Collider>().enabled = false;
        water.GetComponent<Renderer>().enabled = false;
        pool.AddComponent<WaterInPool>().Set("maxHeight", WinegumPart("MaxHeight", t, at + new Vector3(0f, -1.4f, 0.5f)).transform)
            .Set("waterReach", WinegumPart("WaterReach", t, at + new Vector3(0f, -1.5f, 0.5f)).transform)
            .Set("waterRender", water.GetComponent<Renderer>()).increaseSpeed = 1f;
        // A second ChangeColorGradually recolours the water's renderer, with a timeDuration of 4
        // like the gums'.
        pool.AddComponent<ChangeColorGradually>().Set("render", water.GetComponent<Renderer>()).timeDuration = 4f;
        var pipe = WinegumPart("Pipe", pool.transform, pool.transform.position + new Vector3(-1f, 1f, 0f), typeof(MeshRenderer));
        var bottom = WinegumPart("WaterInBottom", pipe.transform, pool.transform.position, typeof(MeshRenderer));
        // The water-in-bottom renderer starts hidden; its finish point is 0.2 above the pool.
        bottom.GetComponent<Renderer>().enabled = false;
        pipe.AddComponent<WaterFromPipe>().Set("waterFlow", pipe.GetComponent<Renderer>()).Set("waterInBottom", bottom.GetComponent<Renderer>())
            .Set("bubbles", WinegumParticles("Bubbles", pipe.transform)).Set("splashes", WinegumParticles("PipeSplashes", pipe.transform))
            .Set("waterInBottomFinishPoint", WinegumPart("BottomFull", pipe.transform, pool.transform.position + Vector3.up * 0.2f).transform);

        // The bottle starts 4 above the machine's place, above the shelf height.
        var bottle = WinegumDraggable("Bottle", t, at + new Vector3(0f, 4f, -0.5f), 0.5f, plane, false);
        bottle.AddComponent<FloatInColorMachine>().enabled = false;
        // The cog rides on the bottle with a rigidbody and a disabled collider.
        var cog = WinegumPart("Cog", bottle.transform, bottle.transform.position + Vector3.up * 0.3f, typeof(BoxCollider), typeof(Rigidbody));
        cog.GetComponent<Collider>().enabled = false;
        cog.AddComponent<FloatInColorMachine>().enabled = false;
        cog.AddComponent<Cog>();
        bottle.AddComponent<ColorBottle>().Set("bottleReleaseOnPoolDetector", poolDetector)
            .Set("flow", WinegumParticles("Flow", bottle.transform)).Set("bubble", WinegumParticles("BottleBubbles", bottle.transform))
            .Set("waterComesOutPoint", WinegumPart("Spout", bottle.transform, bottle.transform.position).transform).color = new Color(0.9f, 0.1f, 0.2f, 1f);
        // Parking comes last, so every offset above was measured from the screen place.
        WinegumPark(machine);
    }

    /// <summary>The sprinkle machine: the plug and its socket, and a sprinkle tube on the shelf over the gum.</summary>
    private static void WinegumSprinkleMachine(Transform root, DPPlaneController plane)
    {
        // The sprinkle machine shares the colour machine's place (3, 1, 0).
        var machine = WinegumMachine<SprinkleMachine>(root, 1f, TransferButton.ButtonType.Sprinkler, "moveInScreenPoint", "moveOutScreenPoint", "standByPoint");
        var t = machine.transform;
        var at = t.position;
        machine.Set("winegumFloatPoint", WinegumPart("FloatPoint", t, at + new Vector3(0f, 0f, 0.3f)).transform)
            .Set("sprinkleParticle", new[] { WinegumParticles("Sprinkling", t) });
        var plug = WinegumDraggable("Plug", t, at + new Vector3(2f, 4f, -0.5f), 0.5f, plane, false);
        plug.AddComponent<Animator>();
        // The socket and the plug's animation start point share x and y, (1.5, -1.5) from the
        // machine's place, but sit at z 0.3 and -0.5.
        plug.AddComponent<PlugHeadInSprinkle>().Set("plugSet", WinegumPart("Socket", t, at + new Vector3(1.5f, -1.5f, 0.3f), typeof(BoxCollider)).GetComponent<Collider>())
            .Set("circleEffectsControl", WinegumParticles("Circles", t).transform)
            .Set("playAniStartPoint", WinegumPart("PlugStart", t, at + new Vector3(1.5f, -1.5f, -0.5f)).transform)
            .Set("socketParticleBeforePlugOn", WinegumParticles("Sparks", t)).Set("socketParticleAfterPlugOn", WinegumParticles("Power", t))
            .Set("plugInPoint", WinegumPart("PlugIn", t, at + new Vector3(2f, 1.5f, -0.5f)).transform);
        // The area the tube pours onto lies 0.6 behind the machine's place.
        var candyArea = WinegumPart("CandyArea", t, at + new Vector3(0f, 0f, 0.6f), typeof(BoxCollider)).GetComponent<BoxCollider>();
        candyArea.size = new Vector3(1.5f, 1.5f, 0.2f);
        // The tube is parented under a shelf part 2 up but is placed 5 up and 1.5 left of the
        // machine's place.
        var tube = WinegumDraggable("SprinkleTube", WinegumPart("Shelf", t, at + Vector3.up * 2f).transform, at + new Vector3(-1.5f, 5f, -0.5f), 0.5f, plane, false);
        tube.AddComponent<TubeForShaper>().Set("TableDetector", candyArea).Set("ShakeAni", tube.AddComponent<Animator>()).Set("pourParticle", WinegumParticles("Pour", tube.transform));
        WinegumPart("Electric", t, at, typeof(MeshRenderer)).AddComponent<ElectricParticleControl>();
        WinegumPark(machine);
    }

    /// <summary>The taster machine: the juicer with its switch, blade, juice flow and an ingredient on the shelf beside it.</summary>
    private static void WinegumTasterMachine(Transform root, DPPlaneController plane)
    {
        // Taster machine, left side.
        var machine = WinegumMachine<TasterMachine>(root, -1f, TransferButton.ButtonType.Taster, "moveInPoint", "moveOutPoint", "standByPoint");
        var t = machine.transform;
        var juicer = WinegumPart("Juicer", t, t.position + new Vector3(-1.5f, -1f, 0f), typeof(BoxCollider));
        juicer.GetComponent<BoxCollider>().size = new Vector3(1.5f, 0.5f, 2f);
        var j = juicer.transform;
        // Unlike the other machines, the taster's parts are placed from the juicer's position,
        // (-4.5, 0, 0) before parking.
        var at = j.position;
        juicer.AddComponent<Juicer>().Set("ingredientFinishedPoint", WinegumPart("Juiced", j, at + Vector3.down).transform)
            .Set("controlBoard", WinegumPart("Press", j, at + Vector3.up * 0.3f).transform)
            .Set("ingredientInBlenderPoint", WinegumPart("InBlender", j, at).transform).juiceSpeed = 1f;
        // The switch's collider starts disabled.
        var button = WinegumTouchable("Switch", j, at + new Vector3(0.9f, -0.9f, -0.8f), 0.4f, false);
        button.AddComponent<JuicerSwitch>().Set("button", button.AddComponent<MeshRenderer>());
        WinegumPart("Blade", j, at, typeof(Animator)).AddComponent<JuicerBlade>();
        var flow = WinegumPart("Flow", j, at, typeof(MeshRenderer));
        var bottom = WinegumPart("JuiceInBottom", flow.transform, at, typeof(MeshRenderer));
        bottom.GetComponent<Renderer>().enabled = false;
        var surface = WinegumPart("JuiceSurface", flow.transform, at, typeof(BoxCollider), typeof(MeshRenderer), typeof(Water));
        // The juice surface's collider starts disabled, as the pool water's does.
        surface.GetComponent<Collider>().enabled = false;
        flow.AddComponent<FlowForTaste>().Set("flowRender", flow.GetComponent<Renderer>()).Set("waterInBottom", bottom.GetComponent<Renderer>())
            .Set("bubble", WinegumParticles("JuiceBubbles", flow.transform)).Set("splash", WinegumParticles("JuiceSplash", flow.transform))
            .Set("waterInBottomFinishPoint", WinegumPart("JuiceFull", flow.transform, at + Vector3.up * 0.2f).transform).Set("waterSimulation", surface.transform);
        WinegumPart("JuicerSplashes", j, at).AddComponent<SplashesForJuicer>();
        // The chili is a spicy ingredient, 2.5 above and 1.5 left of the juicer.
        WinegumDraggable("Chili", j, at + new Vector3(-1.5f, 2.5f, -0.5f), 0.4f, plane, false).AddComponent<TasteIngredient>()
            .Set("type", TasteType.Spicy).Set("ingredientColor", new Color(1f, 0.2f, 0f, 1f));
        WinegumPark(machine);
    }

    /// <summary>
    /// The shaper machine: the pot with its flame knob, fire, dial, melted candy and rising liquid, and the
    /// mould button, whose moulds stand over the area the melted candy is poured into.
    /// </summary>
    private static void WinegumShaperMachine(Transform root, DPPlaneController plane, Camera camera)
    {
        // Shaper machine, left side, sharing the taster's place.
        var machine = WinegumMachine<ShaperMachine>(root, -1f, TransferButton.ButtonType.Shaper, "moveInScreenPoint", "moveOutScreenPoint", "standByPoint");
        var t = machine.transform;
        var at = t.position;
        // The put-down point is set again here, to a point in the pot 0.5 above the machine's
        // place.
        machine.Set("winegumPutDownPoint", WinegumPart("InPot", t, at + new Vector3(0f, 0.5f, 0.3f)).transform);
        // The melted candy is released over this area 2 below the machine, and the mould button
        // checks the same area.
        var mouldArea = WinegumPart("MouldArea", t, at + new Vector3(0f, -2f, 0.6f), typeof(BoxCollider)).GetComponent<BoxCollider>();
        mouldArea.size = new Vector3(1.5f, 1f, 0.2f);

        var pot = WinegumPart("Pot", t, at).AddComponent<PotInShaperMachine>().transform;
        var liquid = WinegumPart("Liquid", pot, at + Vector3.up * 0.3f);
        // The liquid starts at zero scale; its max-height point is 0.35 above the machine's place.
        liquid.transform.localScale = Vector3.zero;
        liquid.AddComponent<LiquidInPot>().Set("liquidMaxHeight", WinegumPart("LiquidMax", pot, at + Vector3.up * 0.35f).transform)
            .Set("liquidSurface", WinegumPart("Surface", liquid.transform, liquid.transform.position, typeof(MeshRenderer)).GetComponent<Renderer>())
            .Set("bubles", WinegumParticles("Boiling", liquid.transform)).Set("smoke", WinegumParticles("Smoke", liquid.transform));
        // The melted candy is a large draggable, size 1.2, and its pour position is 1.3 below the
        // machine's place.
        WinegumDraggable("MeltedCandy", pot, at + new Vector3(0f, 0.5f, -0.5f), 1.2f, plane, false).AddComponent<MeltedCandyInPot>()
            .Set("meltedCandyReleaseDetector", mouldArea).Set("liquid", liquid.GetComponent<LiquidInPot>())
            .Set("potPourPosition", WinegumPart("PourPosition", t, at + new Vector3(0f, -1.3f, -0.5f)).transform);
        // The flame knob is a wheel turned around a centre facing the camera, like the colour
        // machine's water wheel.
        WinegumWheel("FlameKnob", pot, at + new Vector3(1.5f, -1f, -0.5f), camera).AddComponent<SwitchInShaper>();
        var fire = WinegumPart("Fire", pot, at);
        WinegumParticles("Flame", fire.transform);
        fire.AddComponent<FireParticle>();
        WinegumPart("Dial", pot, at).AddComponent<DailIndicator>().Set("pin", WinegumPart("Pin", pot, at).transform);

        var button = WinegumTouchable("MouldButton", t, at + new Vector3(-1.8f, -1.5f, -0.5f), 0.6f, false);
        button.AddComponent<Animator>();
        var moulds = WinegumPart("Moulds", button.transform, at);
        // The cube then heart order here is the same order as the shape pools.
        var names = new[] { "Cube", "Heart" };
        GameObject[] models = new GameObject[names.Length], shapers = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            models[i] = WinegumPart(names[i], button.transform, button.transform.position);
            // Each shape gets an inactive button model at the button and an inactive shaper 2
            // below the machine's place.
            shapers[i] = WinegumPart(names[i], moulds.transform, at + Vector3.down * 2f);
            models[i].SetActive(false);
            shapers[i].SetActive(false);
        }
        moulds.AddComponent<ShapersInShapeMachine>().Set("shapers", shapers);
        button.AddComponent<ChangeShapeButton>().Set("buttonModels", models).Set("buttonGuideMaterial", new Material((Shader)null)).Set("MeltedCandyReleaseDetector", mouldArea);
        // Parking last carries the pot, moulds and button up with the machine.
        WinegumPark(machine);
    }
}
