/*
 * Drives a touch button that steps a shape machine through its shapes, with the button always
 * showing the next choice. A touch asks ShapersInShapeMachine for the shape the button currently
 * shows. Its changeShapeDone event then makes the button swap to the model held in changeTo. The
 * candy release detector stays off during each change. While the guide runs and no candy is in the
 * shaper, the guide material blinks.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

public class ChangeShapeButton : MonoBehaviour {

	[SerializeField]
	private GameObject[] buttonModels;

	[SerializeField]
	private Material buttonGuideMaterial;

	[SerializeField]
	private Texture2D enableTexture;

	[SerializeField]
	private Texture2D disableTexture;

	[SerializeField]
	private Collider MeltedCandyReleaseDetector;

	private DPRaycastReceiver touchDetector;
	private int currentButtonModelNum;
	private int changeTo;
	private Collider _collider;
	private ShapersInShapeMachine shapers;
	private Animator animator;
	private bool isGuideStart = false;
	private float guideTime;
	private bool isCandyInShaper = false;
	private bool isFirstTime = true;

	// Use this for initialization
	void Start () {
		touchDetector = GetComponent<DPRaycastReceiver>();
		if (touchDetector!=null)
		{
			touchDetector.OnTouch+=HandleOnTouch;
		}
		// Modulo keeps the index in range. With 3 models and a start of 0, the machine is given
		// model 2.
		currentButtonModelNum = Random.Range(0, buttonModels.Length);
		changeTo = currentButtonModelNum;
		buttonModels[currentButtonModelNum].GetComponent<Transform>().localScale = Vector3.one;
		buttonModels[currentButtonModelNum].SetActive(true);
		shapers = GetComponentInChildren<ShapersInShapeMachine>();
		shapers.ChangeToModel(buttonModels[(currentButtonModelNum-1+buttonModels.Length)%buttonModels.Length].name);
		// The tween started above finishes later, so this handler still receives its done event.
		// That first event rebuilds the same button model.
		shapers.changeShapeDone += HandlechangeShapeDone;
		animator = GetComponent<Animator>();
	}

	void Update()
	{
		if (!isCandyInShaper) {
			// Blinking pauses whenever a candy is in the shaper, and the texture swaps every 0.7
			// seconds.
			if (isGuideStart && Time.time - guideTime > 0.7f) {
				if (buttonGuideMaterial.mainTexture == enableTexture) {
					buttonGuideMaterial.mainTexture = disableTexture;
				} else {
					buttonGuideMaterial.mainTexture = enableTexture;
				}
				guideTime = Time.time;
			}
		}
	}

	void HandlechangeShapeDone ()
	{
		ChangeButtonModel(changeTo);
		MeltedCandyReleaseDetector.enabled = true;
	}

	void HandleOnTouch (DPRaycastHit touch)
	{
		MeltedCandyReleaseDetector.enabled = false;
		MyCollider.enabled = false;
		isGuideStart = false;
		buttonGuideMaterial.mainTexture = enableTexture;
		WinegumScene.Instance.winegumSoundPlayer.Play("ChangeModelButton");
		PlayClickAni();
		// With 3 models and current 1, changeTo becomes 2 and the machine takes model 1. When the
		// machine finishes, the button shows model 2.
		changeTo = (changeTo + 1) % buttonModels.Length;
		shapers.ChangeToModel(buttonModels[currentButtonModelNum].name);
	}

	public void SetIsCandyInShaper(bool isInShaper)
	{
		isCandyInShaper = isInShaper;
	}

	public void Enable()
	{
		if (!isCandyInShaper) {
			StartGuide();
			MyCollider.enabled = true;
			buttonGuideMaterial.mainTexture = enableTexture;
		}
	}

	public void Disable()
	{
		isGuideStart = false;
		buttonGuideMaterial.mainTexture = disableTexture;
		MyCollider.enabled = false;
	}

	public void StartGuide()
	{
		if (!isGuideStart) {
			isGuideStart = true;
			guideTime = Time.time;
		}
	}


	public Collider MyCollider
	{
		get{
			if (_collider == null) {
				_collider = GetComponent<Collider>();

			}
			return _collider;
		}
	}

	private void ChangeButtonModel(int changeTo)
	{


		// Shrinks the old model over 0.2s, then grows the new one over 0.3s. currentButtonModelNum
		// is only updated once both steps are done.
		buttonModels[currentButtonModelNum].GetComponent<Transform>().DOScale(Vector3.zero, 0.2f)
			.OnComplete(()=>{
				buttonModels[currentButtonModelNum].SetActive(false);
				buttonModels[changeTo].SetActive(true);
				buttonModels[changeTo].GetComponent<Transform>().DOScale(Vector3.one, 0.3f).OnComplete(()=>{
					if (!isCandyInShaper) {
						MyCollider.enabled = true;
					}
					// Overrides the line above once, for the start-up change, so the button stays
					// untouchable until Enable.
					if (isFirstTime) {
						MyCollider.enabled = false;
						isFirstTime = false;
					}
					currentButtonModelNum = changeTo;
				});
			});
	}

	private void PlayClickAni()
	{
		animator.Play("SwitchShapeButton");
	}
}
