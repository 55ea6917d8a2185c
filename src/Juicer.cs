/*
 * Runs the juicer interaction for one ingredient at a time. It listens to every child
 * TasteIngredient's drag events and to the switch, and accepts an ingredient dropped above its
 * collider. Once the blade is on, it pushes the control board down each frame while the flow
 * plays, until the ingredient sinks below the finish point. AddTasteStart and AddTasteFinished
 * report the ingredient at switch-on and at completion.
 */
using UnityEngine;

public class Juicer : MonoBehaviour {
	public delegate void JuicerEvent(TasteIngredient ingredient);


	//public variables
	public float juiceSpeed=0.1f;

	//fields for inspector
	[SerializeField]
	private Transform ingredientPoint;
	[SerializeField]
	private Transform ingredientFinishedPoint;
	[SerializeField]
	private GameObject juiceFromTube;
	[SerializeField]
	private Transform controlBoard;
	[SerializeField]
	private Transform ingredientInBlenderPoint;
	
	//private variables
	private TasteIngredient[] ingredients;
	private JuicerHandle handle;
	private JuicerSwitch juicerSwitch;
	private JuicerBlade blade;
	private TasteIngredient usedIngredient;
	private Vector3 controlBoardStartposition;
	private FlowForTaste flow;

	private bool isWaitForGuide = false;
    private bool needDisableGuide = false;
	private float waitForGuideStartTime;

	private SplashesForJuicer splashes;

	private DirtyPartForJuicer[] dirtyParts;



	//Events
	public event JuicerEvent AddTasteStart;
	public event JuicerEvent AddTasteFinished;
	
	// Use this for initialization
	void Start () {
		// Only ingredients already in the child hierarchy when Start runs get subscribed.
		ingredients = GetComponentsInChildren<TasteIngredient> ();
		for (int i=0; i<ingredients.Length; i++) {
			ingredients[i].ingredientDragStart += HandleingredientDragStart;
			ingredients[i].ingredientDragEnd += HandleingredientDragEnd;
		}
		juicerSwitch = GetComponentInChildren<JuicerSwitch> ();
		juicerSwitch.SwitchOn += HandleSwitchOn;
		blade = GetComponentInChildren<JuicerBlade> ();
		controlBoardStartposition = controlBoard.localPosition;
		flow = GetComponentInChildren<FlowForTaste> ();

		splashes = GetComponentInChildren<SplashesForJuicer> ();

		dirtyParts = GetComponentsInChildren<DirtyPartForJuicer> ();
	}

	void HandleingredientDragStart (TasteIngredient ingredient)
	{
		juicerSwitch.StopBlinking ();
        needDisableGuide = true;
		// The blade guide animation plays only while no ingredient is loaded.
		if (usedIngredient == null) {
			blade.PlayGuideAni();	
		}
   }

	void HandleSwitchOn ()
	{
		juicerSwitch.StopBlinking();
        needDisableGuide = true;
		blade.TurnOn ();
		// Splashes start after a random 0.2–2 s delay. Invoke finds the method by its string name,
		// so renaming PlaySplashes silently stops them.
		Invoke ("PlaySplashes", Random.Range (0.2f, 2f));
		// Each dirty part toggles, so dirt that is showing fades and hidden dirt appears,
		// alternating between runs.
		foreach (var item in dirtyParts) {
			if(item.GetIsUsed()){
				item.FadeAway();
			}else{
				item.Show();
			}
		}


		if (AddTasteStart != null) {
			AddTasteStart(usedIngredient);
		}

	}
	
	// Update is called once per frame
	void Update () {
		// Juicing runs every frame while an ingredient is loaded and the blade is on. StartJuicing
		// clears usedIngredient when it finishes, which ends the loop.
		if (usedIngredient != null && blade.GetIsOn()) {
			StartJuicing ();
		}


		if (isWaitForGuide && !needDisableGuide) {
		  if(Time.time - waitForGuideStartTime > 3f){
		  }
									
		}


	}
	
	public void Enable(){
		GetComponent<Collider> ().enabled = true;
	}
	public void Disable(){
		GetComponent<Collider> ().enabled = false;
	}

	public void WaitForSwitchGuide(){
		isWaitForGuide = true;
		waitForGuideStartTime = Time.time;
	}

	public void Reset(){
		isWaitForGuide = false;
		needDisableGuide = false;
		usedIngredient = null;
		juicerSwitch.Reset ();
		flow.Reset ();
		foreach (var item in dirtyParts) {
			item.Reset();	
		}

	}

	void StartJuicing(){
		// The board moves down juiceSpeed world units per second; with 0.1 that is about 0.0017
		// per frame at 60 fps. Once the ingredient is at or below the finish point's height, the
		// finish branch runs.
		if (usedIngredient.transform.position.y > ingredientFinishedPoint.position.y) {
			controlBoard.Translate(Vector3.down * Time.deltaTime * juiceSpeed, Space.World);
			
			// Shaking applies only after the ingredient has dropped below the in-blender point.
			if(usedIngredient.transform.position.y < ingredientInBlenderPoint.position.y){
				usedIngredient.SimulateShake();
			}
			flow.StartFlow();
			
		}else {

			// Finish order: the ingredient respawns on the shelf, then listeners are told while
			// usedIngredient is still set. Only after that is it cleared and the switch, board,
			// blade and flow reset.
			usedIngredient.RegenerateOnShelf();
			if(AddTasteFinished!=null){
				AddTasteFinished(usedIngredient);
			}
			usedIngredient = null;
			juicerSwitch.TurnOff();
			controlBoard.localPosition = controlBoardStartposition;
			blade.TurnOff();
			flow.StopFlow();
			
		}
	}
	
	void HandleingredientDragEnd (TasteIngredient ingredient)
	{
		// An ingredient is accepted only when the juicer is empty and a downward ray from it hits
		// the juicer's collider; otherwise it tweens back to the shelf.
		if (usedIngredient == null && IsIngredientOnJuicer (ingredient)) {
			MakeIngredientFallInJuicer (ingredient);
		} else {
			ingredient.MoveIngredientBack ();
		}



	}

	bool IsIngredientOnJuicer (TasteIngredient ingredient)
	{
		// The ray runs along the juicer's negative up axis and is tested only against this
		// object's collider, so other scene colliders cannot block it; its range is 1200.
		Ray ray = new Ray (ingredient.transform.position, -transform.up);
		RaycastHit hitInfo;
		if (GetComponent<Collider> ().Raycast (ray, out hitInfo, 1200f)) {
			return true;
		}
		return false;

	}

	void MakeIngredientFallInJuicer (TasteIngredient ingredient)
	{
		// The ingredient color goes to the flow, splashes and dirty parts before juicing starts;
		// dirty parts that are currently showing ignore it.
		juicerSwitch.Enable ();
		ingredient.Fall ();
		ingredient.LockInJuicer ();
		flow.ChangeColor (ingredient.GetIngredientColor());
		splashes.SetColor (ingredient.GetIngredientColor ());
		usedIngredient = ingredient;

		foreach (var item in dirtyParts) {
			item.SetColor(ingredient.GetIngredientColor());	
		}

	}

	void PlaySplashes ()
	{
		splashes.Play ();
	}
	
}
