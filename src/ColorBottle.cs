/*
 * Drives one dye bottle on the machine's shelf through drag, pour and drop. While the bottle is
 * held, FixedUpdate checks whether the touch ray is over the pool detector. Entering tilts the
 * bottle and, once tilted, starts the flow and raises OnColorIn; leaving tilts it back and raises
 * OnColorOut. Releasing over the pool lets it fall in and float, raises OnBottleInPool, then sinks
 * and respawns it via Invoke; releasing elsewhere tweens it back to the shelf. The isMachineOut
 * flag stops delayed callbacks from re-enabling the bottle, and Reset restores the start state.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

public class ColorBottle : MonoBehaviour {
  
  public delegate void OnBottleDragHandler(Color c, ColorBottle bottle);
  
  public event OnBottleDragHandler OnColorIn;
  public event OnBottleDragHandler OnColorOut;
  public event OnBottleDragHandler OnBottleInPool;
  
  public Color color;
  
  [SerializeField] private Collider bottleReleaseOnPoolDetector;
  [SerializeField] private ParticleSystem flow;
  [SerializeField] private ParticleSystem bubble;
  [SerializeField] private Transform waterComesOutPoint;
  
  private DPRaycastReceiver touch;
  private DPDragOnPlane drag;
  private Rigidbody rigidbody;
  private Transform _transform;
  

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
  /// Set when the slide-in finishes; the target for the return tween and the respawn.
  /// </summary>
  private Vector3 positionOnShelf;
  /// <summary>
  /// Start position above the shelf; Reset returns here so SlideInFromTop can animate Y down again.
  /// </summary>
  private Vector3 positionBeforeSlideIn;

  // Use this for initialization
  void Start() {
    drag = GetComponent<DPDragOnPlane>();
    touch = GetComponent<DPRaycastReceiver>();
    
    positionBeforeSlideIn = MyTransform.localPosition;
    rigidbody = GetComponent<Rigidbody>();
    cog = GetComponentInChildren<Cog>();

    if (drag != null) {
      drag.OnDragStart += HandleOnDragStart;
      drag.OnDragStop += HandleOnDragEnd;
      drag.OnDragStopByScript += HandleOnDragStopByScript;
    }
  }

  bool isRotated;
  bool isCogRemoved;
  Cog cog;
  

  bool isMachineOut;
  void FixedUpdate() {
    // isReleased starts true, so nothing happens until a drag begins.
    if (!isReleased && drag.currentTouch != null) {
      Ray ray = Camera.main.ScreenPointToRay(drag.currentTouch.touchPosition);
      RaycastHit hit;
      if (bottleReleaseOnPoolDetector.enabled && bottleReleaseOnPoolDetector.Raycast(ray, out hit, 200f)) {
        // The tilt starts once per pass over the pool; the cog pops out only the first time the
        // bottle is tilted.
        if (!isRotated) {
          isRotated = true;
          if (!isCogRemoved) {
            cog.PopOutFromBottle();
            isCogRemoved = true;
          }
          transform.DOLocalRotate(new Vector3(0f, 0f, -60f), 1f).OnComplete(() => {
            // Re-checked after the 1 s tilt because the bottle may have been released or moved off
            // the pool meanwhile.
            if (!isReleased && isRotated) {
              PlayFlowParticles();
              if (OnColorIn != null) {
                OnColorIn(color, this);
              }
            }
          });
        }
      }
      else {
        // RotateBack acts only when tilted, so OnColorOut can fire even when the tilt was undone
        // before OnColorIn was raised.
        RotateBack();
      }
    }
  }

  bool isReleased = true;
  void HandleOnDragStart(DPDrag drag) {
    isReleased = false;
    WinegumScene.Instance.winegumSoundPlayer.Play("GlassButtonSelect");
  }

  void HandleOnTouching(DPRaycastHit touch) {
    
  }

  public void SlideInFromTop(float delayTime, Transform toHeight) {
    MyTransform.DOLocalMoveY(toHeight.localPosition.y, 1f).SetDelay(delayTime).SetEase(Ease.OutCubic).OnComplete(delegate() {
      WinegumScene.Instance.winegumSoundPlayer.Play("GlassBottleAppear");
      if (!isMachineOut) {
        Enable();
        positionOnShelf = MyTransform.localPosition;
      }
    }
    );
  }

  public void Enable() {
    MyCollider.enabled = true;
    drag.RefreshDragPlane();
    drag.enabled = true;
    drag.Enable();
  }

  public void SetIsMachineOut() {
    isMachineOut = true;
    // Finishes the running tweens on this transform; with the flag already set, a finished
    // slide-in skips Enable.
    MyTransform.DOKill(true);
  }

  public void Reset() {
    // Cancels any pending RemoveCog, Sink and Replace calls left from an earlier drop.
    CancelInvoke();
    isMachineOut = false;
    isReleased = true;
    rigidbody.useGravity = false;
    rigidbody.isKinematic = true;
    MyTransform.localRotation = Quaternion.Euler(Vector3.zero);
    MyTransform.localPosition = positionBeforeSlideIn;
    MyCollider.enabled = false;
    drag.enabled = false;
    cog.PutBackToBottle();
    isCogRemoved = false;
  }

  void HandleOnDragStopByScript(ZenvoRix.DPDrag drag) {
    drag.enabled = false;
    MyCollider.enabled = false;
    CancelInvoke();
    isReleased = true;
    MyTransform.DOKill(true);
    // Raises OnColorOut and stops the flow without tweening the rotation back.
    if (isRotated) {
      isRotated = false;
      if (OnColorOut != null) {
        OnColorOut(color, this);
      }
      StopFlowParticles();
    }
  }

  void HandleOnDragEnd(DPDrag drag) {
    isReleased = true;
    Ray ray = Camera.main.ScreenPointToRay(GetComponent<DPDragOnPlane>().currentTouch.touchPosition);
    RaycastHit hit;
    if (bottleReleaseOnPoolDetector.enabled && bottleReleaseOnPoolDetector.Raycast(ray, out hit, 200f)) {
      StopFlowParticles();
      if (isRotated) {
        isRotated = false;
        if (OnColorOut != null) {
          OnColorOut(color, this);
        }
      }
      // Released over the pool: physics takes over, the cog is hidden after 1 s if still inside,
      // and Sink runs after 5 s.
      rigidbody.useGravity = true;
      rigidbody.isKinematic = false;
      drag.Disable();
      drag.enabled = false;
      WinegumScene.Instance.winegumSoundPlayer.Play("ThingsDropInWater");
      GetComponent<Collider>().isTrigger = false;
      GetComponent<FloatInColorMachine>().enabled = true;
      if (!isCogRemoved) {
        Invoke("RemoveCog", 1f);
      }
      Invoke("Sink", 5f);
      if (OnBottleInPool != null) {
        OnBottleInPool(color, this);
      }
    }
    else {
      // Missed the pool: input is off during the 0.2 s return and comes back only if the machine
      // has not left.
      drag.enabled = false;
      GetComponent<Collider>().enabled = false;
      MyTransform.DOLocalMove(positionOnShelf, 0.2f).OnComplete(() => {
        WinegumScene.Instance.winegumSoundPlayer.Play("GlassButtonPutBack");
        if (!isMachineOut) {
          drag.enabled = true;
          GetComponent<Collider>().enabled = true;
        }
      });

      if (isRotated) {
        RotateBack();
      }
    }
  }

  public Transform GetWaterComesOutPoint() {
    return waterComesOutPoint;
  }

  public Transform MyTransform {
    get {
      if (_transform == null) {
        _transform = GetComponent<Transform>();
      }
      return _transform;
    }
  }


  void RotateBack() {
    if (isRotated) {
      isRotated = false;
      transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 1f);
      StopFlowParticles();
      if (OnColorOut != null) {
        OnColorOut(color, this);
      }
    }
  }

  void RemoveCog() {
    cog.MyTransform.localScale = Vector3.zero;
  }

  void Sink() {
    GetComponent<FloatInColorMachine>().enabled = false;
    // As a trigger the bottle no longer collides, so gravity drops it through; Replace follows 1.5
    // s later.
    GetComponent<Collider>().isTrigger = true;
    Invoke("Replace", 1.5f);
  }

  void Replace() {
    rigidbody.useGravity = false;
    rigidbody.isKinematic = true;
    if (!isMachineOut) {
      drag.RefreshDragPlane();
      drag.enabled = true;
      drag.Enable();
      // Respawns at the shelf from zero scale; if the machine has left, it only scales back to one
      // where it is.
      MyTransform.localScale = Vector3.zero;
      MyTransform.localRotation = Quaternion.Euler(Vector3.zero);
      MyTransform.localPosition = positionOnShelf;
    }
    MyTransform.DOScale(Vector3.one, 0.3f);
  }
  

  void PlayFlowParticles() {
    WinegumScene.Instance.winegumSoundPlayer.Play("ColorBottleLoop");
    flow.Play();
    bubble.Play();
  }

  void StopFlowParticles() {
    WinegumScene.Instance.winegumSoundPlayer.Stop("ColorBottleLoop", 0.3f);
    flow.Stop();
    bubble.Stop();
  }

}
