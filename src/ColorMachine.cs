/*
 * Runs the colouring station as a sequence of events from its child parts. SetWinegum hands over a
 * winegum and enables the cork and pipe wheel. Turning the wheel runs water and the cork seals the
 * tube; when the pool reports it is full, the bottles slide in one by one. Pouring a bottle sets
 * aim colours for water and winegum and fades toward them, while Update pushes the winegum away
 * from the pour point; dropping a bottle in applies its colour at once. The transfer button
 * freezes the bottles and pool, and MoveOutOfScreen writes the final colour back and resets every
 * part.
 */
using UnityEngine;
using DG.Tweening;

public class ColorMachine : CustomMachine {

  public float thrust;

  [SerializeField]
  private Transform moveInScreenPosition;
  [SerializeField]
  private Transform moveOutScreenPoisition;
  [SerializeField]
  private Transform standByPosition;
  

  [SerializeField] Collider bottleReleaseOnPoolDetector;
  [SerializeField] Transform bottleHeightOnShelf;

  private Transform thisTransform;
  private GameObject usedWinegum;

  private BathTubCork cork;
  private bool isCorkOnTube;

  private WaterPipeWheel pipeWheel;
  private bool isPipeWheelOn;

  private ColorBottle[] colorBottles;
  private WaterInPool waterInPool;
  private bool isWaterHighEnough;
  
  private ChangeColorGradually waterColorManager;
  private ChangeColorGradually winegumColorManager;


  private Color targetWaterColor;
  private Color originalWaterColor;


  // Use this for initialization
  void Start () {

    
    thisTransform = GetComponent<Transform>();

    cork = GetComponentInChildren<BathTubCork>();
    cork.corkOnTube += HandlecorkOnTube;

    pipeWheel = GetComponentInChildren<WaterPipeWheel>();
    pipeWheel.isPipeWheelOn += HandleisPipeWheelOn;

    colorBottles = GetComponentsInChildren<ColorBottle>();
    for (int i = 0; i < colorBottles.Length; i++) {
      colorBottles[i].OnColorIn += HandleOnColorIn;
      colorBottles[i].OnColorOut += HandleOnColorOut;
      colorBottles[i].OnBottleInPool += HandleOnBottleInPool;
    }

    waterInPool = GetComponentInChildren<WaterInPool>();
    waterInPool.waterReached += HandlewaterReached;
    waterColorManager = waterInPool.GetComponent<ChangeColorGradually>();

    liquidBefoerPlugOn = GetComponentInChildren<LiquidBeforePlugON>();
    waterFromPipe = GetComponentInChildren<WaterFromPipe>();

    transferButton = GetComponentInChildren<TransferButton>();
    transferButton.TransferButtonTouched += HandleTransferButtonTouched;
  }

  void HandleTransferButtonTouched(TransferButton.ButtonType type) {
    // The button type is ignored; the pool and each bottle only get the machine-out flag here.
    waterInPool.SetIsMachineOut();
    for (int i = 0; i < colorBottles.Length; i++) {
      colorBottles[i].SetIsMachineOut();
    }
  }

  void HandlewaterReached() {
    waterFromPipe.StopFlowing();
    pipeWheel.RotateBack();
    isWaterHighEnough = true;
    // isPoolFull makes HandleisPipeWheelOn ignore the wheel from now on, and isWaterHighEnough
    // lets HandleOnColorIn react to pouring.
    isPoolFull = true;
    usedWinegum.GetComponent<FloatInColorMachine>().enabled = true;
    for (int i = 0; i < colorBottles.Length; i++) {
      // Staggered by 0.2 s: with three bottles, the slides start at 0, 0.2 and 0.4 s.
      colorBottles[i].SlideInFromTop(0.2f * i, bottleHeightOnShelf);
    }
  }

  void HandleOnBottleInPool(Color c, ColorBottle bottle) {
    originalWaterColor = c;
    StartToChangeWaterAndWinegumColor();
    ResetWaterAndWinegumColor(c);
    // Aim colours are set and then applied instantly, so a dropped bottle recolours water and
    // winegum in one step.
    waterColorManager.InstantlyChangeColor();
    winegumColorManager.InstantlyChangeColor();
    usedWinegum.GetComponent<Winegum>().IsColored = true;

    if (!isTransferButtonEnabled) {
      transferButton.Enable();
      isTransferButtonEnabled = true;
    }
  }


  public override void MoveInScreen() {
    thisTransform.DOMove(moveInScreenPosition.position, 0.8f).SetEase(Ease.OutExpo).OnComplete(() => {
      base.MoveInScreen();
    });
  }


  public override void MoveOutOfScreen() {
    for (int i = 0; i < colorBottles.Length; i++) {
      // Bottle drags go off before the 0.3 s exit tween so none can start while the machine
      // leaves.
      colorBottles[i].GetComponent<ZenvoRix.DPDragOnPlane>().enabled = false;
    }
    thisTransform.DOMove(moveOutScreenPoisition.position, 0.3f).SetEase(Ease.InExpo).OnComplete(() => {
      thisTransform.position = standByPosition.position;
      usedWinegum.GetComponent<FloatInColorMachine>().enabled = false;
      usedWinegum.GetComponent<Rigidbody>().isKinematic = true;
      // The winegum's final colour is read from the gradual changer's _Color before any part is
      // reset.
      usedWinegum.GetComponent<Winegum>().SetCurrentColor(winegumColorManager.GetCurrentColor("_Color"));
      usedWinegum.GetComponent<Candy>().SetColor(winegumColorManager.GetCurrentColor("_Color"));
      cork.Reset();
      isCorkOnTube = false;
      isPoolFull = false;
      waterInPool.Reset();
      pipeWheel.Reset();
      waterFromPipe.Reset();
      waterColorManager.Reset("_TintColor");
      transferButton.Disable();
      isTransferButtonEnabled = false;
      targetWaterColor = new Color(0f, 0f, 0f, 0f);

      foreach (var bottle in colorBottles) {
        bottle.Reset();
      }
    });
  }

