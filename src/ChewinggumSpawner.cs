/*
 * Launcher that keeps one spare gum parked at ballPosition and fires it along a CatmullRom path to
 * the floor when the pressing finger lifts. Touches come from the raycast receiver and releases
 * from the global touch sender; only the first finger is tracked until it lifts. After each launch
 * a new spare is requested after delayBetweenSpawns, and the force-field particles emit only while
 * a spare waits.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

[RequireComponent(typeof(DPRaycastReceiver))]
public class ChewinggumSpawner : MonoBehaviour
{
    [SerializeField]
    private Transform waitingPoint;
    [SerializeField]
    private Transform[] pathToFloor;
    [SerializeField]
    new private Animation animation;
    [SerializeField]
    private float pathDuration = 1f;
    [SerializeField]
    private float delayBetweenSpawns = 5f;
    [SerializeField]
    private Transform ballPosition;
    [SerializeField]
    private Transform forceField;
    [SerializeField]
    private ChewinggumIntroAnimation introAnimation;
    [SerializeField]
    private ChewinggumGravitationArea gravitationArea;

    private Vector3[] waypoints;
    private Chewinggum spareGum;
    /// <summary>
    /// A value of -1 means no finger is holding the launcher.
    /// </summary>
    private int fingerID = -1;

    #region Init
    void Awake()
    {
        GetComponent<DPRaycastReceiver>().OnTouch += OnTouch;
        DPTouchEventSender.Instance.OnTouchUp += OnTouchRelease;

        waypoints = new Vector3[pathToFloor.Length];
        for (int i = 0; i < pathToFloor.Length; i++)
        {
            waypoints[i] = pathToFloor[i].position;
        }
    }

    void Start()
    {
        foreach (ParticleSystem system in forceField.GetComponentsInChildren<ParticleSystem>())
        {
            system.Play();
            // Systems run but emit nothing until a spare gum arrives.
            system.enableEmission = false;
        }

        Invoke("GetNewGum", 0.5f);
    }

    void OnDestroy()
    {
        GetComponent<DPRaycastReceiver>().OnTouch -= OnTouch;

        if (DPTouchEventSender.Instance != null)
        {
            // Guarded because the global sender may no longer exist when this object is destroyed.
            DPTouchEventSender.Instance.OnTouchUp -= OnTouchRelease;
        }
    }
    #endregion

    #region Events
    private void OnTouch(DPRaycastHit rayHit)
    {
        if (fingerID < 0)
        {
            fingerID = rayHit.touch.fingerId;
            animation.Play("click");
            foreach (ParticleSystem system in forceField.GetComponentsInChildren<ParticleSystem>())
            {
                system.enableEmission = false;
            }
            ChewinggumSounds.Play("SpringShoot");
        }
    }

    private void OnTouchRelease(DPTouch touch)
    {
        // Releases by any other finger are ignored.
        if (touch.fingerId == fingerID)
        {
            animation.Play("eject");
            SpawnGum();
            fingerID = -1;
            ChewinggumSounds.Play("SpringShoot");
        }
    }
    #endregion

    #region Internal
    void SpawnGum()
    {
        if (spareGum)
        {
            Chewinggum gumToSpawn = spareGum;
            // Detached from ballPosition and kept busy until the path tween ends; the finish
            // magnet and rail paths skip busy gums.
            gumToSpawn.MyTransform.parent = null;
            gumToSpawn.EnablePhysics();
            gumToSpawn.SetBusy(true);

            gumToSpawn.MyTransform.DOPath(waypoints, pathDuration, PathType.CatmullRom)
                .SetEase(Ease.Linear)
                .OnComplete(()=> { gumToSpawn.SetBusy(false); });

            gumToSpawn.StartTimer();
            gravitationArea.AddGumToTheArea(gumToSpawn.MyRigidbody);
            // Locks vertical motion; ChewinggumFinishRail clears this constraint at the end.
            gumToSpawn.MyRigidbody.constraints = RigidbodyConstraints.FreezePositionY;
            spareGum = null;

            introAnimation.Stop();

            // A new spare is requested only after a launch, so at most one spare waits at a time.
            Invoke("GetNewGum", delayBetweenSpawns);
        }
    }

    void GetNewGum()
    {
        // Random orientation of -90 to 90 degrees per axis; if CandyManager returns nothing,
        // spareGum stays null and releases launch nothing.
        spareGum = CandyManager.Spawn(waitingPoint.position,
                Quaternion.Euler(new Vector3(Random.Range(-90f, 90f), Random.Range(-90f, 90f), Random.Range(-90f, 90f)))) as Chewinggum;
        
        if (spareGum)
        {
            // The original scale is kept so the gum can grow from zero back to it over 1 s.
            Vector3 scale = spareGum.MyTransform.localScale;
            spareGum.MyTransform.parent = ballPosition;
            spareGum.DisablePhysics();
            spareGum.MyTransform.localScale = Vector3.zero;
            spareGum.MyTransform.DOScale(scale, 1f);

            foreach (ParticleSystem system in forceField.GetComponentsInChildren<ParticleSystem>())
            {
                system.enableEmission = true;

            }
        }
    }
    #endregion

}
