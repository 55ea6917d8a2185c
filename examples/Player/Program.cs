// The start: plays the host's part (what Unity's player does) from the first scene of the build until the
// startup scene is up and the starter released, printing the log.
using System;
using DRATEREX.Starter2;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        using var backend = Backend.BackendServer.Start();
        Scenes.RegisterAll();
        EngineHost.LoadFirstScene();

        var released = false;
        DPStarter.Instance.OnReleaseComplete += () => released = true;

        var reached = EngineHost.RunUntil(() => released && GameScene.CurrentScene is StarterScene, 60f);
        Console.WriteLine(reached
            ? $"Started: {GameScene.CurrentScene.gameObject.scene.name} is up and the starter released after {Time.time:F1} s."
            : "The start did not reach the startup scene.");
        return reached ? 0 : 1;
    }
}
