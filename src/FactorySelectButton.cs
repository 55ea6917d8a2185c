/*
 * Runs a factory button on the selection screen: touching it opens the store for a locked factory
 * or loads that factory's scene. Its speech bubble always faces the main camera. It pops in with a
 * sound, then bobs up and down until hidden, and can switch between its original sprite and a
 * purchase icon. Purchase state is read from CandyFactoryIAPHelper on every touch, and touches are
 * ignored while the store is opening.
 */
using UnityEngine;
using ZenvoRix;
using DG.Tweening;

public class FactorySelectButton : MonoBehaviour {
    public enum PopUp{
        one,
        two,
        three
    }

    public SceneType SceneType{
        get { return sceneType; }
    }

    public Transform Bubble
    {
        get { return bubble; }
    }

    [SerializeField]
    private Vector3 iapIconOffset;
    [SerializeField]
    private Transform bubble;
    [SerializeField]
    private PopUp popUp;
    [SerializeField]
    SceneType sceneType;

    private DPRaycastReceiver touch;
    private Transform mainCamera;
    private Vector3 bubbleParentPosition;
    private Vector3 bubbleParentScale;
    private Sprite bubbleOriginSprite;
    private Sequence move;
    private float movement = 1.0f;
    private SpriteRenderer bubbleRenderer;

    void Awake () {
        touch = GetComponent<DPRaycastReceiver>();
        touch.OnTouch += HandleOnTouch;
        mainCamera = Camera.main.GetComponent<Transform>();
        // The bubble starts at zero scale and appears only through ShowBubble.
        bubble.transform.localScale = Vector3.zero;
    }

    private void HandleOnTouch(DPRaycastHit touch){
        if (CandyFactoryIAPListener.IsOpening) {
            return;
        }

        // The store opens only when IAP is enabled and the scene type is sold but not owned;
        // otherwise the scene loads directly.
        if (CandyFactoryIAPHelper.Instance.IsIAPEnabled() && IsIAPButton() && !CandyFactoryIAPHelper.Instance.IsSceneTypePurchased(sceneType)) {
            CandyFactoryIAPHelper.Instance.OpenIAPShop(sceneType);
            return;
        }

        // Skipping the call while a load is running prevents starting a second scene load.
        if (!SceneLoader.IsLoading()) {
            SceneLoader.LoadScene (sceneType);
            FactorySelectSounds.Play ("StartScreenSelectionButton");
        }
    }

    void OnDestroy () {
        touch.OnTouch -= HandleOnTouch;
    }

    void Update () {
        bubble.transform.rotation = Quaternion.LookRotation(mainCamera.position - bubble.position);
    }

    /// <summary>
    /// Showing and hiding both overshoot to 1.25 and then settle at 1 or 0, over 0.6 seconds in
    /// total. Hiding returns before the bobbing loop and the sound start.
    /// </summary>
    public void ShowBubble(bool hide = false) {
        Sequence sequence = DOTween.Sequence();
        float scale = hide ? 0 : 1;
        sequence.Append (bubble.transform.DOScale (1.25f, 0.3f));
        sequence.Append (bubble.transform.DOScale (scale, 0.3f));
        sequence.Play();

        if (hide) {
            return;
        }

        sequence.OnComplete(MoveBubble);
        switch (popUp)
        {
            case PopUp.one:
                    FactorySelectSounds.Play("Popup1");
                break;
            case PopUp.two:
                    FactorySelectSounds.Play("Popup2");
                break;
            case PopUp.three:
                    FactorySelectSounds.Play("Popup3");
                break;
        }
    }

    private void MoveBubble(){
        move = DOTween.Sequence();
        // Moves one unit along the bubble's own up axis and back over two seconds, then restarts
        // through OnComplete. The loop runs until HideBubble kills it.
        move.Append(bubble.transform.DOLocalMove(bubble.InverseTransformPoint(bubble.TransformPoint(Vector3.zero) + bubble.up * movement), 1.0f).SetEase(Ease.Linear));
        move.Append(bubble.transform.DOLocalMove(Vector3.zero, 1.0f).SetEase(Ease.Linear));
        move.OnComplete(MoveBubble);
        move.Play();
    }

    public void HideBubble(){
        if (move != null) {
            // Kill(false) stops the loop without completing it, so the bubble does not jump to an
            // end position.
            move.Kill(false);
        }
        ShowBubble(true);
    }

    public void SetIAPSprite(Sprite iapBubbleSprite){
        // On first use, this caches the original sprite and the parent's scale and position so
        // that ResumeBubbleSprite can restore them.
        TryInitialiseBubbleSprite();
        bubbleRenderer.sprite = iapBubbleSprite;
        // The icon version shrinks the parent to three quarters and shifts it by iapIconOffset,
        // both measured from the cached values, so repeated calls do not compound.
        bubbleRenderer.transform.parent.localScale = bubbleParentScale*0.75f;
        bubbleRenderer.transform.parent.localPosition = bubbleParentPosition + iapIconOffset;
    }

    public void ResumeBubbleSprite(){
        TryInitialiseBubbleSprite();
        bubbleRenderer.sprite = bubbleOriginSprite;
        bubbleRenderer.transform.parent.localScale = bubbleParentScale;
        bubbleRenderer.transform.parent.localPosition = bubbleParentPosition;
    }

    public bool IsIAPButton(){
        return CandyFactoryIAPHelper.Instance.IsIAPType(sceneType);
    }

    private void TryInitialiseBubbleSprite(){
        if (bubbleRenderer == null){
            bubbleRenderer = bubble.GetComponent<SpriteRenderer>();
            bubbleOriginSprite = bubbleRenderer.sprite;
            bubbleParentScale = bubbleRenderer.transform.parent.localScale;
            bubbleParentPosition = bubbleRenderer.transform.parent.localPosition;
        }
    }
}
