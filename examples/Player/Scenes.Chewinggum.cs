// The chewing-gum scene (area 8), built in code as its scene file holds it: a pinball table seen from above
// (x to the right, z up the screen) with the spring that gives gums, the shooter, two flippers, bumpers,
// arrows, rails, the four machines that customise a gum and the finish rail; and the gum prefab, of which
// the scene holds a pool. Touches reach the Default layer only; gums lie on the Candy layer, the table on the
// Table layer (the shooter's drag plane), every other collider on Ignore Raycast. The touched parts keep clear of the
// buttons kept across scenes (home at the top left, about-us at the bottom left, promo and news at the top right).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZenvoRix;

public static partial class Scenes
{
    /// <summary>
    /// Gums go on layer 8. The shooter's grab mask below is 1 &lt;&lt; 8 = 256, so its grab can
    /// pick up only objects on this layer.
    /// </summary>
    public const int ChewinggumCandyLayer = 8;
    /// <summary>
    /// The floor goes on layer 9. The shooter's drag mask is 1 &lt;&lt; 9 = 512, so a drag is
    /// measured only against the table's plane.
    /// </summary>
    public const int ChewinggumTableLayer = 9;
    /// <summary>
    /// Number of gums built into the scene by the loop in BuildChewinggum.
    /// </summary>
    private const int ChewinggumGumCount = 6;
    /// <summary>
    /// Sets the size of the finish rail's end points. They are placed 0.7 apart leftwards from x =
    /// 12.5, so with 3 they sit at x 12.5, 11.8 and 11.1.
    /// </summary>
    public const int ChewinggumEndPositions = 3;

    /// <summary>
    /// Registers the builder under the text of nameof(SceneType.chewinggum), which is "chewinggum".
    /// The scene's name stays tied to that enum member.
    /// </summary>
    static partial void RegisterChewinggum()
    {
        EngineHost.AddScene(nameof(SceneType.chewinggum), BuildChewinggum);
    }

    /// <summary>
    /// The parts are built in dependency order, because each Set call needs the objects it refers
    /// to. The intro animation is created early for the spawner but filled only at the end, after
    /// the tracks, bumpers and machines it refers to exist.
    /// </summary>
    public static void BuildChewinggum()
    {
        // The camera sits 20 units above the origin. Euler(90, 0, 0) turns its forward axis
        // straight down, which gives the top view with x to the right and z up the screen.
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(DPRaycastCamera)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 20, 0);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.GetComponent<Camera>().orthographic = true;
        // An orthographic size of 10 is half the visible height, so z from -10 to 10 is on screen.
        // The mouse row at z 9.5 and the flipper buttons at z -9.5 sit just inside it.
        camera.GetComponent<Camera>().orthographicSize = 10;
        // A mask of 1 is bit 0, the Default layer. That is why ChewinggumTouch moves touched parts
        // to layer 0 while every other part stays on layer 2.
        camera.GetComponent<DPRaycastCamera>().Set("mask", (LayerMask)1);

        // Root object that carries the scene-level components: the mouse control and the scene
        // component.
        var scene = new GameObject("ChewinggumScene");
        var sounds = ChewinggumPart("Sounds", scene, Vector3.zero);
        // Each of these names is turned into a sound entry by Sound with no further arguments.
        var soundNames = new[] { "ArrowLightup", "BallBounceMetal", "BallBounceNormal", "BallBounceOrange", "BallBounceRubber",
            "ColourMachineCloseup", "ColourMachineStartup", "Confetti", "ExitTube", "FruitSplash", "ImpactColourDye", "MetalPlateImpact",
            "MouseJumpScared", "MouseRun", "MouseStandIdle", "PatternButton", "PatternImpact", "PatternMachineCloseup", "PatternMachineStartup",
            "PedalMove", "PinballShoot", "PinballSucked", "PinsAppear", "SizeMachineCloseup", "SizeMachineStartup", "SpringShoot",
            "TasteMachineCloseup", "TasteMachineStartup", "Tube" };
        // The collection initializer appends the two entries built with extra arguments after the
        // converted names, so they come last in the table.
        var table = new List<ZenvoRix.SoundPlayer.Sound>(Array.ConvertAll(soundNames, n => Sound(n)))
            { Sound("ChewinggumAmbient", 30f, true), Sound("RingLoop", 1f, true) };
        sounds.AddComponent<ChewinggumSounds>().Set("soundPlayer", AddSoundPlayer(sounds, false, table.ToArray()));
        // The mouse starts at the same point as the path's From point, at the top left. It is a
        // touched part, so it is on the Default layer and gets a box collider and a receiver.
        var mouse = ChewinggumTouch("Mouse", scene, new Vector3(-9, 0, 9.5f), typeof(Animator)).AddComponent<MouseAni>();
        // Two points run along the top row from x -9 to x 9 at z 9.5. Empty arrays, not null, are
        // passed for the branches and escape paths.
        var mousePath = ChewinggumPart("MousePath", scene, Vector3.zero).AddComponent<MousePath>()
            .Set("points", new[] { ChewinggumPart("From", scene, new Vector3(-9, 0, 9.5f)).transform, ChewinggumPart("To", scene, new Vector3(9, 0, 9.5f)).transform })
            .Set("Branches", new MousePath[0]).Set("EscapePath", new MousePath[0]);
        // The scene component gets the mouse controller, which starts the mouse on this single
        // path.
        var mouseControl = scene.AddComponent<MouseControll>().Set("mouse", mouse).Set("startPath", new[] { mousePath });
        scene.AddComponent<ChewinggumScene>().Set("mouse", mouseControl);

