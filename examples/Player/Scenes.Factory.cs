// The factory screen's scenes (factoryselect and factoryselectHalloween), built in code with the objects and
// serialized references that their scene files would hold: the root, the title splash with its animator and
// enter button, the three factory bubbles, the truck with its paths, the rail, the conveyor, the animals and,
// in the Halloween scene, the Halloween dressing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZenvoRix;

public static partial class Scenes
{
    public static readonly SceneType[] FactoryBubbleScenes = { SceneType.chocolate, SceneType.chewinggum, SceneType.winegum };

    /// <summary>
    /// Builds each part of the scene as its own root: the camera, the root with sounds and scene
    /// components, the splash, the bubbles, the trucks with the rail, the animals and the conveyor.
    /// The Halloween dressing is added only when halloween is true, so apart from it both scenes
    /// come out the same.
    /// </summary>
    public static void FactoryScene(bool halloween)
    {
        // The camera sits at z -10 and faces along +z, so everything placed below with z from 0 to
        // 10 lies in front of it.
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(DPRaycastCamera)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);

        var root = new GameObject("FactorySelect");
        // The ten names become clips through Sound in this order, and FactorySelectSounds receives
        // the resulting player.
        var sounds = AddSoundPlayer(root, false, new[] { "Popup1", "Popup2", "Popup3", "StartScreenSelectionButton", "CatHello", "CowHello",
            "HippoHello", "MonkeyHello", "PigHello", "S_Lightning" }.Select(name => Sound(name)).ToArray());
        root.AddComponent<FactorySelectSounds>().Set("soundPlayer", sounds);

        var splash = new GameObject("Splash");
        // The splash starts in Hidden. Read as from, trigger and to, the tuples say that start
        // leads from Hidden to Title, enter reaches Entered from Hidden or from Title, and back
        // returns from Entered to Title.
        splash.AddComponent<Animator>().runtimeAnimatorController = EngineHost.CreateAnimatorController("Hidden",
            ("Hidden", "start", "Title"), ("Hidden", "enter", "Entered"), ("Title", "enter", "Entered"), ("Entered", "back", "Title"));
        var title = FactoryObject("Title", splash.transform, new Vector3(0, 2, 0));
        // The splash screen gets the title's MeshRenderer and one 4x4 texture per language, named
        // English and German.
        splash.AddComponent<FactorySelectSplashScreen>().Set("titleRender", title.AddComponent<MeshRenderer>())
            .Set("languages", new[] { new Texture2D(4, 4) { name = "English" }, new Texture2D(4, 4) { name = "German" } });
        var enterButton = FactoryObject("EnterButton", splash.transform, new Vector3(0, -0.8f, 0));
        // The 3 by 0.8 box collider gives the enter receiver its tap area below the title.
        enterButton.AddComponent<BoxCollider>().size = new Vector3(3, 0.8f, 1);
        var enter = enterButton.AddComponent<DPRaycastReceiver>();

        var bubbles = FactoryBubbleScenes.Select((scene, i) => FactoryBubble(scene, i)).ToArray();
        // The scene component and the IAP manager below both receive this same enter receiver.
        root.AddComponent<FactorySelectScene>().Set("splash", splash.GetComponent<FactorySelectSplashScreen>())
            .Set("enterButton", enter).Set("bubbles", bubbles);
        root.AddComponent<CandyFactoryIAPManager>().Set("iapSprite", FactorySprite("Lock")).Set("enterButton", enter);

        FactoryTrucks();
        FactoryAnimals();

        var conveyor = new GameObject("Conveyor");
        // The conveyor's MeshRenderer is created inside the chain and passed in as its own
        // renderer, with speed (0.5, 0), along x only.
        conveyor.AddComponent<FactorySelectConveyorAnimation>()
            .Set("conveyor", conveyor.AddComponent<MeshRenderer>()).Set("speed", new Vector2(0.5f, 0));

