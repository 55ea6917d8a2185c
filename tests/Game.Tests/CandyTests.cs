/*
 * Checks the candy registry's pool and lookups, and the mouse's walk along its paths, in scenes
 * built in code on the TouchTest base. CandyScene lays a drag plane and a row of candies two units
 * apart, each draggable on that plane, and keeps them in candies in creation order, the order in
 * which the pool hands them out. MouseScene builds a start path ending at the origin that forks
 * into a branch to (4,0,0) and an escape to (0,-4,0), and records the mouse controller's events in
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZenvoRix;

public class CandyTests : TouchTest
{
    private readonly List<Candy> candies = new List<Candy>();
    private MouseControll control;
    private MouseAni mouse;

    private void CandyScene(int count) => Scene(() =>
    {
        var plane = Make<DPPlaneController>("DragPlane", Vector3.zero);
        plane.plane = plane.transform;
        for (int i = 0; i < count; i++)
        {
            var candy = Make<Candy>("Candy" + i, new Vector3(i * 2, 0, 0), typeof(BoxCollider));
            candy.gameObject.AddComponent<DPDragOnPlane>().planeController = plane;
            candies.Add(candy);
        }
    });

    [Fact]
    public void CandyRegistry_SpawnsFromThePool_CountsFinds_AndKeepsCustomisedCandiesAcrossALoad()
    {
        CandyScene(3);
        EngineHost.AddScene("Result", () => { });
        // Candies placed in the scene start hidden, as the pool's free stock.
        Assert.All(candies, c => Assert.False(c.gameObject.activeSelf));

        var first = CandyManager.Spawn(new Vector3(1, 2, 0), Quaternion.identity);
        var second = CandyManager.Spawn(new Vector3(5, 0, 0), Quaternion.identity);
        Assert.Equal(new[] { candies[0], candies[1] }, new[] { first, second });
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal(new Vector3(1, 2, 0), first.transform.position);
        Assert.Equal(2, CandyManager.GetNumberOfActiveCandies());
        Assert.Equal(new[] { first, second }, CandyManager.GetAllActiveCandies());
        Assert.Same(second, CandyManager.GetClosestCandy(new Vector3(5.2f, 0, 0)));
        // From (4,0,0), second lies 1 away and first √(9+4) ≈ 3.6 away.
        Assert.Same(second, CandyManager.GetClosestCandy(candies[2].transform.position)); // not the hidden one there
        Assert.Equal(TasteType.Sweet, first.GetTaste());

        first.SetTaste(TasteType.Sour);
        // Registering a customised candy strips its drag component and keeps it through the load,
        // while the other candies go with the scene.
        CandyManager.AddCustomisedCandy(first);
        Assert.Null(first.GetComponent<DPDragOnPlane>());
        SceneManager.LoadScene("Result");
        EngineHost.Step();
        Assert.True(first != null && second == null && candies[2] == null);
        Assert.Equal(new[] { first }, CandyManager.GetAllCustomisedCandies());
        Assert.Equal(TasteType.Sour, first.GetTaste());
        Assert.Equal(1, CandyManager.GetNumberOfActiveCandies());

        // Cleaning destroys the kept candies and empties both counts.
        CandyManager.CleanCandyList();
        Assert.True(first == null);
        Assert.Empty(CandyManager.GetAllCustomisedCandies());
        Assert.Equal(0, CandyManager.GetNumberOfActiveCandies());
    }

    [Fact]
    public void CandyRegistry_AnEmptyPoolSpawnsNothing_AndCandiesSortByDistance()
    {
        CandyScene(2);
        CandyManager.Spawn(Vector3.zero, Quaternion.identity);
        CandyManager.Spawn(new Vector3(3, 0, 0), Quaternion.identity);
        // Both pooled candies are out, so a third spawn gives null and logs instead.
        Assert.Null(CandyManager.Spawn(Vector3.one, Quaternion.identity));
        Assert.True(Logged("You don't have any candy in the scene"));
        // From (2,0,0), candies[1] at (3,0,0) lies 1 away and candies[0] at the origin 2 away, so
        // the pairs come nearest first.
        Assert.Equal(new[] { candies[1], candies[0] }, CandyManager.GetClosestCandies(new Vector3(2, 0, 0)).Select(p => p.Value));
    }

    private void MouseScene()
    {
        Scene(() =>
        {
            MousePath Path(string name, params Vector3[] points) => new GameObject(name).AddComponent<MousePath>()
                .Set("points", points.Select(p => { var t = new GameObject("Point").transform; t.position = p; return t; }).ToArray())
                .Set("Branches", new MousePath[0]).Set("EscapePath", new MousePath[0]);
            var start = Path("Start", new Vector3(-4, 0, 0), Vector3.zero)
                .Set("Branches", new[] { Path("Branch", Vector3.zero, new Vector3(4, 0, 0)) })
                .Set("EscapePath", new[] { Path("Escape", Vector3.zero, new Vector3(0, -4, 0)) });
            mouse = Make<MouseAni>("Mouse", Vector3.zero, typeof(BoxCollider), typeof(DPRaycastReceiver), typeof(Animator));
            mouse.GetComponent<Animator>().runtimeAnimatorController = EngineHost.CreateAnimatorController("idle", ("run", "RunToIdle", "idle"));
            control = new GameObject("MouseControll").AddComponent<MouseControll>().Set("mouse", mouse).Set("startPath", new[] { start });
        });
        control.mouseRunStart += () => events.Add("run");
        control.mouseStandIdle += () => events.Add("idle");
        control.mouseJumpScared += () => events.Add("scared");
        control.mouseMoveFinished += () => events.Add("finished");
        // Events are subscribed before the walk starts, so the first run is recorded.
        control.PlayMouseAnimation();
    }

    private bool InState(string state) => mouse.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

    [Fact]
    public void Mouse_RunsItsPath_IdlesUntouchable_ThenJumpsScaredWhenTappedAndEscapes()
    {
        MouseScene();
        EngineHost.Run(1f);
        Assert.InRange(mouse.transform.position.x, -3f, -1f);
        Assert.True(InState("run"));
        // A tap while the mouse runs changes nothing: the event list still begins run, idle.
        Touch(TouchPhase.Began, mouse.transform.position);
        Touch(TouchPhase.Ended, mouse.transform.position);
        Assert.True(EngineHost.RunUntil(() => events.Contains("idle"), 2f));
        EngineHost.Step();
        Near(Vector3.zero, mouse.transform.position);
        Assert.True(InState("idle"));

        Touch(TouchPhase.Began, Vector3.zero);
        Touch(TouchPhase.Ended, Vector3.zero);
        Assert.True(InState("jumpscared"));
        // Seven seconds, past the six after which an untouched mouse branches, and it still stands
        // at the origin; only the clip's end message sends it down the escape path.
        EngineHost.Run(7f);
        Near(Vector3.zero, mouse.transform.position);
        mouse.SendMessage("MouseScaredAniFinished");
        EngineHost.Run(1.1f);
        Near(new Vector3(0, -4, 0), mouse.transform.position);
        Assert.Equal(new[] { "run", "idle", "scared", "run", "finished", "idle" }, events);
    }

    [Fact]
    public void Mouse_Untouched_TakesABranchSixSecondsAfterStopping()
    {
        MouseScene();
        Assert.True(EngineHost.RunUntil(() => events.Contains("idle"), 3f));
        // Still at the origin 5.8 s after stopping, at the branch's end 2.5 s later.
        EngineHost.Run(5.8f);
        Near(Vector3.zero, mouse.transform.position);
        EngineHost.Run(2.5f);
        Near(new Vector3(4, 0, 0), mouse.transform.position);
        Assert.Equal(new[] { "run", "idle", "run", "finished", "idle" }, events);
    }
}