        // The table has no parent. Its box collider has zero height and covers 30 by 24 around the
        // origin, and it is moved off layer 2 onto the table layer next.
        var floor = ChewinggumPart("Table", null, Vector3.zero, typeof(BoxCollider), typeof(MeshRenderer));
        floor.layer = ChewinggumTableLayer;
        floor.GetComponent<BoxCollider>().size = new Vector3(30, 0, 24);
        // A trigger 30 by 2 by 24 over the whole table. Its point is at (0, 0, -9), near the
        // bottom edge by the flippers, and the four machines get it as the gravity that takes the
        // gum back.
        var gravity = ChewinggumGravity("GravityArea", null, Vector3.zero, new Vector3(0, 0, -9), new Vector3(30, 2, 24));

        // The six gums are created as loose root objects at the origin. The returned components
        // are not kept.
        for (int i = 0; i < ChewinggumGumCount; i++) ChewinggumGum();

        // Rails: the left one swaps the gum to the top of the table, the right one is the finish rail.
        var leftTracks = ChewinggumTracks("LeftTrack", -12.5f);
        // Each rail gets three tracks at z -4, -1 and 2. The finish rail's tracks sit on the right
        // edge at x 12.5, mirroring the left ones at -12.5.
        var rightTracks = ChewinggumTracks("FinishTrack", 12.5f);
        // ChewinggumJoin keeps argument order, so the manager's tracks 0 to 2 are the left rail
        // and 3 to 5 the finish rail.
        new GameObject("Rails").AddComponent<ChewinggumRailManager>().Set("tracks", ChewinggumJoin(leftTracks, rightTracks)).Set("startColour", Color.grey);
        // The swap rail's entry is at (-12.5, 0, -5) and is given false for needing a customised
        // gum, so any gum can take it.
        var swapPath = ChewinggumRailPath("SwapRail", -12.5f, leftTracks, false);
        // The exit is a child of the swap rail but is placed in world coordinates, at the left
        // side of the table halfway up.
        var exit = ChewinggumPart("SwapExit", swapPath, new Vector3(-12, 0, 3.5f)).transform;
        // A yaw of 90 degrees turns the exit's forward axis to +x, pointing into the table.
        exit.rotation = Quaternion.Euler(0, 90, 0);
        swapPath.gameObject.AddComponent<ChewinggumSwapRail>().Set("path", swapPath).Set("exitPosition", exit);
        // Unlike the swap rail, the finish rail is given true for needing a customised gum.
        var finishPath = ChewinggumRailPath("FinishRail", 12.5f, rightTracks, true);
        var ends = new Transform[ChewinggumEndPositions];
        // Example: i = 2 gives x = 12.5 - 1.4 = 11.1. All end points are at z 3 and are children
        // of the finish rail.
        for (int i = 0; i < ends.Length; i++) ends[i] = ChewinggumPart("End" + i, finishPath, new Vector3(12.5f - 0.7f * i, 0, 3)).transform;
        finishPath.gameObject.AddComponent<ChewinggumFinishRail>().Set("paths", new[] { finishPath }).Set("endPositions", ends);
        var gateArrows = new Transform[2];
        for (int i = 0; i < gateArrows.Length; i++)
        {
            // Two gate arrows sit at x 12 and 13 on the line z -5.5, just below the finish rail's
            // entry at z -5.
            var arrow = ChewinggumPart("GateArrow" + i, finishPath, new Vector3(12 + i, 0, -5.5f), typeof(MeshRenderer));
            // Each arrow's light blinks for 0.3 s. With autoStart false, it waits to be started
            // rather than blinking on its own.
            ChewinggumPart("StepLight", arrow, arrow.transform.position, typeof(MeshRenderer)).AddComponent<ChewinggumStepLight>()
                .Set("blinkDuration", 0.3f).Set("autoStart", false);
            gateArrows[i] = arrow.transform;
        }
        // The helper is given a pass angle of 0 and a block angle of 90 together with the two
        // arrows, and is handed to the shooter below.
        var railHelper = new GameObject("FinishRailHelper").AddComponent<FinishRailHelper>()
            .Set("passAngle", 0f).Set("blockAngle", 90f).Set("arrows", gateArrows);

