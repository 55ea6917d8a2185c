/*
 * Takes each winegum the finish button hands over, removes its drag, raycast, color-change,
 * surface and floating components, records it, and tweens it through a pipe into the basket's next
 * empty slot. When the basket reports full, the basket slides out over two seconds, then every
 * recorded winegum is registered with CandyManager and the result screen loads. Start must
 * subscribe to both child events before either one fires.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class GetWinegumController : MonoBehaviour
{
    [SerializeField]
    private Transform pipeNodeStart;

    [SerializeField]
    private Transform pipeNodeEnd;

    [SerializeField]
    private Transform basketMoveOutPoint;

    WinegumFinishButton finishButton;

    BasketForWinegum basket;

    /// <summary>
    /// Winegums in the order they were sent; the list is only read once the basket is full.
    /// </summary>
    List<Candy> winegumList;

    // Start is called before the first frame update
    void Start()
    {
        finishButton = GetComponentInChildren<WinegumFinishButton>();
        finishButton.GetWinegumForBasket += HandleGetWinegumForBasket;

        basket = GetComponentInChildren<BasketForWinegum>();
        basket.OnBasketFull += HandleOnBasketFull;

        winegumList = new List<Candy>();
    }

    private void HandleOnBasketFull()
    {
        WinegumScene.Instance.winegumSoundPlayer.Play("BasketSlideOut");
        basket.MyTransform.DOLocalMoveX(basketMoveOutPoint.localPosition.x, 2)
            .OnComplete(() => 
        {
            foreach (Candy winegum in winegumList)
            {
               CandyManager.AddCustomisedCandy(winegum);
            }
               SceneLoader.LoadScene(SceneType.resultscreen);
        });        
    }

    private void HandleGetWinegumForBasket(Winegum winegum)
    {
        DisableSelectedByHand(winegum);
        Destroy(winegum.GetComponent<ZenvoRix.DPDragOnPlane>());
        ZenvoRix.DPRaycastReceiver raycastReceiver = winegum.GetComponent<ZenvoRix.DPRaycastReceiver>();
        if (raycastReceiver != null)
        {
            Destroy(raycastReceiver);
        }
        ChangeColorGradually changeGradually = winegum.GetComponent<ChangeColorGradually>();
        if (changeGradually!=null)
        {
            Destroy(changeGradually);
        }
            ZenvoRix.DPColliderSurfaceController surfaceController = winegum.GetComponent<ZenvoRix.DPColliderSurfaceController>();
        if (surfaceController != null)
        {
            Destroy(surfaceController);
        }

        // Removing this stops its per-frame lift and random pushes from acting on the gum while
        // tweens move it.
        FloatInColorMachine floatInColorMachine = winegum.GetComponent<FloatInColorMachine>();
        if (floatInColorMachine!=null)
        {
            Destroy(floatInColorMachine);
        }

        winegumList.Add(winegum);
        // Unparented so the gum no longer follows its old parent during the world-space moves.
        winegum.MyTransform.parent = null;
        winegum.MyTransform.DOScale(Vector3.one*0.65f, 0.1f);
        // The pipe trip takes 0.1s to the start node plus 0.3s to the end node, and then the
        // basket places the gum.
        winegum.MyTransform.DOMove(pipeNodeStart.position, 0.1f).OnComplete(() =>
        {
                WinegumScene.Instance.winegumSoundPlayer.Play("WinegumSucked");
            winegum.MyTransform.DOMove(pipeNodeEnd.position, 0.3f).OnComplete(()=> {
                basket.PutWinegumOnEmptySlot(winegum); });            
        });
    }

    void DisableSelectedByHand(Winegum winegum)
    {
        // A disabled collider drops out of Physics.RaycastAll, so the hands can no longer pick
        // this gum.
        winegum.GetCollider().enabled = false;
    }
}
