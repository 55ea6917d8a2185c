/*
 * Handles a machine-step button. A touch disables its collider, plays a press animation and a
 * click sound, and raises TransferButtonTouched with its ButtonType. Enable starts a blinking
 * guide and makes it touchable again. Disable shows the off texture.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

public class TransferButton : MonoBehaviour {

	public enum ButtonType{
		Taster,
		Shaper,
		 _Color,
		Sprinkler,
	}

	public delegate void TransferButtonHandler(ButtonType type);
	public event TransferButtonHandler TransferButtonTouched;


	public ButtonType buttonType;

	[SerializeField]
	private Transform buttonModel;

	[SerializeField]
	private Texture2D disableTexture;

	[SerializeField]
	private Texture2D enableTexture;

    [SerializeField]
    private Texture2D lightingUpTexture;

	/// <summary>
	/// Touch source whose OnTouch is hooked in Start.
	/// </summary>
	private DPRaycastReceiver dpTouch;
	private Collider thisCollider;
	private bool isPlayGuideAniStart = false;
	private float timeCounter;
	private Material buttonMaterial;
    // Use this for initialization
    void Start () {
		dpTouch = GetComponent<DPRaycastReceiver>();
		if (dpTouch!=null)
		{
			dpTouch.OnTouch+=HandleOnTouch;
		}
		thisCollider = GetComponent<Collider>();
		// Renderer.material gives this renderer its own material instance, so texture changes stay
		// on this button.
		buttonMaterial = buttonModel.GetComponent<Renderer>().material;
	}

	void Update () {
		// Alternates between the enable and lit textures every 0.3 seconds.
		if (isPlayGuideAniStart && Time.time - timeCounter > 0.3f) {
			if (buttonMaterial.mainTexture == enableTexture)
			{
				buttonMaterial.mainTexture = lightingUpTexture;
			}else{
				buttonMaterial.mainTexture = enableTexture;
			}
			timeCounter = Time.time;
		}
	}

	void HandleOnTouch (DPRaycastHit touch)
	{
		// Stays off until Enable, so repeated taps raise no more events.
		thisCollider.enabled = false;
		PlayButtonAni();
		WinegumScene.Instance.winegumSoundPlayer.Play("TransferButtonClick");
		if (TransferButtonTouched!=null)
		{
			TransferButtonTouched(buttonType);
		}
	}

	public void Enable()
	{
		PlayGuideAni();
		thisCollider.enabled = true;
		buttonMaterial.mainTexture = enableTexture;
	}

	public void Disable()
	{
		thisCollider.enabled = false;
		buttonMaterial.mainTexture = disableTexture;
		isPlayGuideAniStart = false;
		buttonModel.GetComponent<Renderer>().material.mainTexture = disableTexture;
	}

	public void PlayGuideAni()
	{
		if (!isPlayGuideAniStart) {
			isPlayGuideAniStart = true;
			timeCounter = Time.time;
		}
	}

	private void PlayButtonAni()
	{
		isPlayGuideAniStart = false;
		buttonMaterial.mainTexture = lightingUpTexture;
		// Pushes the model down to local y -0.1 over 0.1s and back to local zero. It ends on the
		// disabled texture.
		buttonModel.DOLocalMove(buttonModel.localPosition.CopyChangeY(-0.1f),0.1f).OnComplete(()=>{
			buttonModel.DOLocalMove(Vector3.zero, 0.1f).OnComplete(()=>{
				buttonMaterial.mainTexture = disableTexture;
			});
		});

	}

}
