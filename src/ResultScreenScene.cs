/*
 * Runs the result scene, where the prepared candies drop onto a table and animals eat them. Start
 * gathers the child components, prepares the candy list and hooks up the destroy planes, camera
 * and animals. Without the Halloween event, placement starts at once; with it, placement waits for
 * PutCandy. Update then drops the candies in order into free entry points every 0.2 s, advancing
 * candyIndex. When no live candy remains and no animal is eating, the panda and animals say
 * goodbye and the scene loads factory select. Instance is a static singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvoRix;
using DRATEREX.Base.TestMode;

public class ResultScreenScene : GameScene
{
    public static ResultScreenScene Instance { get; private set; }

    [SerializeField]
    SoundPlayer soundPlayer;

    [SerializeField]
    SoundPlayer musicPlayer;

    [SerializeField]
    float putCandyDelay = 2f;

    public SoundPlayer ResultSceneSoundPlayer { get { return soundPlayer; } }

    CandyEntryPoint[] entryPoints;
    CandyPrepare candyPrepare;
    List<Candy> candies;

    int candyIndex = 0;

    CameraInResultScreen cameraControll;
    PandaInFeedingScreen panda;
    AnimalHelper animalHelper;

    bool isAbleToPut = false;
    protected override void Awake()
    {
        base.Awake();

        // Only the first instance is kept, and OnDestroy clears Instance only when it points at
        // this object.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    protected override void Start()
    {
        base.Start();

        DPRaycaster.detectMove = true;

        candyPrepare = GetComponentInChildren<CandyPrepare>();
        candies = candyPrepare.PrepareCandies();
        entryPoints = GetComponentsInChildren<CandyEntryPoint>();
        cameraControll = GetComponentInChildren<CameraInResultScreen>();
        cameraControll.OnCameraReachTable += HandleOnCameraReachTable;
        panda = GetComponentInChildren<PandaInFeedingScreen>();

        var destroyPlanes = GetComponentsInChildren<CandyDestroyPlane>();
        foreach (CandyDestroyPlane plane in destroyPlanes)
        {
            plane.OnCandyDestroy += HandleOnCandyDestroy;
        }

        ResultSceneSoundPlayer.Play("shopbackground");

        InitializeAnimals();
        Invoke("AnimalLookAtCandy", 1f);

        if (DPRemoteSettings.IsHalloweenEventEnabled)
        {
            isAbleToPut = false;
        }
        else
        {
            isAbleToPut = true;
            // Outside the Halloween event, the first candy drops after 0.2 s instead of the
            // serialized delay.
            putCandyDelay = 0.2f;
        }
    }

    void HandleOnCameraReachTable()
    {
        panda.PlayWelcomeAni();
    }

    void HandleOnCandyDestroy(Candy candy)
    {
        if (candies.Contains(candy))
        {
            // Keeps candyIndex on the same next unplaced candy. With [A,B,C,D] and candyIndex 2 (C
            // next), destroying A gives [B,C,D] with candyIndex 1, which is still C.
            if (candies.IndexOf(candy) < candyIndex) candyIndex--;
            candies.Remove(candy);
        }

        // The end check runs even when the destroyed candy was not in the list.
        CheckSceneEnd();
    }

    void InitializeAnimals()
    {
        animalHelper = GetComponentInChildren<AnimalHelper>();
        animalHelper.InitializeAnimals();
        animalHelper.OnAnimalEatFinish += CheckSceneEnd;
        animalHelper.OnAnimalGetCandyIntoBasket += CheckSceneEnd;
    }

    void AnimalLookAtCandy()
    {
        animalHelper.LookAtCandy();
    }

    void CheckSceneEnd()
    {
        // GetRemainingCandy skips destroyed entries, so only live candies are counted.
        if (GetRemainingCandy().Count <= 0
            && animalHelper.IsAnimalEating() == false)
        {
            panda.PlayGoodByeAni();
            animalHelper.SayByeAndRunAway();

            // The scene closes 0.3 s later with the Halloween event on, and 5 s later otherwise.
            float sceneEndTime = DPRemoteSettings.IsHalloweenEventEnabled ? 0.3f : 5f;
            Invoke("SceneEnd", sceneEndTime);
        }
    }

    void Update()
    {
        if (isAbleToPut == true && candies != null && candyIndex < candies.Count)
        {
            // The delay counts down by frame time. Once it reaches zero, entry points are scanned
            // in order and the first free one is used. If none is free, the delay stays at or
            // below zero and the scan retries next frame.
            if (putCandyDelay <= 0)
            {
                foreach (CandyEntryPoint point in entryPoints)
                {
                    if (point.IsEntryPointFree() == true)
                    {
                        InitializeCandy(candies[candyIndex], point.transform.position);
                        candyIndex++;
                        point.UseEntryPoint();

                        putCandyDelay = 0.2f;
                        break;
                    }
                }
            }
            else
            {
                putCandyDelay -= Time.deltaTime;
            }
        }
    }

    public void PutCandy()
    {
        cameraControll.MoveToStartPos();

        isAbleToPut = true;
    }

    void InitializeCandy(Candy candy, Vector3 position)
    {
        // Moves the candy to the entry point and switches its rigidbody to gravity from rest, so
        // it falls instead of keeping any earlier velocity.
        candy.MyTransform.position = position;

        candy.MyRigidbody.isKinematic = false;
        candy.MyRigidbody.useGravity = true;
        candy.MyRigidbody.velocity = Vector3.zero;

        var concreteCandy = candy.GetComponent<CandyInResultScreen>();
        concreteCandy.StartDetectScale();
        concreteCandy.OnCandyOnPanda += HandleOnCandyOnPanda;
        concreteCandy.OnCandyEaten += HandleOnCandyEaten;

        cameraControll.AddCandyToFollow(candy);
    }

    /// <summary>
    /// Get a random candy in scene for animal to eat
    /// </summary>
    /// <returns>A random candy. If there is no candy, null will be returned.</returns>
    public Candy GetRandomCandy()
    {
        Candy targetCandy = null;

        List<Candy> remainingCandy = GetRemainingCandy();
        if (remainingCandy.Count > 0)
        {
            // The integer Range excludes its maximum, so any index from 0 to Count-1 can be
            // picked.
            targetCandy = remainingCandy[UnityEngine.Random.Range(0, remainingCandy.Count)];
        }

        return targetCandy;
    }

    public void HidePandaWithDelay()
    {
        Invoke("HidePanda", 1f);
    }

    void HidePanda()
    {
        panda.HidePanda();
    }

    List<Candy> GetRemainingCandy()
    {
        List<Candy> remainingCandy = new List<Candy>();

        foreach (Candy candy in candies)
        {
            if (candy != null)
            {
                remainingCandy.Add(candy);
            }
        }

        return remainingCandy;
    }

    void HandleOnCandyEaten(CandyInResultScreen candy)
    {
        // The animals stop following the finger once at most one live candy is left.
        if (GetRemainingCandy().Count <= 1)
        {
            animalHelper.StopLookAtCandy();
        }
    }

    void HandleOnCandyOnPanda(CandyInResultScreen candy)
    {
        panda.PlayRefuseAni();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Clears the CandyManager static candy list when the scene object is destroyed.
        CandyManager.CleanCandyList();

        if (Instance == this)
        {
            Instance = null;
        }
    }

    void SceneEnd()
    {
        SceneLoader.LoadScene(SceneType.factoryselect);
    }
}
