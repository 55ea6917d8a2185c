using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZenvoRix;

/// <summary>The chocolate machine, in the example's scene seen from above: a finger taps and drags on the screen.</summary>
public class ChocolateTests : EngineTest
{
    private Camera cam;

    public ChocolateTests() { DPRaycaster.detectMove = false; }

    private void Load()
    {
        Scenes.RegisterAll();
        SceneManager.LoadScene(nameof(SceneType.chocolate));
        EngineHost.Step();
        cam = Camera.main;
    }

    private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    private static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);

    private void Touch(TouchPhase phase, Vector3 world, int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.SetTouches(new Touch { fingerId = 0, phase = phase, position = cam.WorldToScreenPoint(world) });
            EngineHost.Step();
        }
    }

    private void Tap(string name)
    {
        var position = GameObject.Find(name).transform.position;
        Touch(TouchPhase.Began, position);
        Touch(TouchPhase.Ended, position);
    }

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
        chocolate.MyTransform.position = new Vector3(4f, 0.5f, -5f);
        Find<ChocolateConveyorChecker>("PipeChecker").SendMessage("OnTriggerEnter", chocolate.MyCollider);
        Tap("PipeButton");
        EngineHost.Run(3f);
        return chocolate;
    }

    private static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f) =>
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, was {actual}");

    [Fact]
    public void Spawn_TheCentreButtonPutsAChocolateOnTheConveyor_AtMostSix_AndGreysAtSix()
    {
        Load();
        var button = Find<ChocolateButton>("SpawnButton");
        var onConveyor = GameObject.Find("PointOnTheConveyor").transform.position;
        for (int i = 0; i < 6; i++) Spawn();
        Assert.Equal(6, CandyManager.GetAllActiveCandies().Count);
        Assert.All(CandyManager.GetAllActiveCandies(), c => Near(onConveyor, c.MyTransform.position));
        Assert.Same(Field<Texture>(button.GetComponent<ChocolateSpawnButton>(), "inactiveTexture"), button.GetComponent<MeshRenderer>().material.mainTexture);
        Assert.False(button.IsBlinking());

        Spawn();
        Assert.Equal(6, CandyManager.GetNumberOfActiveCandies());
    }

    [Fact]
    public void Conveyor_ABeltDrivesTheChocolatesOnIt_UntilTheyLeaveIt()
    {
        Load();
        var chocolate = Spawn();
        var belt = Find<Conveyor>("Conveyor");
        belt.SendMessage("OnTriggerEnter", chocolate.MyCollider);
        Find<ChocolateConveyorFloor>("ConveyorFloor").SendMessage("OnCollisionEnter", new Collision { collider = chocolate.MyCollider });
        EngineHost.Run(1f);
        Near(Vector3.right, chocolate.MyRigidbody.velocity);
        Assert.True(Find<Renderer>("ConveyorFloor").material.mainTextureOffset.x > 0.9f);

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
        Tap("SwitchButton");
        Assert.NotSame(before, arm.GetEnabledHead());
        Assert.Single(arm.GetComponentsInChildren<ChocolateMachineHead>(), h => h.isEnabled);
    }
}
