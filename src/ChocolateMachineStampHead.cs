/*
 * Drives the stamp head. PerformAction, hooked to the base OnPerformAction event, pushes the head
 * toward the target point while turning the arm. PutAStamp then writes the stamp pixels into the
 * chocolate texture at the given texture coordinate, rotated by the arm's angle to the chocolate.
 * SetStamp swaps the stamp by shrinking and regrowing the model and updating the projector shadow
 * that previews it. The shadow is shown or hidden by tweening the projector's orthographic size
 * between projectorOrthoSize and 0.
 */
using UnityEngine;
using DG.Tweening;

public class ChocolateMachineStampHead : ChocolateMachineHead {
    [SerializeField] private Transform model;
    [SerializeField] private ChocolateStampHolder[] stamps;
    [SerializeField] private ChocolateStamp currentStamp;
    [SerializeField] private Projector projector;
    [SerializeField] private float movingDistance = 0.5f;
    [SerializeField] private float projectorOrthoSize = 1.3f;
    [SerializeField] private Renderer stampVisual;

    /// <summary>
    /// Pixel data of the installed stamp. It is left unchanged when the None stamp is selected.
    /// </summary>
    private ChocolateDrawable stamp;
    private Vector3 dragEndHeadPos;
    private bool isInChocolateArea;

    #region Unity Callbacks
    private void Awake()
    {
        OnPerformAction += PerformAction;
    }

    private void OnDestroy()
    {
        OnPerformAction -= PerformAction;
    }
    #endregion

    #region Implemented Methods
    #endregion

    public override void Enable()
    {
        base.Enable();

        // The shadow comes back only if a stamp is installed and its model has finished growing.
        if(isReady)
        {
            EnableShadow();
        }
    }

    public override void Disable()
    {
        base.Disable();
        DisableShadow();
    }

    #region Custom Methods
    protected void PerformAction(Vector3 position, Vector2 textCoord)
    {
        // Moves the head movingDistance (0.5 by default) toward the target over a third of
        // workTime. The stamp is applied only when that move completes.
        Vector3 moveDirection = (position - head.position).normalized * movingDistance;
        head.DOMove(head.position + moveDirection, workTime / 3).OnComplete(() => { PutAStamp(textCoord); });

        // Turns the arm over the same duration to face the head's end position, using the
        // direction after CopyChangeY(0).
        machineArm.MyTransform.DORotate((Quaternion.LookRotation(((head.position + moveDirection) - machineArm.MyTransform.position)
            .CopyChangeY(0))).eulerAngles, workTime / 3);

        // The shadow stays hidden during the press and is restored by PutAStamp.
        DisableShadow();
    }

    private void PutAStamp(Vector2 position)
    {
        ChocolateSounds.Play("StampPattern");
        machineArm.PutSplash(head.position);

        Vector3 armToChocolate = machineArm.GetChocolate().MyTransform.position - machineArm.MyTransform.position;
        // The stamp rotation is the yaw, in degrees, of the arm-to-chocolate direction, so the
        // print follows the side the arm approaches from.
        float angle = Quaternion.LookRotation(armToChocolate.CopyChangeY(0)).eulerAngles.y;
        chocolateCustomizationHolder.AddStamp(position, stamp.pixels, stamp.width, stamp.height, angle);
        // Both calls run a third of workTime after contact, so the head and its shadow return
        // together.
        Invoke("MoveBack", workTime / 3);
        Invoke("EnableShadow", workTime / 3);
    }

    public void SetStamp(ChocolateStamp stampType)
    {
        currentStamp = stampType;
        // stamps is indexed by the ChocolateStamp value, so its order must match the enum.
        ChocolateDrawable newStamp = stamps[(int)stampType].GetDrawable();
        var shadow = stamps[(int)stampType].GetShadow();
        var scale = Vector3.one * 0.7f;

        DisableShadow();

        // The model shrinks over 0.1 s before anything changes. None leaves it at zero scale and
        // not ready. Any other stamp regrows the model to 0.7 over 0.15 s and is marked ready only
        // when that regrowth finishes.
        model.DOScale(0, 0.1f).OnComplete(() => 
        {
            Texture2D visual = stamps[(int)stampType].GetVisual();

            if (stampType == ChocolateStamp.None)
            {
                isReady = false;
            }
            else
            {
                model.DOScale(scale, 0.15f).OnComplete(() => 
                {
                    isReady = true;
                });

                stampVisual.material.mainTexture = visual;
                stamp = newStamp;
                projector.material.SetTexture("_ShadowTex", shadow);
                EnableShadow();
            }
        });
    }

    public ChocolateStamp GetCurrentStamp()
    {
        return currentStamp;
    }

    private void EnableShadow()
    {
        DOTween.To(() => projector.orthographicSize, x => projector.orthographicSize = x, projectorOrthoSize, 0.1f);
    }

    private void DisableShadow()
    {
        DOTween.To(() => projector.orthographicSize, x => projector.orthographicSize = x, 0, 0.1f);
    }
    #endregion
}