  public override void SetWinegum(Winegum winegum) {
    winegum.GetComponent<Rigidbody>().isKinematic = false;
    usedWinegum = winegum.gameObject;
    winegumColorManager = usedWinegum.GetComponent<ChangeColorGradually>();
    winegumColorManager.SetRenderer(winegum.GetCurrentRender());
    cork.Enable();
    pipeWheel.Enable();

    // A winegum coloured on an earlier visit can be transferred without pouring again.
    if (!isTransferButtonEnabled && winegum.IsColored) {
      isTransferButtonEnabled = true;
      transferButton.Enable();
    }
  }

  void HandleOnColorIn(Color c, ColorBottle bottle) {
    if (isWaterHighEnough ) {
      targetWaterColor = waterInPool.GetWaterCurrentColor();
      // If the pool already shows c, the running aim is kept; otherwise the current water colour
      // becomes the starting point and both aims move to c.
      if (targetWaterColor != c) {
        targetWaterColor = c;
        originalWaterColor = waterInPool.GetWaterCurrentColor();
        ResetWaterAndWinegumColor(c);
      }
      
      StartToChangeWaterAndWinegumColor();
      StartAddForce(bottle);
      usedWinegum.GetComponent<Winegum>().IsColored = true;

      if (!isTransferButtonEnabled) {
        transferButton.Enable();
        isTransferButtonEnabled = true;
      }
    }
  }

  void HandleOnColorOut(Color c, ColorBottle bottle) {
    StopChangingWaterAndWinegumColor();
    StopAddForce();
  }

  bool isAddForceStart = false;
  private Transform forceBottleTransform;

  void Update() {
    if (isAddForceStart) {
      // position of current bottle at water surface
      Vector3 positionOfBottleOnWater = forceBottleTransform.position.CopyChangeY(waterInPool.transform.position.y);
      // Direction from bottle to winegum
      Vector3 direction = usedWinegum.transform.position - positionOfBottleOnWater;
      // Each frame applies an impulse of 0.005 divided by the distance, pointing from the outlet
      // (moved to the pool's height) toward the winegum, so it is pushed harder when close: at 0.5
      // units it gets 0.01, at 0.1 units 0.05.
      usedWinegum.GetComponent<Rigidbody>().AddForce(direction.normalized * 0.005f / direction.magnitude, ForceMode.Impulse);
    }
  }
  
  void HandleisPipeWheelOn(bool isOn) {
    // Once the pool is full, wheel changes are ignored.
    if (!isPoolFull) {
      if (isOn) {
        // Without the cork, the guide wiggle prompts the player; with it, wheel dragging is
        // disabled so the water keeps running.
        waterFromPipe.StartFlowing(isCorkOnTube);
        if (!isCorkOnTube) {
          cork.PlayGuideAni();
        }
        else {
          pipeWheel.DisableDragRotate();
        }
        isPipeWheelOn = true;
      }
      else {
        waterFromPipe.StopFlowing();
        StopPullingWater();
        isPipeWheelOn = false;
      }
    }
  }
  
  void HandlecorkOnTube() {
    WinegumScene.Instance.winegumSoundPlayer.Play("CorkLock");
    isCorkOnTube = true;
    
    // If water was already running, the sealed tube now shows water at the bottom and the wheel
    // can no longer be dragged.
    if (isPipeWheelOn) {
      waterFromPipe.DisplayWaterInBottom();
      pipeWheel.DisableDragRotate();
    }
  }

  void StartAddForce(ColorBottle bottle) {
    isAddForceStart = true;
    // The force direction is measured from the bottle's water outlet point.
    forceBottleTransform = bottle.GetWaterComesOutPoint();
  }

  void StopAddForce() {
    isAddForceStart = false;
  }

  
  LiquidBeforePlugON liquidBefoerPlugOn;
  WaterFromPipe waterFromPipe;
 
  void StartPullingWater() {
    
  }

  void StopPullingWater() {
    isPipeWheelOn = false;
    waterInPool.StopIncrease();
  }



  void ResetWaterAndWinegumColor(Color c) {
    // Water uses half alpha on _TintColor and the winegum full alpha on _Color: red gives
    // (1,0,0,0.5) and (1,0,0,1).
    Color alphaHalf = c;
    Color alphaFull = c;
    alphaHalf.a = 0.5f;
    alphaFull.a = 1f;
    waterColorManager.SetAimColor(alphaHalf, "_TintColor");
    winegumColorManager.SetAimColor(alphaFull, "_Color");
  }

  void StartToChangeWaterAndWinegumColor() {
    waterColorManager.StartToChangeColor();
    winegumColorManager.StartToChangeColor();
  }

  void StopChangingWaterAndWinegumColor() {
    waterColorManager.StopChangingColor();
    winegumColorManager.StopChangingColor();
  }


  private bool isPoolFull;
  private TransferButton transferButton;
  private bool isTransferButtonEnabled;
  
}