        // Bumpers and arrows: lighting every arrow raises the pin bumpers.
        var arrows = new GameObject("Arrows");
        // Three arrows run across the middle of the table at x -6, 0 and 6, z -1.
        var arrowList = new ChewinggumArrow[3];
        for (int i = 0; i < arrowList.Length; i++)
        {
            // The arrows stay on layer 2, so touches pass through them. Their colliders become
            // triggers, which gums pass through.
            var arrow = ChewinggumPart("Arrow" + i, arrows, new Vector3(-6 + 6 * i, 0, -1), typeof(BoxCollider), typeof(MeshRenderer));
            arrow.GetComponent<Collider>().isTrigger = true;
            arrowList[i] = arrow.AddComponent<ChewinggumArrow>().Set("renderer", arrow.GetComponent<Renderer>());
        }
        // The pin manager below gets this arrow manager.
        var arrowManager = arrows.AddComponent<ChewinggumArrowManager>().Set("arrows", arrowList);
        var pins = new GameObject("PinBumpers");
        var pinList = new ChewinggumPinBumper[3];
        for (int i = 0; i < pinList.Length; i++)
        {
            // The pins are at x -2, 0 and 2, z -3, just below the arrows, and each pushes with a
            // force of 3.
            var pin = ChewinggumBumper("Pin" + i, pins, new Vector3(-2 + 2 * i, 0, -3), 3f);
            ChewinggumPart("Sparks", pin, pin.transform.position, typeof(ParticleSystem));
            // A pin's light is its own mesh renderer, which was added by ChewinggumBumper.
            pinList[i] = pin.gameObject.AddComponent<ChewinggumPinBumper>().Set("light", pin.GetComponent<MeshRenderer>());
        }
        // Confetti is one unit above the pins' parent. With playOnAwake false it plays only when
        // something starts it.
        var confetti = ChewinggumPart("Confetti", pins, new Vector3(0, 1, 0), typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        confetti.playOnAwake = false;
        var pinManager = pins.AddComponent<ChewinggumPinBumperManager>().Set("pinBumpers", pinList).Set("bumperStartColor", Color.white)
            .Set("arrows", arrowManager).Set("confetti", confetti);
        // Four round bumpers stand on the side walls.
        var rounds = new GameObject("RoundBumpers");
        var roundList = new ChewinggumRoundBumper[4];
        for (int i = 0; i < roundList.Length; i++)
        {
            // Indexes 0 and 1 go on the left wall at x -11, and 2 and 3 on the right at x 11. i %
            // 2 puts them at z -2 and 0.
            var left = i < 2;
            var round = ChewinggumBumper("Round" + i, rounds, new Vector3(left ? -11 : 11, 0, -2 + 2 * (i % 2)), 3f);
            // A yaw of 90 points a left bumper's forward axis to +x and a right one's to -x, so
            // each faces the middle of the table.
            round.transform.rotation = Quaternion.Euler(0, left ? 90 : -90, 0);
            roundList[i] = round.gameObject.AddComponent<ChewinggumRoundBumper>().Set("visual", ChewinggumPart("Visual", round, round.transform.position).transform);
        }
        // Every round bumper shares a bump distance of 0.3 and a force of 8 through its manager.
        rounds.AddComponent<ChewinggumRoundBumperManager>().Set("roundBumpers", roundList).Set("bumpDistance", 0.3f).Set("force", 8f);
        // The big bumper sits in the middle at (0, 0, 1), between the pins and the machines, with
        // a force of 5.
        var big = ChewinggumBumper("BigBumper", null, new Vector3(0, 0, 1), 5f);
        var bounce = big.gameObject.AddComponent<Animation>();
        // Without autoplay, the clip runs only when the bumper calls for it.
        bounce.playAutomatically = false;
        // An empty clip of 0.3 s, registered under the same name "Bounce".
        bounce.AddClip(new AnimationClip { name = "Bounce", length = 0.3f }, "Bounce");
        var bigBumper = big.gameObject.AddComponent<ChewinggumBigBumper>().Set("light", big.GetComponent<MeshRenderer>())
            .Set("bumperStartColor", Color.white).Set("animation", bounce);

        // The flippers sit at x -3 and 3, z -7. Both buttons are at the bottom left, 2 units
        // apart, and the target yaws of 30 and -30 mirror each other.
        ChewinggumFlipper("LeftFlipper", -3, new Vector3(-9, 0, -9.5f), 30f);
        ChewinggumFlipper("RightFlipper", 3, new Vector3(-7, 0, -9.5f), -30f);

        // The four machines stand left to right along z 6 at x -7.5, -2.5, 2.5 and 7.5. All of
        // them return gums through the same table gravity.
        var colourer = ChewinggumColourer(gravity);
        var pattern = ChewinggumPatternMachine(gravity);
        var sizer = ChewinggumSizer(gravity);
        var taster = ChewinggumTaster(gravity);
        // This order, colour, pattern, size and taste, is the order given to the floor and to the
        // intro animation.
        var machines = new ChewinggumMachine[] { colourer, pattern, sizer, taster };
        floor.AddComponent<ChewinggumFloor>().Set("machines", machines).Set("floorRenderer", floor.GetComponent<Renderer>())
            .Set("brighColor", Color.white).Set("darkColor", Color.grey);

        // The shooter sits at (7, 0, -6). It already has a sphere collider of radius 0.6, so
        // ChewinggumTouch adds no box.
        var shooter = ChewinggumTouch("Shooter", null, new Vector3(7, 0, -6), typeof(SphereCollider));
        shooter.GetComponent<SphereCollider>().radius = 0.6f;
        // The head sits 0.8 above the shooter at z -5.2. The grab and drag masks work out to 256
        // and 512, and an empty LED array is passed instead of null.
        shooter.AddComponent<ChewinggumShooter>()
            .Set("head", ChewinggumPart("Head", shooter, new Vector3(7, 0, -5.2f)).transform).Set("attractingSpeed", 10f).Set("force", 20f)
            .Set("grabMask", (LayerMask)(1 << ChewinggumCandyLayer)).Set("dragMask", (LayerMask)(1 << ChewinggumTableLayer))
            .Set("leftArea", ChewinggumPart("LeftArea", shooter, new Vector3(5, 0, -4), typeof(MeshRenderer)).GetComponent<Renderer>())
            .Set("rightArea", ChewinggumPart("RightArea", shooter, new Vector3(9, 0, -4), typeof(MeshRenderer)).GetComponent<Renderer>())
            .Set("bodyModel", ChewinggumPart("Body", shooter, shooter.transform.position).transform)
            .Set("arrow", ChewinggumPart("Aim", shooter, new Vector3(7, 0, -4), typeof(MeshRenderer)).GetComponent<Renderer>())
            .Set("hintAnimation", ChewinggumPart("Hint", shooter, shooter.transform.position).transform)
            .Set("leds", new ChewinggumShooterLED[0]).Set("railHelper", railHelper);

        // Created before the spawner so that the spawner can refer to it. Its own values are set
        // at the end, once everything it refers to exists.
        var intro = new GameObject("IntroAnimation").AddComponent<ChewinggumIntroAnimation>();
        // The spring is at (10, 0, -8), at the bottom right. An Animation is not a collider, so
        // ChewinggumTouch gives it a box collider.
        var spring = ChewinggumTouch("Spawner", null, new Vector3(10, 0, -8), typeof(Animation));
        var springAnimation = spring.GetComponent<Animation>();
        springAnimation.playAutomatically = false;
        // Two empty clips of 0.3 s, each stored under its own name.
        foreach (var clip in new[] { "click", "eject" }) springAnimation.AddClip(new AnimationClip { name = clip, length = 0.3f }, clip);
        var forceField = ChewinggumPart("ForceField", spring, spring.transform.position);
        ChewinggumPart("Field", forceField, forceField.transform.position, typeof(ParticleSystem));
        // The waiting point and the ball position both coincide with the spring. The path to the
        // floor runs (10, -7), then (9, -6), then the floor point (7.8, -5), which is up and to
        // the left towards the shooter at (7, -6).
        spring.AddComponent<ChewinggumSpawner>().Set("animation", springAnimation).Set("introAnimation", intro).Set("gravitationArea", gravity)
            .Set("waitingPoint", ChewinggumPart("WaitingPoint", spring, new Vector3(10, 0, -8)).transform)
            .Set("ballPosition", ChewinggumPart("BallPosition", spring, new Vector3(10, 0, -8)).transform)
            .Set("pathToFloor", new[] { new Vector3(10, 0, -7), new Vector3(9, 0, -6), ChewinggumFloorPoint }.Select(p => ChewinggumPart("Path", spring, p).transform).ToArray())
            .Set("forceField", forceField.transform);
        // The round bumpers are split by the same index rule used when they were built: 0 and 1 on
        // the left, 2 and 3 on the right.
        intro.Set("loopDuration", 3f).Set("leftTracks", leftTracks).Set("rightTracks", rightTracks)
            .Set("colors", new[] { Color.red, Color.yellow, Color.cyan }).Set("pinBumpers", new[] { pinManager })
            .Set("leftRoundBumpers", new[] { roundList[0], roundList[1] }).Set("rightRoundBumpers", new[] { roundList[2], roundList[3] })
            .Set("bigBumper", bigBumper).Set("machines", machines);
    }

