/*
 * A two-step finish button with a hinged cover. The first touch opens the cover, and touches while
 * it is open raise OnTouch. The cover closes by itself moveTime + coverOpenTime after opening, and
 * each accepted press restarts that timer. isBusy ignores touches while the cover is rotating in
 * either direction.
 */
using System;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(ZenvoRix.DPRaycastReceiver))]
public class ChocolateFinishButton : MonoBehaviour
{
    [SerializeField] private float moveTime = 0.5f;
    [SerializeField] private Transform cover;
    [SerializeField] private Transform coverOpenPoint;
    [SerializeField] private float coverOpenTime = 3f;
    [SerializeField] private Transform coverClosePoint;
    bool isCoverOpen = false;
    bool isBusy = false;

    public event System.Action OnTouch;

    private void Awake()
    {
        this.GetComponent<ZenvoRix.DPRaycastReceiver>().OnTouch += OnTouchedFinishButton;
    }

    private void OnDestroy()
    {
        this.GetComponent<ZenvoRix.DPRaycastReceiver>().OnTouch -= OnTouchedFinishButton;
    }

    private void OnTouchedFinishButton(ZenvoRix.DPRaycastHit rayHit)
    {
        if (!isBusy)
        {
            if (isCoverOpen)
            {
                if (OnTouch != null)
                    OnTouch();
                ChocolateSounds.Play("GreenButton");
                CancelInvoke("CloseCover");
                // With the defaults, 0.5 + 3 = 3.5 s, the cover closes 3.5 s after the last press.
                Invoke("CloseCover", moveTime + coverOpenTime);
            }
            else
            {
                OpenCover();
            }
        }
    }

    private void OpenCover()
    {
        isBusy = true;
        isCoverOpen = true;
        cover.DOLocalRotate(coverOpenPoint.localRotation.eulerAngles, moveTime)
        .OnComplete(() =>
        {
            isBusy = false;
        });
        // The timer is counted from the start of opening, so the cover stays fully open for
        // coverOpenTime once its moveTime rotation ends.
        Invoke("CloseCover", moveTime + coverOpenTime);
        ChocolateSounds.Play("ExitButtonLidOpen");
    }

    private void CloseCover()
    {
        isBusy = true;
        isCoverOpen = false;
        cover.DOLocalRotate(coverClosePoint.localRotation.eulerAngles, moveTime)
        .OnComplete(() =>
        {
            isBusy = false;
        });
        ChocolateSounds.Play("ExitButtonLidClose");
    }
}
