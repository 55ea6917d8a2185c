using UnityEngine;

/// <summary>
/// The root of a game scene. The scene loader tells the current scene when its load sequence is complete
/// and when the loading screen has animated out.
/// </summary>
public abstract class GameScene : MonoBehaviour
{
    public static GameScene CurrentScene { get; private set; }

    public static bool backFromCP;

    protected virtual void Awake()
    {
        CurrentScene = this;
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
        if (CurrentScene == this)
        {
            CurrentScene = null;
        }
    }

    public virtual void SceneLoaded()
    {
    }

    public virtual void LoadingScreenAnimatedOut()
    {
        CandyFactoryUI.ShowWholeButton();
    }
}