    /// <summary>Where the spring drops a gum: on the table, within the shooter's reach.</summary>
    public static readonly Vector3 ChewinggumFloorPoint = new Vector3(7.8f, 0, -5);

    /// <summary>The gum prefab: a ball on the Candy layer with its shine and a trail per taste (trail 0, the plain taste, shows none).</summary>
    public static Chewinggum ChewinggumGum()
    {
        // A gum has a physics body and a sphere collider. It is set on the Candy layer so that the
        // shooter's grab mask picks it up.
        var gum = new GameObject("Chewinggum", typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer)) { layer = ChewinggumCandyLayer };
        // One trail per value of TasteType. Index i is cast back to TasteType to name its child,
        // so Trail0 is named after the taste with value 0.
        var trails = new ChewinggumTrail[Enum.GetValues(typeof(TasteType)).Length];
        for (int i = 0; i < trails.Length; i++)
        {
            var trail = ChewinggumPart("Trail" + (TasteType)i, gum, Vector3.zero);
            trails[i] = trail.AddComponent<ChewinggumTrail>()
                .Set("trailRenderer", ChewinggumPart("TrailRenderer", trail, Vector3.zero, typeof(TrailRenderer)).transform)
                .Set("particles", ChewinggumPart("Particles", trail, Vector3.zero, typeof(ParticleSystem)).transform);
        }
        // Returns the gum's component, so callers get the Chewinggum and not the GameObject.
        return gum.AddComponent<Chewinggum>().Set("trails", trails).Set("shininess", ChewinggumPart("Shininess", gum, Vector3.zero).transform);
    }

    /// <summary>
    /// The parent may be a GameObject, any Component or null. Null, or any other value, leaves the
    /// part at the root. The position is set after parenting and is a world position, so every
    /// point in this file is given in table coordinates.
    /// </summary>
    private static GameObject ChewinggumPart(string name, object parent, Vector3 position, params Type[] components)
    {
        // Layer 2 is the built-in Ignore Raycast layer, which keeps plain parts out of touch
        // raycasts.
        var go = new GameObject(name, components) { layer = 2 };
        var parentTransform = parent is GameObject g ? g.transform : (parent as Component)?.transform;
        if (parentTransform != null) go.transform.SetParent(parentTransform);
        go.transform.position = position;
        return go;
    }

    /// <summary>A part that touches reach: on the Default layer, with a box collider and a raycast receiver.</summary>
    private static GameObject ChewinggumTouch(string name, object parent, Vector3 position, params Type[] components)
    {
        // Builds the part with ChewinggumPart, then moves it to layer 0.
        var go = ChewinggumPart(name, parent, position, components);
        go.layer = 0;
        // A box collider is added only when none was requested. This keeps the shooter's sphere
        // collider and gives the machines, buttons and spring a box.
        if (go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
        go.AddComponent<DPRaycastReceiver>();
        return go;
    }

    /// <summary>
    /// Flattens the arrays in argument order. For example, two arrays of three give one of six.
    /// </summary>
    private static T[] ChewinggumJoin<T>(params T[][] parts) => parts.SelectMany(p => p).ToArray();

    /// <summary>A trigger area that pulls the gums in it towards its point.</summary>
    private static ChewinggumGravitationArea ChewinggumGravity(string name, object parent, Vector3 position, Vector3 point, Vector3 size)
    {
        // The area is a trigger box of the given size. Its point is a child placed at the given
        // world point, not relative to the area.
        var area = ChewinggumPart(name, parent, position, typeof(BoxCollider));
        area.GetComponent<BoxCollider>().size = size;
        area.GetComponent<BoxCollider>().isTrigger = true;
        return area.AddComponent<ChewinggumGravitationArea>().Set("gravitationPoint", ChewinggumPart("Point", area, point).transform);
    }

    private static ChewinggumRailTrack[] ChewinggumTracks(string name, float x)
    {
        var tracks = new ChewinggumRailTrack[3];
        for (int i = 0; i < tracks.Length; i++)
        {
            // Example: the name "FinishTrack" and x 12.5 give FinishTrack0 to FinishTrack2 at z
            // -4, -1 and 2.
            var track = ChewinggumPart(name + i, null, new Vector3(x, 0, -4 + 3 * i), typeof(MeshRenderer));
            tracks[i] = track.AddComponent<ChewinggumRailTrack>().Set("light", track.GetComponent<Renderer>());
        }
        return tracks;
    }

    /// <summary>A rail's entry: a trigger facing up the table that takes a gum shot into it along the tracks.</summary>
    private static ChewinggumRailPath ChewinggumRailPath(string name, float x, ChewinggumRailTrack[] tracks, bool needGumCustomized)
    {
        // Every rail entry is a trigger at z -5, just below its tracks' first light at z -4.
        var entry = ChewinggumPart(name, null, new Vector3(x, 0, -5), typeof(BoxCollider));
        entry.GetComponent<Collider>().isTrigger = true;
        return entry.AddComponent<ChewinggumRailPath>().Set("path", tracks).Set("colors", new[] { Color.red, Color.green, Color.blue })
            .Set("needGumCustomized", needGumCustomized);
    }

    private static Transform ChewinggumBumper(string name, object parent, Vector3 position, float force)
    {
        // The kinematic body is not moved by forces, so gums bounce off the bumper while it stays
        // put.
        var bumper = ChewinggumPart(name, parent, position, typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer));
        bumper.GetComponent<Rigidbody>().isKinematic = true;
        bumper.AddComponent<ChewinggumBumper>().Set("force", force);
        return bumper.transform;
    }

    private static void ChewinggumFlipper(string name, float x, Vector3 buttonPosition, float angle)
    {
        // The flipper is a root box at z -7. Its target child carries the rotation it swings to.
        var flipper = ChewinggumPart(name, null, new Vector3(x, 0, -7), typeof(BoxCollider));
        var target = ChewinggumPart("Target", flipper, flipper.transform.position).transform;
        target.rotation = Quaternion.Euler(0, angle, 0);
        // The push point is at x / 3, which gives (-1, 0, -4) for the left flipper and (1, 0, -4)
        // for the right. Its button is a touched child placed at the given world position.
        flipper.AddComponent<ChewinggumFlipper>().Set("power", 20f).Set("moveSpeed", 0.1f).Set("targetRotation", target)
            .Set("pushDirection", ChewinggumPart("Push", flipper, new Vector3(x / 3, 0, -4)).transform)
            .Set("button", ChewinggumTouch(name + "Button", flipper, buttonPosition).GetComponent<DPRaycastReceiver>());
    }

    /// <summary>The parts every machine has, around its centre: the entrance at the bottom, the path in, the change
    /// button, the bumper that closes the entrance, the two animated parts (the environment's receives the clip
    /// events), the checker that keeps other gums out, and the table's gravity that takes the gum back.</summary>
    private static T ChewinggumMachine<T>(string name, Vector3 centre, ChewinggumGravitationArea tableGravity) where T : ChewinggumMachine
    {
        // No components are asked for, so ChewinggumTouch gives the machine a 4 by 0.5 by 4 box
        // for touches.
        var machine = ChewinggumTouch(name, null, centre);
        machine.GetComponent<BoxCollider>().size = new Vector3(4, 0.5f, 4);
        // The entrance trigger sits 2.5 below the centre. For the colour machine at (-7.5, 0, 6)
        // that is (-7.5, 0, 3.5).
        var entrance = ChewinggumPart("Entrance", machine, centre + new Vector3(0, 0, -2.5f), typeof(BoxCollider));
        entrance.GetComponent<Collider>().isTrigger = true;
        var environment = ChewinggumPart("Environment", machine, centre, typeof(Animator));
        environment.AddComponent<ChewinggumMachineEventReceiver>();
        var checker = ChewinggumPart("Checker", machine, centre, typeof(BoxCollider));
        checker.GetComponent<Collider>().isTrigger = true;
        // The checker's trigger starts disabled, so it does nothing until the machine turns it on.
        checker.GetComponent<Collider>().enabled = false;
        // The points run down the machine: Start at the centre, Middle 1 below, Exit 3 below and
        // Respawn 4 below. The bumper sits on the entrance, and the change button is at the bottom
        // right corner, one unit up.
        return machine.AddComponent<T>().Set("entrance", entrance.AddComponent<ChewinggumMachineEntrance>())
            .Set("middlePoint", ChewinggumPart("Middle", machine, centre + new Vector3(0, 0, -1)).transform)
            .Set("startPoint", ChewinggumPart("Start", machine, centre).transform)
            .Set("exitPoint", ChewinggumPart("Exit", machine, centre + new Vector3(0, 0, -3)).transform)
            .Set("moveTime", 0.5f)
            .Set("changeButton", ChewinggumTouch("ChangeButton", machine, centre + new Vector3(1.5f, 1, -1.5f)).GetComponent<DPRaycastReceiver>())
            .Set("bumper", ChewinggumBumper("Bumper", machine, centre + new Vector3(0, 0, -2.5f), 3f).GetComponent<ChewinggumBumper>())
            .Set("enviornmentPart", environment.GetComponent<Animator>())
            .Set("unwrappedPart", ChewinggumPart("Unwrapped", machine, centre, typeof(Animator)).GetComponent<Animator>())
            .Set("checker", checker.AddComponent<ChewinggumMachineChecker>().Set("respawnPoint", ChewinggumPart("Respawn", checker, centre + new Vector3(0, 0, -4)).transform))
            .Set("gravityArea", tableGravity);
    }

    private static Renderer ChewinggumRenderer(string name, object parent, Vector3 position)
    {
        // Each renderer gets a new material named after its part, so no two parts share a
        // material.
        var renderer = ChewinggumPart(name, parent, position, typeof(MeshRenderer)).GetComponent<Renderer>();
        renderer.sharedMaterial = new Material((Shader)null) { name = name };
        return renderer;
    }

    /// <summary>
    /// The mesh renderer comes with the particle system on the same object.
    /// </summary>
    private static ParticleSystem ChewinggumParticles(string name, object parent, Vector3 position) =>
        ChewinggumPart(name, parent, position, typeof(ParticleSystem), typeof(MeshRenderer)).GetComponent<ParticleSystem>();

    /// <summary>
    /// Four colours. The machines are given clones, so changes to one machine's array leave the
    /// others alone. The taster picks a colour by a taste's integer value.
    /// </summary>
    private static readonly Color[] ChewinggumColours = { Color.red, Color.green, Color.blue, Color.yellow };

    private static ChewinggumMachineColourer ChewinggumColourer(ChewinggumGravitationArea tableGravity)
    {
        // Leftmost machine, above the arrows.
        var centre = new Vector3(-7.5f, 0, 6);
        var machine = ChewinggumMachine<ChewinggumMachineColourer>("ColourMachine", centre, tableGravity);
        var holders = new ChewinggumColourHolder[5];
        for (int i = 0; i < holders.Length; i++)
        {
            // The five holders lie on a half circle of radius 1.8 from -90 to 90 degrees. Index 0
            // is at the left (-9.3, 0, 6), index 2 straight up (-7.5, 0, 7.8) and index 4 at the
            // right (-5.7, 0, 6).
            var holder = ChewinggumPart("ColourHolder" + i, machine, centre + Quaternion.Euler(0, -90 + 45 * i, 0) * Vector3.forward * 1.8f, typeof(BoxCollider));
            holder.GetComponent<Collider>().isTrigger = true;
            holders[i] = holder.AddComponent<ChewinggumColourHolder>().Set("bone", ChewinggumPart("Bone", holder, holder.transform.position).transform)
                .Set("renderer", ChewinggumRenderer("Dye", holder, holder.transform.position))
                .Set("particles", ChewinggumParticles("Splash", holder, holder.transform.position).gameObject);
        }
        var walls = ChewinggumPart("WallAndFloor", machine, centre, typeof(BoxCollider));
        // The wall and floor collider starts disabled.
        walls.GetComponent<Collider>().enabled = false;
        // A gravity area 4 by 2 by 4 whose point is the machine's centre. It is separate from the
        // table gravity given in ChewinggumMachine.
        return machine.Set("colourHolders", holders).Set("particles", ChewinggumParticles("ColourParticles", machine, centre))
            .Set("colourIndicator", ChewinggumRenderer("Indicator", machine, centre + new Vector3(-1.5f, 0, -1.5f)))
            .Set("colours", (Color[])ChewinggumColours.Clone()).Set("wallAndFloor", walls.transform)
            .Set("gravity", ChewinggumGravity("Gravity", machine, centre, centre, new Vector3(4, 2, 4)));
    }

    private static ChewinggumMachinePattern ChewinggumPatternMachine(ChewinggumGravitationArea tableGravity)
    {
        var centre = new Vector3(-2.5f, 0, 6);
        var machine = ChewinggumMachine<ChewinggumMachinePattern>("PatternMachine", centre, tableGravity);
        var button = ChewinggumTouch("PatternButton", machine, centre);
        // Find relies on the name "Start" given in ChewinggumMachine. This moves the start point
        // to (-2.5, 0, 5.2).
        machine.transform.Find("Start").position = centre + Vector3.back * 0.8f; // the gum circles the button from beside its axis
        // A sphere trigger on the button, next to its own collider. Both are handed to the button
        // component.
        var trigger = ChewinggumPart("Trigger", button, centre, typeof(SphereCollider));
        trigger.GetComponent<Collider>().isTrigger = true;
        var patternButton = button.AddComponent<ChewinggumPatternButton>().Set("collider", button.GetComponent<Collider>())
            .Set("trigger", trigger.GetComponent<Collider>()).Set("renderer", ChewinggumRenderer("Light", button, centre))
            .Set("hint", ChewinggumParticles("Hint", button, centre));
        var walls = new ChewinggumPatternWall[4];
        for (int i = 0; i < walls.Length; i++)
        {
            // Walls at 0, 90, 180 and 270 degrees sit at the top, right, bottom and left of the
            // centre, 1.8 away. The added 180 degrees turns each wall to face the centre.
            var wall = ChewinggumPart("Wall" + i, machine, centre + Quaternion.Euler(0, 90 * i, 0) * Vector3.forward * 1.8f, typeof(BoxCollider));
            wall.transform.rotation = Quaternion.Euler(0, 90 * i + 180, 0);
            walls[i] = wall.AddComponent<ChewinggumPatternWall>().Set("pad", ChewinggumPart("Pad", wall, wall.transform.position).transform)
                .Set("particles", ChewinggumParticles("Print", wall, wall.transform.position).gameObject).Set("movement", 0.2f);
        }
        // Each wall gets the next and the previous wall around the ring. For example, wall 0 gets
        // walls 1 and 3. This runs after the loop because every wall must exist first.
        for (int i = 0; i < walls.Length; i++) walls[i].Set("neighbours", new[] { walls[(i + 1) % 4], walls[(i + 3) % 4] });
        var patterns = new ChewinggumPatternHolder[3];
        var buttonPatterns = new Transform[patterns.Length];
        for (int i = 0; i < patterns.Length; i++)
        {
            // Three holders sit in a row 1.5 above the centre, at x offsets -1.5, 0 and 1.5. Each
            // is named after ChewinggumPattern cast from its index.
            patterns[i] = ChewinggumPart("Pattern" + (ChewinggumPattern)i, machine, centre + new Vector3(-1.5f + 1.5f * i, 0, 1.5f))
                .AddComponent<ChewinggumPatternHolder>().Set("pattern", (ChewinggumPattern)i)
                .Set("texture", new Texture2D(4, 4) { name = "Pad" + (ChewinggumPattern)i }).Set("patternTexture", new Texture2D(4, 4) { name = "" + (ChewinggumPattern)i });
            // One button pattern per holder, all one unit above the centre.
            buttonPatterns[i] = ChewinggumPart("ButtonPattern" + i, button, centre + Vector3.up).transform;
        }
        var picker = ChewinggumTouch("ColourPicker", machine, centre + new Vector3(-1.5f, 1, -1.5f));
        // The picker starts with two default colours and has all four to choose from. It has two
        // ring renderers.
        picker.AddComponent<ChewinggumPatternColourPicker>().Set("colours", new Color[2]).Set("allColours", (Color[])ChewinggumColours.Clone())
            .Set("renderers", new[] { ChewinggumRenderer("Ring0", picker, picker.transform.position), ChewinggumRenderer("Ring1", picker, picker.transform.position) });
        return machine.Set("walls", walls).Set("patternButton", patternButton).Set("patterns", patterns).Set("buttonPatters", buttonPatterns)
            .Set("particles", ChewinggumParticles("PatternParticles", machine, centre)).Set("pads", ChewinggumRenderer("Pads", machine, centre));
    }

    private static ChewinggumMachineSizer ChewinggumSizer(ChewinggumGravitationArea tableGravity)
    {
        // Second machine from the right.
        var centre = new Vector3(2.5f, 0, 6);
        var machine = ChewinggumMachine<ChewinggumMachineSizer>("SizeMachine", centre, tableGravity);
        var wall = ChewinggumPart("Wall", machine, centre, typeof(BoxCollider));
        // The wall starts with zero scale and a disabled collider.
        wall.transform.localScale = Vector3.zero;
        wall.GetComponent<Collider>().enabled = false;
        // The big point is 1.5 right of the centre and the small point 0.5 right.
        return machine.Set("diskToResize", ChewinggumPart("Disk", machine, centre, typeof(Animator)).GetComponent<Animator>())
            .Set("wall", wall.transform).Set("rotationPoint", ChewinggumPart("RotationPoint", machine, centre).transform)
            .Set("bigPoint", ChewinggumPart("BigPoint", machine, centre + new Vector3(1.5f, 0, 0)).transform)
            .Set("smallPoint", ChewinggumPart("SmallPoint", machine, centre + new Vector3(0.5f, 0, 0)).transform)
            .Set("mainRenderer", ChewinggumRenderer("Ring", machine, centre)).Set("enviornmentRing", ChewinggumPart("EnvironmentRing", machine, centre).transform)
            .Set("pandaPaw", ChewinggumPart("PandaPaw", machine, centre).transform);
    }

    private static ChewinggumMachineTaster ChewinggumTaster(ChewinggumGravitationArea tableGravity)
    {
        // Rightmost machine.
        var centre = new Vector3(7.5f, 0, 6);
        var machine = ChewinggumMachine<ChewinggumMachineTaster>("TasteMachine", centre, tableGravity);
        var tastes = new List<ChewinggumTasteHolder>();
        // One holder per TasteType value, all at the same point 1.5 above the centre. Each
        // holder's colour is ChewinggumColours at the taste's integer value.
        foreach (TasteType taste in Enum.GetValues(typeof(TasteType)))
        {
            var holder = ChewinggumPart("Taste" + taste, machine, centre + new Vector3(0, 0, 1.5f), typeof(BoxCollider));
            var splash = ChewinggumPart("Splash", holder, holder.transform.position);
            var effects = ChewinggumPart("Effects", holder, holder.transform.position);
            ChewinggumPart("Effect", effects, effects.transform.position, typeof(ParticleSystem));
            tastes.Add(holder.AddComponent<ChewinggumTasteHolder>().Set("taste", taste).Set("color", ChewinggumColours[(int)taste])
                .Set("particles", ChewinggumParticles("Juice", holder, holder.transform.position).gameObject).Set("tasteEffects", effects.transform)
                .Set("particlesTransform", ChewinggumPart("SplashPoint", splash, holder.transform.position).transform)
                .Set("model", ChewinggumPart("Model", holder, holder.transform.position).transform).Set("sprite", ChewinggumPart("Sprite", holder, holder.transform.position).transform));
        }
        var bumpers = ChewinggumPart("Bumpers", machine, centre);
        var bumperList = new ChewinggumTasterBumper[2];
        for (int i = 0; i < bumperList.Length; i++)
        {
            // The two bumpers are at x offsets -1.5 and 1.5, half a unit up and 1.5 above the
            // centre: (6, 0.5, 7.5) and (9, 0.5, 7.5).
            var bumper = ChewinggumTouch("TasterBumper" + i, bumpers, centre + new Vector3(-1.5f + 3 * i, 0.5f, 1.5f), typeof(Animation));
            var animation = bumper.GetComponent<Animation>();
            animation.playAutomatically = false;
            animation.AddClip(new AnimationClip { name = "Bounce", length = 0.3f }, "Bounce");
            // Each bumper's middle point is the machine's own transform.
            bumperList[i] = bumper.AddComponent<ChewinggumTasterBumper>().Set("middlePoint", machine.transform).Set("animation", animation)
                .Set("renderer", ChewinggumRenderer("Light", bumper, bumper.transform.position));
        }
        var floor = ChewinggumPart("Floor", machine, centre, typeof(BoxCollider));
        var splashPlane = ChewinggumPart("SplashPlane", machine, centre, typeof(BoxCollider));
        // The chained assignment disables both colliders.
        floor.GetComponent<Collider>().enabled = splashPlane.GetComponent<Collider>().enabled = false;
        // The tastes are passed as the List itself, not converted to an array.
        return machine.Set("tastes", tastes).Set("bumpersBehaviour", bumpers.AddComponent<ChewinggumTasterBumpersBehaviour>().Set("bumpers", bumperList))
            .Set("floorRenderer", ChewinggumRenderer("FloorLight", machine, centre)).Set("floor", floor.GetComponent<Collider>())
            .Set("splashPlane", splashPlane.GetComponent<Collider>());
    }
}
