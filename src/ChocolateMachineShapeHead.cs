/*
 * Drives the shape-mold head of the chocolate machine. SetShape installs a mold by scaling the
 * chosen headShapes entry up and the rest down, and stores that mold's mesh and texture.
 * PerformAction, hooked to the base OnPerformAction event, lowers the head and then applies the
 * stored mesh and texture to the chocolate. The canSwitchHead flag ties the two together:
 * installing or pressing a mold locks further swaps, and dragging inside the chocolate range or
 * ending a drag unlocks them.
 */
using UnityEngine;
using DG.Tweening;

public class ChocolateMachineShapeHead : ChocolateMachineHead {
    [SerializeField] private Transform[] headShapes;
    [SerializeField] private ChocolateShape currentShape;
    [SerializeField] private float movingUpDownDistance = 3;
    [SerializeField] private float changeShapeTime = 0.5f;
    [SerializeField] private GameObject steam;

    private Mesh mesh;
    private Texture2D texture;
    /// <summary>
    /// Guards SetShape. It is cleared after each mold change or press and set again by the drag
    /// callbacks.
    /// </summary>
    private bool canSwitchHead = true;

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
    protected override void OnDragging()
    {
        base.OnDragging();

        // Re-arms swapping once the arm is dragged over the chocolate, so a mold that was just
        // installed or pressed cannot be swapped again until the arm moves there.
        if (isInChocolateRange && !canSwitchHead)
        {
            canSwitchHead = true;
        }
    }

    protected override void OnDragEnd()
    {
        base.OnDragEnd();
        canSwitchHead = true;
    }
    #endregion

    #region Custom Methods
    protected void PerformAction(Vector3 position, Vector2 textCoord)
    {
        // Moves the head along its local down axis by movingUpDownDistance (3 by default) over a
        // third of workTime. The press happens only when that tween completes.
        Vector3 moveDirection = -head.up * movingUpDownDistance;
        head.DOMove(head.position + moveDirection, workTime / 3).OnComplete(() => { ChangeShape(); });
    }

    public void ChangeShape()
    {
        machineArm.PutSplash(head.position);
        chocolateCustomizationHolder.ChangeShape(mesh, texture);
        PutSteam();
        // MoveBack runs another third of workTime later, so lowering and raising together take two
        // thirds of workTime.
        Invoke("MoveBack", workTime / 3);
        StopDripping();
        ChocolateSounds.Play("ArmShapeChocolate");
        canSwitchHead = false;
    }

    private void PutSteam()
    {
        // Spawns the steam at the chocolate's position, points it straight up, and destroys the
        // instance after twice its particle start lifetime.
        GameObject steamEffect = Instantiate(steam, machineArm.GetChocolate().MyTransform.position, steam.transform.rotation);
        steamEffect.transform.forward = Vector3.up;
        ParticleSystem effectParticle = steamEffect.GetComponent<ParticleSystem>();
        effectParticle.Play();
        Destroy(steamEffect, effectParticle.startLifetime * 2);
    }

    public void SetShape(ChocolateShape shape, Mesh shapeMesh, Texture2D meshText)
    {
        if (canSwitchHead)
        {
            // Example: for a shape whose enum value is 2, headShapes[2] grows to full scale over
            // changeShapeTime and every other entry shrinks to zero. The array order must match
            // the ChocolateShape values.
            for (int i = 0; i < headShapes.Length; i++)
            {
                if (i == (int)shape)
                {
                    headShapes[i].DOScale(Vector3.one, changeShapeTime);
                }
                else
                {
                    headShapes[i].DOScale(Vector3.zero, changeShapeTime);
                }
            }

            currentShape = shape;
            mesh = shapeMesh;
            texture = meshText;

            if (shape == ChocolateShape.none)
            {
                isReady = false;
            }
            else
            {
                isReady = true;
            }

            ChocolateSounds.Play("ArmMoldChange");
            canSwitchHead = false;
        }
    }

    public bool CanSwitchHead()
    {
        return canSwitchHead;
    }

    // Used by ChocolateUtilShape
    public ChocolateShape GetCurrentShape()
    {
        return currentShape;
    }
    #endregion
}