        if (halloween)
        {
            FactoryHalloween();
        }
    }

    /// <summary>
    /// SetParent runs before the position is set, so position is a world position whatever the
    /// parent is. A null parent leaves the object at the scene root.
    /// </summary>
    private static GameObject FactoryObject(string name, Transform parent, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = position;
        return go;
    }

    private static Sprite FactorySprite(string name)
    {
        // Each sprite is cut from a new 4x4 texture and covers the whole texture. Since the pivot
        // is normalised, Vector2.zero puts it at the bottom-left corner.
        var sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    /// <summary>A factory's bubble: a holder and the bubble's sprite, which pops in and floats; the tap target goes with the bubble, hidden while the title hides it.</summary>
    private static FactorySelectButton FactoryBubble(SceneType scene, int index)
    {
        // Bubbles step 4 units along x starting from -4: chocolate at -4, chewinggum at 0 and
        // winegum at 4, all at height 1.
        var button = FactoryObject(scene + "Button", null, new Vector3(-4 + 4 * index, 1, 0));
        // Holder and bubble are placed at the button's world point, so each starts with no offset
        // from its parent.
        var holder = FactoryObject("Holder", button.transform, button.transform.position);
        var bubble = FactoryObject("Bubble", holder.transform, button.transform.position);
        bubble.AddComponent<SpriteRenderer>().sprite = FactorySprite(scene + "Bubble");
        bubble.AddComponent<SphereCollider>().radius = 1;
        bubble.AddComponent<DPRaycastReceiver>();
        // The index doubles as the PopUp value, so a bubble's place in FactoryBubbleScenes picks
        // its PopUp.
        return bubble.AddComponent<FactorySelectButton>().Set("sceneType", scene).Set("bubble", bubble.transform)
            .Set("popUp", (FactorySelectButton.PopUp)index).Set("iapIconOffset", new Vector3(0, 0.2f, 0));
    }

    /// <summary>
    /// The truck and its paths: from the hub it drives a road to a factory, loads that factory's boxes and drives
    /// back to the hub, where it picks the next road.
    /// </summary>
    private static void FactoryTrucks()
    {
        var paths = new GameObject("TruckPaths");
        // Every road starts at the hub and every back road ends there, and the truck is placed on
        // it below.
        var hub = new Vector3(0, -4, 5);
        var roads = new List<FactorySelectTruckPath>();
        var backs = new List<FactorySelectTruckPath>();
        foreach (var scene in FactoryBubbleScenes)
        {
            // roads.Count equals the loop index because the road is added only at the end of each
            // pass. So the factories stand at x -6, 0 and 6, at z 8 against the hub's 5.
            var factory = new Vector3(-6 + 6 * roads.Count, -4, 8);
            // The back road is built first because the loading task needs it and the road needs
            // the loading task. It is handed the roads list itself, which is empty for the first
            // back road and holds all three roads once the loop ends.
            var back = FactoryRoad(scene + "Back", paths.transform, scene, roads, factory, hub);
            var loading = FactoryObject(scene + "Loading", paths.transform, factory);
            // The three boxes stack one unit apart upwards from the factory point, at y -4, -3 and
            // -2.
            var boxes = Enumerable.Range(0, 3).Select(i => FactoryObject("Box" + i, loading.transform, factory + Vector3.up * i).transform).ToArray();
            // Set returns the task, so NavigateTo is assigned on it after the chain. This loading
            // stop's only next path is its own factory's back road.
            loading.AddComponent<FactorySelectTruckPathTask>().Set("workTime", 1.5f).Set("boxes", boxes)
                .Set("connectedPaths", new List<FactorySelectTruckPath> { back }).NavigateTo = scene;
            // GetComponent finds the loading task added above, and it becomes the only next path
            // of the road from the hub to this factory.
            roads.Add(FactoryRoad(scene + "Road", paths.transform, scene, new List<FactorySelectTruckPath> { loading.GetComponent<FactorySelectTruckPath>() }, hub, factory));
            backs.Add(back);
        }

        var truck = FactoryObject("Truck", null, hub);
        truck.AddComponent<BoxCollider>();
        // A kinematic Rigidbody lets the truck's collider set off the rail and animal triggers,
        // while physics leaves its movement to code.
        truck.AddComponent<Rigidbody>().isKinematic = true;
        // roads[2] is the road from the hub to the third factory, winegum, at x 6.
        truck.AddComponent<FactorySelectTruck>().Set("startPoint", roads[2]).Set("speed", 2f);

        var rail = FactoryObject("Rail", null, new Vector3(0, -4, 6));
        // The rail's trigger stands at z 6, between the hub at z 5 and the factories at z 8.
        rail.AddComponent<BoxCollider>().isTrigger = true;
        var animation = rail.AddComponent<Animation>();
        // With playAutomatically off, neither clip plays until it is called by name.
        animation.playAutomatically = false;
        animation.AddClip(new AnimationClip { name = "RailMoveUp", length = 0.5f }, "RailMoveUp");
        animation.AddClip(new AnimationClip { name = "RailMoveDown", length = 0.5f }, "RailMoveDown");
        rail.AddComponent<FactorySelectRail>().Set("animation", animation);
    }

    private static FactorySelectTruckPath FactoryRoad(string name, Transform parent, SceneType scene, List<FactorySelectTruckPath> next, Vector3 from, Vector3 to)
    {
        var road = FactoryObject(name, parent, from);
        // Each road gets three points: the start, the midpoint pulled one unit along -z, and the
        // end. For example, from the hub (0,-4,5) to the factory (-6,-4,8) the middle point is
        // (-3,-4,6.5) minus 1 in z, which gives (-3,-4,5.5).
        var points = new[] { from, (from + to) / 2 + Vector3.back, to }.Select((p, i) => FactoryObject("Point" + i, road.transform, p).transform).ToArray();
        var path = road.AddComponent<FactorySelectTruckPathMove>().Set("points", points).Set("connectedPaths", next);
        path.NavigateTo = scene;
        return path;
    }

    public static readonly FactorySelectAnimal.AnimalType[] FactoryAnimalTypes =
        { FactorySelectAnimal.AnimalType.Cat, FactorySelectAnimal.AnimalType.Cow, FactorySelectAnimal.AnimalType.Hippo, FactorySelectAnimal.AnimalType.Monkey, FactorySelectAnimal.AnimalType.Pig };

    /// <summary>The animals beside the road, waiting for their places (which the purchases decide); a trigger at the hub sees the truck pass.</summary>
    private static void FactoryAnimals()
    {
        var manager = FactoryObject("Animals", null, new Vector3(0, -4, 5));
        // The manager's trigger sits at the hub point (0,-4,5), where every road starts.
        manager.AddComponent<BoxCollider>().isTrigger = true;
        // The places run along x at -4, -2, 0, 2 and 4, at y -3 and z 4, with one place per animal
        // type in array order.
        var positions = FactoryAnimalTypes.Select((type, i) => FactoryObject("Place" + i, manager.transform, new Vector3(-4 + 2 * i, -3, 4)).transform).ToArray();
        var animals = FactoryAnimalTypes.Select(type =>
        {
            var animal = FactoryObject(type.ToString(), manager.transform, Vector3.zero);
            // Animals start inactive at the world origin, not at their places.
            animal.SetActive(false);
            // Read as from, trigger and to, the tuples say that each animal starts in Still, Start
            // leads to Idle, and Random takes Idle to Wave and Wave back to Wave.
            animal.AddComponent<Animator>().runtimeAnimatorController = EngineHost.CreateAnimatorController("Still",
                ("Still", "Start", "Idle"), ("Idle", "Random", "Wave"), ("Wave", "Random", "Wave"));
            return animal.AddComponent<FactorySelectAnimal>().Set("animalType", type);
        }).ToArray();
        manager.AddComponent<FactorySelectAnimalManager>().Set("positions", positions).Set("animals", animals);
    }

    /// <summary>The Halloween dressing: lightning, a bat flying its paths and a spider that comes down to look around.</summary>
    private static void FactoryHalloween()
    {
        var dressing = new GameObject("Halloween");
        var lightning = FactoryObject("Lightning", dressing.transform, new Vector3(0, 5, 10));
        // The lightning effect is a ParticleSystem on the same object as its LightningMgr.
        lightning.AddComponent<LightningMgr>().Set("lightningEffect", lightning.AddComponent<ParticleSystem>());

        var bat = FactoryObject("Bat", dressing.transform, new Vector3(0, 4, 5));
        // The two 8-long flight clips go both to the bat's Animation, under their own names, and
        // to its animations array.
        var flights = new[] { "BatPath1", "BatPath2" }.Select(name => new AnimationClip { name = name, length = 8f }).ToArray();
        var batPath = bat.AddComponent<Animation>();
        batPath.playAutomatically = false;
        foreach (var flight in flights) batPath.AddClip(flight, flight.name);
        // The wing frames sit on a child at the bat's position and loop over their two frames.
        var wings = FactoryObject("Wings", bat.transform, bat.transform.position).AddComponent<ImageAnimator>()
            .Set("clips", new[] { FactoryFrames("BatFly", ImageAnimationClip.AnimationTypes.Looping) });
        bat.AddComponent<Bat>().Set("imageAnimator", new[] { wings }).Set("pathAniamtion", batPath).Set("animations", flights)
            .Set("soundPlayer", AddSoundPlayer(bat, false, Sound("S_BatSqueek")));

        var web = FactoryObject("SpiderWeb", dressing.transform, new Vector3(5, 4, 0));
        // Targets are offsets from the web at (5,4,0), so (-1,0,-1) and (1,0,-2) land at (4,4,-1)
        // and (6,4,-2). The localPosition set here overrides the world zero that FactoryObject
        // gave them.
        var targets = new[] { new Vector3(-1, 0, -1), new Vector3(1, 0, -2) }.Select((p, i) =>
        {
            var target = FactoryObject("Target" + i, web.transform, Vector3.zero);
            target.transform.localPosition = p;
            return target.transform;
        }).ToArray();
        var spider = FactoryObject("Spider", web.transform, web.transform.position);
        spider.AddComponent<BoxCollider>();
        // The spider's three clips, Walk, LookUp and Tap, each play once. Its player holds two
        // sounds, the squeak first and then the appear sound.
        spider.AddComponent<Spider>().Set("raycastReceiver", spider.AddComponent<DPRaycastReceiver>())
            .Set("imageAnimator", spider.AddComponent<ImageAnimator>().Set("clips", new[] { "Walk", "LookUp", "Tap" }
                .Select(clip => FactoryFrames(clip, ImageAnimationClip.AnimationTypes.PlayOnce)).ToArray()))
            .Set("soundPlayer", AddSoundPlayer(spider, false, Sound("S_SpiderSqueek"), Sound("S_SpiderAppear")))
            .Set("targetPosArray", targets);

        // The controller gets only lightning, bat and web; the spider is reached as the web's
        // child.
        dressing.AddComponent<HalloweenStuffController>().Set("halloweenStuff", new[] { lightning, bat, web });
    }

    /// <summary>
    /// Every clip has exactly two frames, named after the clip with 0 and 1 added, as in BatFly0
    /// and BatFly1.
    /// </summary>
    private static ImageAnimationClip FactoryFrames(string name, ImageAnimationClip.AnimationTypes type) =>
        new ImageAnimationClip { ClipName = name, AnimationType = type, Frames = new[] { FactorySprite(name + "0"), FactorySprite(name + "1") } };
}
