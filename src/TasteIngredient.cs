/*
 * Makes a shelf ingredient draggable and physical. It forwards the drag component's start and stop
 * as its own events and offers falling, shaking, returning and respawning. The shelf position and
 * rotation captured in Awake are the target of MoveIngredientBack, RegenerateOnShelf and Reset.
 * The machine-out flag decides whether a respawn re-enables dragging by itself.
 */
using UnityEngine;
using DG.Tweening;

public class TasteIngredient : MonoBehaviour {

	public delegate void IngredientHandler(TasteIngredient ingredient);
	public event IngredientHandler ingredientDragEnd;
	public event IngredientHandler ingredientDragStart;

	[SerializeField]
	private TasteType type;
	[SerializeField]
	private Texture ingredientColourTexture;
	[SerializeField]
	private ParticleSystem ingredientParticle;
	[SerializeField]
	private Color ingredientColor;

	private ZenvoRix.DPDragOnPlane drag;
	private Rigidbody thisRigidbody;
	private Collider thisCollider;
	private Transform thisTransform;

	//store the position and rotation when ingredient on the shelf
	private Vector3 positionOnShelf;
	private Quaternion rotationOnShelf;
	// Use this for initialization

	void Awake(){
		drag = GetComponent<ZenvoRix.DPDragOnPlane> ();
		if (drag != null) {
			drag.OnDragStart += HandleOnDragStart;
			drag.OnDragStop += HandleOnDragStop;
			drag.OnDragStopByScript += HandleOnDragStopByScript;
		}

		thisRigidbody = GetComponent<Rigidbody> ();
		thisCollider = GetComponent<Collider> ();
		thisTransform = GetComponent<Transform> ();

		// The shelf pose is captured in Awake, which runs before any Start, so it is recorded
		// before other scripts can move the object.
		positionOnShelf = thisTransform.localPosition;
		rotationOnShelf = thisTransform.localRotation;

	}
	private bool isMachineOut;
	public void SetIsMachineOut(){
		isMachineOut = true;
	}

	public void Reset(){
		isMachineOut = false;
		thisRigidbody.useGravity = false;
		thisRigidbody.isKinematic = true;
		thisTransform.localPosition = positionOnShelf;
		thisTransform.localRotation = rotationOnShelf;
		// After Reset both dragging and the collider stay off until EnableDrag is called.
		drag.enabled = false;
		thisCollider.enabled = false;
	}

	public void EnableDrag(){
		drag.RefreshDragPlane ();
		drag.enabled = true;
		drag.Enable();
		thisCollider.enabled = true;
	}

	void HandleOnDragStopByScript (ZenvoRix.DPDrag drag)
	{
		thisRigidbody.isKinematic = true;
		thisCollider.enabled = false;
		// The handler uses the drag component passed in, not the field, to stop and disable
		// dragging.
		drag.enabled = false;
		drag.StopDragging ();
		drag.Disable ();
	}

	void HandleOnDragStart (ZenvoRix.DPDrag drag)
	{
		WinegumScene.Instance.winegumSoundPlayer.Play ("TasteIngredientSelect");

		if (ingredientDragStart != null) {
			ingredientDragStart(this);
		}
	}

	public Color GetIngredientColor(){
		return ingredientColor;
	}

	public TasteType GetIngredientType(){
		return type;
	}

	public Texture GetIngredientColourTexture(){
		return ingredientColourTexture;
	}

	public ParticleSystem GetIngredientParticle(){
		return ingredientParticle;
	}

	public void Fall(){
		// Becoming dynamic, gravity-driven and non-trigger lets the ingredient drop and collide
		// inside the juicer.
		thisRigidbody.isKinematic = false;
		thisRigidbody.useGravity = true;
		thisCollider.isTrigger = false;
	}

	public void LockInJuicer(){
		drag.Disable ();
	}

	public void MoveIngredientBack(){
		// The collider and dragging stay off during the 0.3 s return tween, so the ingredient
		// cannot be grabbed mid-flight.
		thisCollider.enabled = false;
		drag.enabled = false;
		thisTransform.DOLocalMove (positionOnShelf, 0.3f).OnComplete (() =>{
			drag.enabled = true;
			thisCollider.enabled = true;
		});
	}

	public void SimulateShake(){
		// VelocityChange adds up to ±0.5 per axis straight to velocity, ignoring mass; the juicer
		// calls this every frame while the ingredient is below its blender point.
		thisRigidbody.AddForce (new Vector3 (Random.Range (-0.5f, 0.5f), Random.Range (-0.5f, 0.5f), Random.Range (-0.5f, 0.5f)), ForceMode.VelocityChange);
	}

	public void RegenerateOnShelf(){
		thisRigidbody.isKinematic = true;
		thisRigidbody.useGravity = false;
		// This undoes Fall: the collider becomes a trigger again, and the scale grows from zero to
		// 1.4 over 0.3 s.
		thisCollider.isTrigger = true;
		thisTransform.localScale = Vector3.zero;
		thisTransform.localPosition = positionOnShelf;
		thisTransform.localRotation = rotationOnShelf;
		thisTransform.DOScale (Vector3.one * 1.4f, 0.3f).OnComplete ( () => {
			if(!isMachineOut){ //the drag and collider enable process will be handed by the machine host if the machine is out
				drag.Enable();
				thisCollider.enabled = true;
			}
		});


	}


	void HandleOnDragStop (ZenvoRix.DPDrag drag)
	{
		if (ingredientDragEnd != null) {
			ingredientDragEnd(this);
		}
	}



}
