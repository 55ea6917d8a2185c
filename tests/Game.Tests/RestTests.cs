/*
 * Exercises the jelly, the paint turret with its pooled bullets and splash targets, the bullet
 * spawner, the soft-body builder, the water helpers and the candy drain inside the test host. Each
 * test builds its objects in a Scene callback and then drives them. It sends engine messages such
 * as OnCollisionEnter or OnTriggerEnter directly, feeds touch, mouse and key input, and steps the
 * host clock. It then reads rigidbody forces, material textures and mesh data. The fields keep
 * what the helpers create so that assertions can reach the objects after the callback returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using ZenvoRix;

/// <summary>The jelly, the paint turret, the soft body and the water helpers; collisions and triggers come from the host, as in the engine.</summary>
public class RestTests : TouchTest
{
    /// <summary>
    /// Every ball made by Ball shares this material, so the jelly tests read its main texture,
    /// _MainTex1 and _Blend1 to see the recolouring.
    /// </summary>
    private readonly Material material = new Material((Shader)null);
    /// <summary>
    /// These are compared by reference with Assert.Same, so what matters is which object the code
    /// picks, not the pixels.
    /// </summary>
    private readonly Texture2D red = Plain(Color.red, 2), green = Plain(Color.green, 2), blue = Plain(Color.blue, 2);
    /// <summary>
    /// Bullets are kept in creation order. Later assertions expect bullets[0] to be the first one
    /// the pool hands out.
    /// </summary>
    private readonly List<Bullet> bullets = new List<Bullet>();
    /// <summary>
    /// This holds the first target TurretScene makes, the one at (1.5, 0, 0), because of the ??=
    /// there.
    /// </summary>
    private SplashTarget target;
    private ShootingMachine turret;
    private Propeller propeller;

    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one.
    /// </summary>
    public RestTests()
    {
        // The bullet pool and the target list are static, as in the game: each test starts with none.
        typeof(Bullet).GetField("bullets", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(SplashTarget).GetField("splashTargets", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>
    /// The array has size × size entries because SetPixels fills the whole texture. The target's
    /// 8×8 base gives 64 white pixels, so a paint mark at the centre can be told apart from a
    /// corner.
    /// </summary>
    private static Texture2D Plain(Color colour, int size)
    {
        var t = new Texture2D(size, size);
        t.SetPixels(Enumerable.Repeat(colour, size * size).ToArray());
        return t;
    }

    /// <summary>
    /// This builds the Collision the engine would pass, with a single contact. The point defaults
    /// to zero; the painting test passes the target's position so the splash and the paint land
    /// there.
    /// </summary>
    private static Collision Hit(Component other, Vector3 point = default) =>
        new Collision { gameObject = other.gameObject, contacts = new[] { new ContactPoint { point = point } } };

    /// <summary>
    /// The force adds up across messages sent within one frame. Two jelly hits of 10 each read as
    /// 10 and then 20.
    /// </summary>
    private static Vector3 Force(Component body) => body.GetComponent<Rigidbody>().GetAccumulatedForce();

    /// <summary>
    /// Set returns the component, so the fields chain. With changeColour false the ball keeps its
    /// texture and only bounces.
    /// </summary>
    private JellyController Ball(bool changeColour) => Make<JellyController>("Ball", Vector3.up, typeof(Rigidbody))
        .Set("changeColour", changeColour).Set("colourMaterial", material).Set("redTexture", red).Set("greenTexture", green).Set("blueTexture", blue);

    /// <summary>
    /// The object name comes from the enum value, for example "redJelly".
    /// </summary>
    private static Jelly Jelly(JellyColour colour) => Make<Jelly>(colour + "Jelly", Vector3.zero).Set("colour", colour);

    [Fact]
    public void Jelly_ABodyThatHitsAJellyBouncesUp_AndTakesTheJellysColour()
    {
        JellyController ball = null; Jelly redJelly = null, greenJelly = null;
        // The objects are created inside the Scene callback, so the locals are declared null above
        // and filled there.
        Scene(() => { ball = Ball(true); redJelly = Jelly(JellyColour.red); greenJelly = Jelly(JellyColour.green); });

        ball.SendMessage("OnCollisionEnter", Hit(redJelly));
        Assert.Equal(new Vector3(0, 10, 0), Force(ball));
        Assert.Same(red, material.mainTexture);
        ball.SendMessage("OnCollisionEnter", Hit(greenJelly));
        Assert.Equal(new Vector3(0, 20, 0), Force(ball));
        Assert.Same(green, material.mainTexture);
        // Switching from red to green moves the old red texture into the second slot with a 0.8
        // blend, so the new colour fades in over the old one.
        Assert.Same(red, material.GetTexture("_MainTex1"));
        Assert.Equal(0.8f, material.GetFloat("_Blend1"));
    }

    [Fact]
    public void Jelly_TheSameColourAgainFadesTheBlendToZero_ABodyThatKeepsItsColourOnlyBounces_OtherBodiesDoNothing()
    {
        JellyController ball = null, plain = null; Jelly blueJelly = null;
        Scene(() => { ball = Ball(true); plain = Ball(false); blueJelly = Jelly(JellyColour.blue); });
        var blends = new List<float>();
        // Rounding to one decimal absorbs float error from the repeated steps. Each further hit by
        // the same colour lowers the blend by 0.2: 0.8, 0.6, 0.4, 0.2. It then stays at 0, and the
        // old texture slot is cleared.
        for (int i = 0; i < 6; i++) { ball.SendMessage("OnCollisionEnter", Hit(blueJelly)); blends.Add(Mathf.Round(material.GetFloat("_Blend1") * 10) / 10); }
        Assert.Equal(new[] { 0.8f, 0.6f, 0.4f, 0.2f, 0f, 0f }, blends);
        Assert.Null(material.GetTexture("_MainTex1"));

        var other = new Material((Shader)null);
        // The plain ball gets its own material, so any recolour would show there rather than on
        // the shared one.
        plain.Set("colourMaterial", other).SendMessage("OnCollisionEnter", Hit(blueJelly));
        plain.SendMessage("OnCollisionEnter", Hit(ball));
        // Only the jelly hit counts: hitting the other ball adds nothing, so the total stays 10.
        Assert.Equal(new Vector3(0, 10, 0), Force(plain));
        Assert.Null(other.mainTexture);
    }

    /// <summary>A turret on the drag plane at (-2, 0, 0) with its propeller and red shooter, a target at (1.5, 0, 0), and a pool of bullets.</summary>
    private void TurretScene(int pool, params Vector3[] moreTargets) => Scene(() =>
    {
        // The drag plane is 8 wide and 4 high at the origin, and the turret is dragged on it.
        var plane = Make<DPPlaneController>("DragPlane", Vector3.zero);
        plane.plane = plane.transform; plane.width = 8; plane.height = 4;
        // Each splash prefab carries a ParticleSystem. A hit produces a "RedSplash(Clone)" copy
        // that later tests look up by name.
        var splashes = new[] { "Red", "Green", "Blue" }.Select(c => new GameObject(c + "Splash", typeof(ParticleSystem))).ToArray();
        for (int i = 0; i < pool; i++)
            bullets.Add(Make<Bullet>("Bullet", Vector3.zero).Set("redSplashParticleSystem", splashes[0]).Set("greenSplashParticleSystem", splashes[1])
                .Set("blueSplashParticleSystem", splashes[2]).Set("redTexture", red).Set("greenTexture", green).Set("blueTexture", blue));
        // Prepend puts the default target first, so it becomes the target field.
        foreach (var p in moreTargets.Prepend(new Vector3(1.5f, 0, 0)))
        {
            var t = Make<SplashTarget>("Target", p, typeof(MeshRenderer));
            t.Set("renderer", t.GetComponent<MeshRenderer>()).Set("baseTexture", Plain(Color.white, 8));
            // The field is only set when empty, which is why the reload test clears it before
            // building a second scene.
            target ??= t;
        }
        var drag = Make<DPDragOnPlane>("Turret", new Vector3(-2, 0, 0), typeof(BoxCollider));
        drag.planeController = plane;
        propeller = Make<Propeller>("Propeller", new Vector3(-2, 1, 0));
        var shooter = Make<BulletShooter>("Shooter", new Vector3(-2, 0.5f, 0)).Set("bulletColour", BulletColour.Red);
        // Parenting the shooter to the turret makes it turn with the turret.
        shooter.transform.SetParent(drag.transform);
        var animation = drag.gameObject.AddComponent<Animation>();
        // The clip is 10 s long, so it is still playing when it is checked 1.5 s in.
        animation.clip = new AnimationClip { name = "Hover", length = 10 };
        turret = drag.gameObject.AddComponent<ShootingMachine>().Set("propeller", propeller).Set("bulletShooter", shooter)
            .Set("propellerSpeed", 90f).Set("animation", animation);
    });

    /// <summary>
    /// Pooled bullets sit inactive until spawned, so active ones are the ones in flight.
    /// </summary>
    private int Flying => bullets.Count(b => b.gameObject.activeSelf);

    [Fact]
    public void PaintTurret_DraggedNearATarget_ItShootsBulletsOfItsColour_ThatPaintTheTarget_AndStopsOnRelease()
    {
        TurretScene(8);
        EngineHost.Run(1.5f);
        Assert.True(turret.GetComponent<Animation>().isPlaying);
        Assert.InRange(propeller.transform.eulerAngles.y, 130f, 140f);
        Assert.Equal(0, Flying);

        Touch(TouchPhase.Began, new Vector3(-2, 0, 0));
        // Dragging to (0.5, 0, 0) brings the turret within 1 unit of the target at x = 1.5, and 30
        // frames of that give between 2 and 8 shots.
        Touch(TouchPhase.Moved, new Vector3(0.5f, 0, 0), frames: 30);
        int shots = Flying;
        Assert.InRange(shots, 2, 8);
        // The target lies along +x (yaw 90), so the turret is expected to have turned from 0
        // toward it, landing between 45 and 90.
        Assert.InRange(turret.transform.eulerAngles.y, 45f, 90f);
        var bullet = bullets[0];
        // The push is 500 times the unnormalised vector from bullet to target, so it grows with
        // distance.
        Near(500f * (target.transform.position - bullet.transform.position), Force(bullet));
        Touch(TouchPhase.Ended, new Vector3(0.5f, 0, 0));
        EngineHost.Run(0.5f);
        // After release no new shots are fired, but those already flying stay active.
        Assert.Equal(shots, Flying);

        bullet.transform.position = target.transform.position;
        bullet.SendMessage("OnCollisionEnter", Hit(target));
        // Both sides of the impact are sent, as the engine would. The bullet's hit returns it to
        // the pool, and the target's hit carries the contact point used for the splash and the
        // paint.
        target.SendMessage("OnCollisionEnter", Hit(bullet, target.transform.position));
        Assert.False(bullet.gameObject.activeSelf);
        var splash = GameObject.Find("RedSplash(Clone)");
        Assert.True(splash.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(target.transform.position, splash.transform.position);
        var painted = (Texture2D)target.GetComponent<MeshRenderer>().material.mainTexture;
        // The red mark lands on pixel (4, 4), the centre of the 8×8 texture, while corner (0, 0)
        // stays white.
        Assert.Equal(Color.red, painted.GetPixel(4, 4));
        Assert.Equal(Color.white, painted.GetPixel(0, 0));
        EngineHost.Run(2f);
        // Unity's == reports a destroyed object as null, so after 2 s the splash has been removed.
        Assert.True(splash == null);
    }

    [Fact]
    public void PaintTurret_AimsAtTheNearestTarget_StopsWhenDraggedOutOfRange_SkipsShotsWhenThePoolIsEmpty_AndBulletsVanishAfterTwoSeconds()
    {
        // Only two bullets are pooled. The extra targets lie 3 units and about 1.12 units from the
        // turret at (-2, 0, 0); the default one is 3.5 away.
        TurretScene(2, new Vector3(-2, 0, 3), new Vector3(-1, 0, 0.5f));
        Touch(TouchPhase.Began, new Vector3(-2, 0, 0));
        Touch(TouchPhase.Moved, new Vector3(-2, 0, 0), frames: 6);
        // Six frames of firing empty the pool of two, and further shots are skipped rather than
        // failing.
        Assert.Equal(2, Flying);
        // The nearest target is (-1, 0, 0.5). The shooter at (-2, 0.5, 0) gives a vector of (1,
        // -0.5, 0.5), times 500.
        Near(500f * new Vector3(1, -0.5f, 0.5f), Force(bullets[0]));
        // (-3.8, 1.5, 0) takes the turret out of range, so it stops firing.
        Touch(TouchPhase.Moved, new Vector3(-3.8f, 1.5f, 0), frames: 30);
        EngineHost.Run(1f);
        Assert.Equal(0, Flying);
        // The two bullets that timed out each leave a red splash behind.
        Assert.Equal(2, GameObject.FindObjectsOfType<ParticleSystem>().Count(p => p.gameObject.name == "RedSplash(Clone)"));
    }

    [Fact]
    public void PaintTurret_InTheSceneLoadedAgain_ItsNewBulletsAndTargetAreUsed()
    {
        TurretScene(2);
        // This clears the fields, so they point at the second scene's objects, as after a scene
        // reload.
        bullets.Clear(); target = null;
        TurretScene(2);
        Assert.Same(target, SplashTarget.GetClosest(target.transform.position));
        // The static pool must hand out the new scene's first bullet, and GetClosest must return
        // the new target.
        Assert.Same(bullets[0], Bullet.Spawn(Vector3.zero, Quaternion.identity, BulletColour.Red));
    }

    [Fact]
    public void PaintTurret_FacingJustLeftOfATargetJustRightOfIt_TurnsTheShortWay()
    {
        // The target sits 1.5 units from the turret at bearing 10 degrees (x = sin 10°, z = cos
        // 10°).
        TurretScene(2, new Vector3(-2 + 1.5f * Mathf.Sin(10 * Mathf.Deg2Rad), 0, 1.5f * Mathf.Cos(10 * Mathf.Deg2Rad)));
        turret.transform.rotation = Quaternion.Euler(0, 350, 0);
        Touch(TouchPhase.Began, new Vector3(-2, 0, 0));
        Touch(TouchPhase.Moved, new Vector3(-2, 0, 0), frames: 3);
        // Facing 350, the short way to 10 is +20 through 0, while the long way is -340. Ending
        // within 10 degrees of 0 after 3 frames shows it went the short way.
        Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(turret.transform.eulerAngles.y, 0)), 0f, 10f);
    }

    [Fact]
    public void BulletSpawner_AClickFiresARedBulletTowardWhatTheMouseRayHits_EachColourHasItsTexture_AndAFullPoolGivesNone()
    {
        BulletSpawner spawner = null;
        Scene(() =>
        {
            for (int i = 0; i < 3; i++) bullets.Add(Make<Bullet>("Bullet", Vector3.zero).Set("redTexture", red).Set("greenTexture", green).Set("blueTexture", blue));
            // The wall is 1 thick around z = 5, so its front face is at z = 4.5.
            Make<BoxCollider>("Wall", new Vector3(0, 0, 5)).size = new Vector3(20, 20, 1);
            spawner = Make<BulletSpawner>("Spawner", new Vector3(0, 0, -3)).Set("force", 100f);
        });
        EngineHost.SetMouse(ScreenOf(new Vector3(3, 4, 0)), true);
        EngineHost.Step();
        Assert.True(bullets[0].gameObject.activeSelf);
        Assert.Same(red, bullets[0].GetSplashTexture());
        // The expected direction is the wall hit point (4.35, 5.8, 4.5) minus the spawner at (0,
        // 0, -3), scaled to the force of 100.
        Near(100f * new Vector3(4.35f, 5.8f, 7.5f).normalized, Force(bullets[0]));
        Assert.Same(green, Bullet.Spawn(Vector3.zero, Quaternion.identity, BulletColour.Green).GetSplashTexture());
        Assert.Same(blue, Bullet.Spawn(Vector3.zero, Quaternion.identity, BulletColour.Blue).GetSplashTexture());
        // The click and the two spawns above used all three pooled bullets, so a fourth request
        // returns null.
        Assert.Null(Bullet.Spawn(Vector3.zero, Quaternion.identity, BulletColour.Red));
    }

    [Fact]
    public void SoftBody_TheBuilderMakesCornersSpringsAndMeshes_AndTheMeshesFollowTheCorners()
    {
        DynamicBuilder builder = null;
        Scene(() =>
        {
            builder = Make<DynamicBuilder>("Builder", Vector3.zero, typeof(LineRenderer));
            builder.line = builder.GetComponent<LineRenderer>();
            Transform Child(string name, Vector3 local) { var t = new GameObject(name).transform; t.SetParent(builder.transform); t.localPosition = local; return t; }
            // The four corner points form a 2×2 square at y = 0 around the mid point at the
            // origin.
            builder.points = new[] { new Vector3(1, 0, 1), new Vector3(1, 0, -1), new Vector3(-1, 0, -1), new Vector3(-1, 0, 1) }.Select(p => Child("Point", p)).ToList();
            builder.midPoint = Child("Mid", Vector3.zero);
            builder.colliderPositions = new List<Transform> { Child("Sphere", Vector3.zero) };
            builder.meshes = new List<GameObject>();
            builder.materials = new List<Material> { material };
        });
        // One step is enough for the builder to make the body.
        EngineHost.Step();
        var body = builder.curentlyBuilding;
        Assert.Equal(new Vector3(0, 1, 0), body.transform.position);
        Assert.False(builder.line.enabled);
        Assert.Equal(6, builder.meshes.Count);
        var top = builder.meshes[0].GetComponent<DynamicMesh>();
        var side = builder.meshes[2].GetComponent<DynamicMesh>();
        Assert.Equal(new[] { new Vector3(-1, 1, 1), new Vector3(-1, 1, -1), new Vector3(1, 1, -1), new Vector3(1, 1, 1), Vector3.zero }, top.filter.mesh.vertices);
        Assert.Equal(new[] { 4, 0, 1, 4, 1, 2, 4, 2, 3, 4, 3, 0 }, top.filter.mesh.triangles);
        // The side face at x = 1 spans y from -1 to 1 and is split into two triangles, (1,2,0) and
        // (0,2,3).
        Assert.Equal(new[] { new Vector3(1, 1, 1), new Vector3(1, 1, -1), new Vector3(1, -1, -1), new Vector3(1, -1, 1) }, side.filter.mesh.vertices);
        Assert.Equal(new[] { 1, 2, 0, 0, 2, 3 }, side.filter.mesh.triangles);
        var corner = side.corners[0].GetComponent<DynamicCorner>();
        // Each corner joint links to the body with spring 100, to the corner below, and to its
        // neighbour with spring 50.
        Assert.Equal(new object[] { body.GetComponent<Rigidbody>(), 100f, side.corners[3].GetComponent<Rigidbody>(), 50f },
            new object[] { corner.toMid.connectedBody, corner.toMid.spring, corner.toDown.connectedBody, corner.toLeft.spring });
        Assert.False(body.GetComponent<Rigidbody>().useGravity);

        // side.corners[0] and top vertex 3 are the same corner, so after one step both meshes show
        // (1.5, 1.5, 1).
        side.corners[0].localPosition += new Vector3(0.5f, 0.5f, 0);
        EngineHost.Step();
        Assert.Equal(new Vector3(1.5f, 1.5f, 1), side.filter.mesh.vertices[0]);
        Assert.Equal(new Vector3(1.5f, 1.5f, 1), top.filter.mesh.vertices[3]);
        Assert.Equal(new Vector3(1.5f, 1.5f, 1), side.filter.mesh.bounds.max); // the bounds follow, so the mesh is not culled
    }

    [Fact]
    public void Water_FloatersArePushedUpTheDeeperTheyAre_FloatingObjectsBob_AndTheSurfaceRipplesOutward()
    {
        Floater deep = null, shallow = null, rising = null, above = null; Floating floating = null; Mesh water = null;
        Scene(() =>
        {
            // Every floater uses floatHeight 2 and bounceDamp 0.1.
            Floater Floater(string name, float y) { var f = Make<Floater>(name, new Vector3(0, y, 0), typeof(Rigidbody)); f.floatHeight = 2; f.bounceDamp = 0.1f; return f; }
            deep = Floater("Deep", -1); shallow = Floater("Shallow", 1); rising = Floater("Rising", -1); above = Floater("Above", 3);
            rising.GetComponent<Rigidbody>().velocity = new Vector3(0, 2, 0);
            floating = Make<Floating>("Shuriken", new Vector3(0, 5, 0));
            // This is an 11×11 grid where vertex i sits at x = i % 11, z = i / 11. Vertices 70, 71
            // and 72 lie on row z = 6 at x = 4, 5 and 6, and vertex 120 is the far corner (10, 0,
            // 10).
            water = new Mesh { vertices = Enumerable.Range(0, 121).Select(i => new Vector3(i % 11, 0, i / 11)).ToArray() };
            var surface = Make<WaveSurface>("Water", Vector3.zero, typeof(MeshFilter)).Set("wavingPoints", new List<int>());
            surface.Set("meshFilter", surface.GetComponent<MeshFilter>()).GetComponent<MeshFilter>().sharedMesh = water;
        });
        // The expected lifts fit g × ((floatHeight − y) / floatHeight − bounceDamp × upward
        // speed). Deep at y = -1 gets (2 + 1) / 2 = 1.5, shallow at y = 1 gets 0.5, rising at 2 up
        // gets 1.5 − 0.2 = 1.3, and above at y = 3 gets nothing.
        Near(new Vector3(0, 9.81f * 1.5f, 0), Force(deep));
        Near(new Vector3(0, 9.81f * 0.5f, 0), Force(shallow));
        Near(new Vector3(0, 9.81f * 1.3f, 0), Force(rising));
        Assert.Equal(Vector3.zero, Force(above));
        EngineHost.Step(4);
        float Height(int vertex) => water.vertices[vertex].y;
        // After 4 steps the heights fall off along the row away from vertex 70, and the far corner
        // is still flat. After 1.5 s more it has risen, so the ripple spreads outward.
        Assert.True(Height(70) > Height(71) && Height(71) > Height(72) && Height(72) > 0, string.Join(" ", Height(70), Height(71), Height(72)));
        Assert.Equal(0f, Height(120));
        EngineHost.Run(1.5f);
        Assert.True(Height(120) > 0);
        // The float bobs by 0.05 × sin(time) around y = 5. Being above 5.04 needs sin(time) > 0.8
        // at this point.
        Near(new Vector3(0, 5 + Mathf.Sin(Time.time) * 0.05f, 0), floating.transform.position, 0.001f);
        Assert.True(floating.transform.position.y > 5.04f);
    }

    [Fact]
    public void Drain_TakesTheCandiesThatReachIt_AndSwirlsThemDown_WhileItsSpawnerRefillsThem()
    {
        Drain drain = null;
        Scene(() =>
        {
            // Registering the prefab lets Resources.Load find "Candy", and copies of it are named
            // "Candy(Clone)".
            EngineHost.AddPrefab("Candy", () => new GameObject("Candy", typeof(SphereCollider), typeof(Rigidbody)));
            Make<DrainCandySpawn>("Spawner", Vector3.zero).candyPrefab = Resources.Load<GameObject>("Candy");
            drain = Make<Drain>("Drain", new Vector3(0, -1, 0));
            drain.pivot = drain.transform;
            drain.candiesInMachine = new List<GameObject>();
        });
        // Holding Space for two steps and then pressing the mouse button produces exactly two
        // candies.
        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.Step(2);
        EngineHost.SetKey(KeyCode.Space, false);
        EngineHost.SetMouseButton(0, true);
        EngineHost.Step();
        var candies = GameObject.FindObjectsOfType<Rigidbody>().Where(r => r.gameObject.name == "Candy(Clone)").ToArray();
        Assert.Equal(2, candies.Length);

        var candy = candies[0];
        // The candy is placed one unit beside the drain's pivot, which gives the inward swirl
        // direction asserted below.
        candy.transform.position = new Vector3(1, -1, 0);
        drain.SendMessage("OnTriggerEnter", candy.GetComponent<Collider>());
        // A collider on the drain itself also enters the trigger, but it does not end up in the
        // list.
        drain.SendMessage("OnTriggerEnter", drain.gameObject.AddComponent<SphereCollider>());
        EngineHost.Step();
        Assert.Equal(new[] { candy.gameObject }, drain.candiesInMachine);
        Assert.False(candy.useGravity);
        // The push is 5 along (0, -3, 1) normalised, plus a downward 9.81 added while the candy's
        // own gravity is off.
        Near(5 * new Vector3(0, -3, 1).normalized + new Vector3(0, -9.81f, 0), candy.GetAccumulatedForce());
        drain.SendMessage("OnTriggerExit", candy.GetComponent<Collider>());
        EngineHost.Step();
        Assert.Empty(drain.candiesInMachine);
        Assert.True(candy.useGravity);
        // The candy that never entered the drain gets no force.
        Assert.Equal(Vector3.zero, candies[1].GetAccumulatedForce());
    }
}
