using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class SceneLoader : MonoBehaviour
{
    public delegate void EventHandler(SceneLoader loader);
    public delegate bool ExternalLoadCompleteCheck();

    private enum State
    {
        AnimatingIn,            //	In this state the animation for the loader playing
        LoadingEmpty,           //	In this state the empty scene is loaded to reset everything
        LoadingScene,           //	In this state the actual scene is loaded
        LoadingAtlases,         //	In this state the atlases of the scene are loaded one by one
        LoadingAdditional,      //	In this state any additional scenes or assets are loaded
        UnloadingResources,
        AnimatingOut,
    }

    public static string loadingSceneName = SceneType.sceneLoader.ToString();

    private State state;
    private static string nextScene;
    private static float progress = 0.0f;
    private static bool loading;
    
    private tk2dTextureLoader atlasLoader;

    private List <AudioVolumeControl> musics;

    public static EventHandler OnStartLoadSequence;        //  Called at the very beginning and allows for preloading of any asset - minimize use of this since it adds to time between each new scene load.
    public static EventHandler OnLoadAnimationInComplete;   //  Called after the loader is fully animated in and allows for any blocking changes to be made such as deactivating the growing trees. At this event it may take some time.
    public static EventHandler OnLoadAdditionalScenes;      //  Called after the main scene has loaded but before the atlases have started loading. Every scene needs to either use this or the loader itself to find their additional scenes such as UI. This function has to supply production references to the scenes and might take time as it loads these. Prefab version will not work.
    public static EventHandler OnLoadSequenceComplete;      //  Called when all needed assets are preloaded and it's time for the loader to go out and reveal the scene. This is the mirrored call to OnLoadAnimationInComplete but since it is called before the animation out this can be a good and safe place to show objects that were deactivated in OnLoadAnimationInComplete.
    public static EventHandler OnLoadAnimationOutComplete;  //  Called after the loader has fully animated out. This can be a good place to start timed events.
    public static ExternalLoadCompleteCheck externalLoadCompleteCheck;

    private AsyncOperation loadingSceneTask;
    private AsyncOperation unloadingResourcesTask;

    public static void LoadScene (SceneType sceneType)
    {
        if (DPRemoteSettings.IsHalloweenEventEnabled == true)
        {
            if(sceneType.Equals(SceneType.factoryselect) || sceneType.Equals(SceneType.resultscreen))
            {
                LoadScene(sceneType.ToString()+ "Halloween");
                return;
            }
        }

        LoadScene(sceneType.ToString());
    }

    
    public static void LoadScene (string sceneName)
    {
        if (loading == true)
        {
            return;
        }

        nextScene = sceneName;
        loading = true;
        progress = 0.0f;

        CandyFactoryUI.HideButton();
        Application.LoadLevelAdditiveAsync(loadingSceneName);
    }
    
    void Start ()
    {
        Debug.Log("Start loader");
        
        if (OnStartLoadSequence != null)
        {
            OnStartLoadSequence(this);
        }
        
        DontDestroyOnLoad(gameObject);
        
        state = State.AnimatingIn;
        GetComponent<Animation>().Play();
        GetComponent<Animation>().Sample();
    }
    
    void OnAnimatedIn ()
    {
        DOTween.KillAll(false);
        System.GC.Collect();
        AnimationHelper.SetPlaySpeed(GetComponent<Animation>(), 0.0f);
        
        state = State.LoadingEmpty;

        MusicManager.StartMusicFor(nextScene);
        
        if (OnLoadAnimationInComplete != null)
        {
            OnLoadAnimationInComplete(this);
        }
        
        Application.LoadLevel(SceneType.empty.ToString());
    }


    void OnAnimatedOut ()
    {
        loading = false;
        
        if (OnLoadAnimationOutComplete != null)
        {
            OnLoadAnimationOutComplete(this);
        }
        
        if (GameScene.CurrentScene != null)
        {
            GameScene.CurrentScene.LoadingScreenAnimatedOut();
        }
        
        Destroy(this.gameObject);
    }
    
    void Update () 
    {
        switch (state)
        {
            case State.LoadingEmpty :                LoadingEmptyUpdate();                 break;
            case State.LoadingScene :                LoadingSceneUpdate();                 break;
            case State.LoadingAdditional :           LoadingAdditionalUpdate();            break;
            case State.LoadingAtlases :              LoadingAtlasesUpdate();               break;
            case State.UnloadingResources :          UnloadingResourcesUpdate();           break;
        }
    }
    
    void LoadingEmptyUpdate ()
    {
        if (Application.isLoadingLevel == false)
        {
            state = State.LoadingScene;
        }
    }
    
    void LoadingSceneUpdate ()
    {
        if (loadingSceneTask == null)
        {
            loadingSceneTask = Application.LoadLevelAsync(nextScene);
        }
        
        if (loadingSceneTask.isDone == false)
        {
            progress = loadingSceneTask.progress;
        }
        else
        {
            loadingSceneTask = null;
            state = State.LoadingAdditional;
            if (OnLoadAdditionalScenes != null)
            {
                OnLoadAdditionalScenes(this);
            }
        }
    }
    
    void LoadingAdditionalUpdate ()
    {
        state = State.LoadingAtlases;
    }
    
    void LoadingAtlasesUpdate ()
    {
        if (atlasLoader == null)
        {
            atlasLoader = FindObjectOfType(typeof(tk2dTextureLoader)) as tk2dTextureLoader;
            
            if (atlasLoader == null)
            {
                state = State.UnloadingResources;
                
            }
        }
        else
        {
            tk2dTextureLoader[] atlasLoadersArr = FindObjectsOfType(typeof(tk2dTextureLoader)) as tk2dTextureLoader[];
            
            bool done = true;
            for (int i = 0; i < atlasLoadersArr.Length; i++)
            {
                if (atlasLoadersArr[i].isDoneLoading() == false)
                {
                    done = false;
                }
            }
            
            if (done == true && externalLoadCompleteCheck != null)
            {
                done = externalLoadCompleteCheck();
            }
            
            if (done == true)
            {
                state = State.AnimatingOut;
                StartAnimateOut();
            }
        }
    }
    
    void UnloadingResourcesUpdate ()
    {
        if (unloadingResourcesTask == null)
        {
            unloadingResourcesTask = Resources.UnloadUnusedAssets();
        }
        else if (unloadingResourcesTask.isDone == true)
        {
            unloadingResourcesTask = null;
            state = State.AnimatingOut;
            StartAnimateOut();
        }
    }
    
    void StartAnimateOut ()
    {
        AnimationHelper.SetPlaySpeed(GetComponent<Animation>(), 1.0f);
        
        if (OnLoadSequenceComplete != null)
        {
            OnLoadSequenceComplete(this);
        }
        
        if (GameScene.CurrentScene != null)
        {
            GameScene.CurrentScene.SceneLoaded();
        }
    }
    
    public static bool IsLoading ()
    {
        return loading;
    }
    
    public static float CheckProgress ()
    {
        if (loading == true)
        {
            return progress;
        }
        
        return -1.0f;
    }
    
    public static string GetLoadingScene ()
    {
        return nextScene;
    }

}
