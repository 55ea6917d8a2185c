/*
 * Lets the player drag a cork onto the tub's drain and reports when it is seated. Start subscribes
 * to the drag component's events. Starting a drag stops the guide wiggle and turns on the
 * CorkDetector collider. Releasing with the touch ray over that collider tweens the cork onto it,
 * locks it and raises corkOnTube. Enable and Reset switch dragging on and off between rounds, and
 * PlayGuideAni makes Update replay a wiggle animation until the next drag starts.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

public class BathTubCork : MonoBehaviour {
  
  public delegate void CorkOnTubeHandler();
  public event CorkOnTubeHandler corkOnTube;
  
  [SerializeField] private SphereCollider CorkDetector;
  private DPDragOnPlane drag;
  private Transform thisTransform;
  /// <summary>
  /// Local position captured in Start; Reset puts the cork back here.
  /// </summary>
  private Vector3 localPosition;
  

  // Use this for initialization
  void Start () {
    thisTransform = this.GetComponent<Transform>();
    localPosition = thisTransform.localPosition;

    drag = this.GetComponent<DPDragOnPlane>();
    animator = GetComponent<Animator>();
    if (drag != null) {
      drag.OnDragStart += HandleOnDragStart;
      drag.OnDragStop += HandleOnDragStop;
      drag.OnDragStopByScript += HandleOnDragStopByScript;
    }
  }

  void HandleOnDragStopByScript(ZenvoRix.DPDrag drag) {
    thisTransform.DOKill(true);
    CorkDetector.enabled = false;
    MyCollider.enabled = false;
  }
  
  private bool isPlayGuideAni;
  private float playGuideAniStartTime;
  private Animator animator;
  void Update() {
    if (isPlayGuideAni) {
      // Replays every 2 s: if PlayGuideAni is called at t=10, the wiggle plays on the first frame
      // after t=12 and again after t=14.
      if (Time.time - playGuideAniStartTime > 2f) {
        animator.Play("CorkWiggle");
        playGuideAniStartTime = Time.time;
      }
    }
  }
  
  void HandleOnDragStop(ZenvoRix.DPDrag drag) {
    if (isRayCastHitDetetor()) {
      MoveCorkToTube();
    }
    else {
      CorkDetector.enabled = false;
    }
  }
  
  void HandleOnDragStart(ZenvoRix.DPDrag drag) {
    StopGuideAni();
    WinegumScene.Instance.winegumSoundPlayer.Play("CorkSelect");
    CorkDetector.enabled = true;
  }

  public void Enable() {
    drag.RefreshDragPlane();
    drag.enabled = true;
    drag.Enable();
    MyCollider.enabled = true;
  }

  public void PlayGuideAni() {
    if (!isPlayGuideAni) {
      isPlayGuideAni = true;
      playGuideAniStartTime = Time.time;
    }
  }
  
  public void StopGuideAni() {
    isPlayGuideAni = false;
  }
  
  public void Reset() {
    MyCollider.enabled = false;
    drag.enabled = false;
    thisTransform.localPosition = localPosition;
  }
  
  private Collider _collider;
  public Collider MyCollider {
    get {
      if (_collider == null) {
        _collider = GetComponent<Collider>();
      }
      return _collider;
    }
  }


  /// <summary>
  /// Tests the current touch ray against CorkDetector alone, so other colliders in front of it
  /// cannot block the drop.
  /// </summary>
  bool isRayCastHitDetetor() {
    Ray ray = Camera.main.ScreenPointToRay(drag.currentTouch.touchPosition);
    RaycastHit hit;
    if (CorkDetector.Raycast(ray, out hit, 1000f)) {
      return true;
    }
    return false;
  }

  void MoveCorkToTube() {
    drag.enabled = false;
    // Dragging is disabled first so the cork can't be grabbed during the 0.5 s move; both
    // colliders go off only once it has arrived.
    GetComponent<Transform>().DOMove(CorkDetector.GetComponent<Transform>().position, 0.5f).OnComplete(delegate() {
      MyCollider.enabled = false;
      CorkDetector.enabled = false;
      if (corkOnTube != null) {
        corkOnTube();
      }
    });
  }


}
