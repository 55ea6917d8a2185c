/*
 * Coordinates a machine that melts a winegum in a pot and pours it into the selected shaper. Start
 * finds the child pot, buttons, shapers and drags and subscribes to the pot's events. SetWinegum
 * must run before melting or pouring, because it supplies usedWinegum, its transform and the
 * sprinkle list that the handlers use. While melting, FixedUpdate drops sprinkles onto the liquid.
 * Pouring grows the candy at the current shaper, then sends the pot back and enables transfer, and
 * moving out unsubscribes from the winegum and resets the pot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenvoRix;
using DG.Tweening;

public class ShaperMachine : CustomMachine {

	[SerializeField] Transform moveInScreenPoint;
	[SerializeField] Transform moveOutScreenPoint;
	[SerializeField] Transform standByPoint;

	Transform thisTransform;

	Winegum usedWinegum;
	Transform winegumTransform;

	PotInShaperMachine pot;
	ShapersInShapeMachine shapers;
	ChangeShapeButton shapeButton;

	DPDragOnPlane[] drags;

	bool isMeltedStarted;

	TransferButton transferButton;

	List<GameObject> sprinkles;

	/// <summary>
	/// Gates FixedUpdate's sprinkle placement. It is set when melting starts and cleared when
	/// melting pauses or finishes.
	/// </summary>
	bool isMeltStart = false;

	/// <summary>
	/// Set by the transfer button and cleared once the machine has moved out. HandleonEmptyPotBack
	/// checks it so the winegum's drag is not turned back on while the machine leaves.
	/// </summary>
	bool isMachineOut = false;

	void Start () {

		pot = GetComponentInChildren<PotInShaperMachine>();
		
		thisTransform = GetComponent<Transform>();

		transferButton = GetComponentInChildren<TransferButton>(); 
		transferButton.TransferButtonTouched += HandleTransferButtonTouched;

		shapeButton = GetComponentInChildren<ChangeShapeButton>();

		if(pot != null){
			pot.onMeltStart += HandleonMeltStart;
			pot.onMeltPaused += HandleonMeltPaused;
			pot.onWinegumMelted += HandleonWinegumMelted;
			pot.onPourMeltedCandyStart += HandleonPourMeltedCandyStart;
			pot.onEmptyPotBack += HandleonEmptyPotBack;
		}

		shapers = GetComponentInChildren<ShapersInShapeMachine>();

		drags = GetComponentsInChildren<DPDragOnPlane>();
	}

	void HandleTransferButtonTouched (TransferButton.ButtonType type)
	{
		pot.DisableSwitch();
		isMachineOut = true;
	}
	
	/// <summary>
	/// Runs on every physics step while melting, once the liquid's scale magnitude exceeds 0.98. It
	/// picks a random sprinkle, and the integer Random.Range excludes its upper bound, so the index
	/// stays valid. Sprinkles already parented to the liquid are skipped, so each one is placed
	/// only once.
	/// </summary>
	void FixedUpdate(){
		if(isMeltStart && sprinkles.Count > 0){
			Vector3 liquidScale = pot.Liquid.MyTransform.localScale;
			if(liquidScale.magnitude > 0.98f){
				GameObject sprinkle = sprinkles[UnityEngine.Random.Range(0, sprinkles.Count)];
				if(sprinkle.transform.parent != pot.Liquid.MyTransform){
					sprinkle.transform.parent = pot.Liquid.MyTransform;
					// The position is local to the liquid: y sits at the bounds height, and x and
					// z are drawn 0.3 inside ±size. For example, a bounds size x of 2 gives x in
					// [-1.7, 1.7).
					Bounds liquidBounds = pot.Liquid.GetBounds();
					Vector3 pos = Vector3.zero;
					pos.y += liquidBounds.size.y;
					pos.x += UnityEngine.Random.Range(-liquidBounds.size.x + 0.3f, liquidBounds.size.x - 0.3f);
					pos.z += UnityEngine.Random.Range(-liquidBounds.size.z + 0.3f, liquidBounds.size.z - 0.3f);
					sprinkle.transform.localPosition = pos;
					sprinkle.transform.DOBlendableScaleBy(Vector3.zero, 1.5f);
				}
			}
		}
	}

	void HandleonMeltPaused ()
	{
		pot.EnablePotDrag();
		isMeltStart = false;
	}

	/// <summary>
	/// The winegum is made kinematic 0.5 s after melting starts, through FreezeWinegum called by
	/// its name string.
	/// </summary>
	void HandleonMeltStart ()
	{
		isMeltStart = true;

		WinegumScene.Instance.winegumSoundPlayer.Play("BoilingGum");

		transferButton.Disable();
		Invoke("FreezeWinegum", 0.5f);

		shapeButton.Enable();
		isMeltedStarted = true;
	}

	/// <summary>
	/// The base move-in logic runs only after the 2 s tween completes.
	/// </summary>
	public override void MoveInScreen(){
		thisTransform.DOMove(moveInScreenPoint.position, 2f).SetEase(Ease.OutExpo).OnComplete(
			() => {
				base.MoveInScreen();
			}
		);
	}

	/// <summary>
	/// The exit takes 2/2.5 = 0.8 s. The unsubscriptions pair with those in SetWinegum; without
	/// them, setting the same winegum again would attach its handlers twice.
	/// </summary>
	public override void MoveOutOfScreen(){
		thisTransform.DOMove(moveOutScreenPoint.position, 2f/2.5f).SetEase(Ease.InExpo).OnComplete(
			() => {
				thisTransform.position = standByPoint.position;
				usedWinegum.winegumPutInPot -= HandlewinegumPutInPot;
				usedWinegum.winegumDragStart -= HandlewinegumDragStart;
				usedWinegum.winegumPutBackToShaper -= HandlewinegumPutBackToShaper;
				pot.Reset();
				base.MoveOutOfScreen();
				isMachineOut = false;
			}
		);
	}

	/// <summary>
	/// The candy is scaled to zero, detached from the pot, placed at the current shaper with zero
	/// rotation and made kinematic. It then grows to 1.6 over 3 s, and only after that is the pot
	/// sent back, the candy marked shaped and transfer enabled.
	/// </summary>
	void HandleonPourMeltedCandyStart ()
	{
		WinegumScene.Instance.winegumSoundPlayer.Play("PouringMeltedGum");

		shapeButton.Disable();
		shapeButton.SetIsCandyInShaper(true);

		winegumTransform.localScale = Vector3.zero;
		GameObject currentShaper = shapers.GetCurrentShaper();

		winegumTransform.parent = null;
		winegumTransform.position = currentShaper.GetComponent<Transform>().position;
		winegumTransform.rotation = Quaternion.Euler(Vector3.zero);
		winegumTransform.GetComponent<Rigidbody>().isKinematic = true;
		usedWinegum.ChangeShape(currentShaper);

		winegumTransform.DOScale(Vector3.one * 1.6f, 3f).OnComplete(
			() => {
				pot.MovePotBack();
				usedWinegum.IsShaped = true;
				shapeButton.SetIsCandyInShaper(false);
				transferButton.Enable();
			}
		);
	}

	void HandleonEmptyPotBack ()
	{
		// The winegum's drag is turned back on only while the machine is still on screen.
		if (!isMachineOut) {
						usedWinegum.EnableDrag ();
				}
	}

	void HandleonWinegumMelted ()
	{
		isMeltStart = false;
	}

	/// <summary>
	/// Subscribes to the winegum's events and refreshes every child drag plane. A winegum that is
	/// already shaped can be transferred at once.
	/// </summary>
	public override void SetWinegum (Winegum winegum)
	{
		usedWinegum = winegum;
		winegumTransform = usedWinegum.GetComponent<Transform>();
		usedWinegum.winegumPutInPot += HandlewinegumPutInPot;
		usedWinegum.winegumDragStart += HandlewinegumDragStart;
		usedWinegum.winegumPutBackToShaper += HandlewinegumPutBackToShaper;

		pot.SetWinegum(usedWinegum);

		foreach(DPDragOnPlane drag in drags){
			drag.RefreshDragPlane ();
		}

		sprinkles = winegum.GetSprinkles();

		if(winegum.IsShaped){
			transferButton.Enable();
		}
	}

	void HandlewinegumPutBackToShaper ()
	{
		transferButton.Enable();
	}

	void HandlewinegumDragStart ()
	{
		transferButton.Disable();
	}

	void HandlewinegumPutInPot ()
	{
		shapeButton.SetIsCandyInShaper(false);
		pot.SetWinegum(usedWinegum);
	}


	/// <summary>
	/// Called through Invoke by its name string from HandleonMeltStart.
	/// </summary>
	void FreezeWinegum(){
		usedWinegum.MyRigidbody.isKinematic = true;
	}

}
