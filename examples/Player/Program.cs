// The start: plays the host's part (what Unity's player does) from the first scene of the build until the
// startup scene is up and the starter released, and on through the loader to the factory screen, printing
// the log.
using System;
using DRATEREX.Starter2;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        using var backend = Backend.BackendServer.Start();
        Scenes.RegisterAll();
        EngineHost.LoadFirstScene();

        var released = false;
        DPStarter.Instance.OnReleaseComplete += () => released = true;

        var reached = EngineHost.RunUntil(() => GameScene.CurrentScene is StarterScene, 60f);
        Console.WriteLine(reached
            ? $"Started: {GameScene.CurrentScene.gameObject.scene.name} is up after {Time.time:F1} s."
            : "The start did not reach the startup scene.");
        reached = reached && EngineHost.RunUntil(() => released && SceneManager.GetActiveScene().name.StartsWith(nameof(SceneType.factoryselect))
            && !SceneLoader.IsLoading() && UnityEngine.Object.FindObjectOfType<SceneLoader>() == null && CandyFactoryIAPListener.IsSetup, 30f);
        Console.WriteLine(reached
            ? $"The starter is released, and the factory screen {SceneManager.GetActiveScene().name} is up with the purchases set up and the loader gone after {Time.time:F1} s."
            : "The start did not reach the factory screen.");
        return reached ? 0 : 1;
    }
}
