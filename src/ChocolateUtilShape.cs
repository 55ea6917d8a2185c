/*
 * Represents one shape mold on the shape conveyor and swaps it with the machine's mold when the
 * machine comes within reach. Start scales up the headShapes model that matches the serialized
 * shape. On entering range, if the machine's shape head allows a swap, the mold gives its shape,
 * mesh and texture to the head and takes the head's previous shape in return. If the mold ends up
 * with the empty none shape, it asks the container to move it on.
 */
using UnityEngine;
using DG.Tweening;

public class ChocolateUtilShape : ChocolateUtil {
    [SerializeField] private Mesh currentMesh;
    [SerializeField] private Mesh[] meshes;
    [SerializeField] private Texture2D currentTexture;
    [SerializeField] private Texture2D[] textures;
    [SerializeField] private Transform[] headShapes;
    [SerializeField] private ChocolateShape currentShape;
    [SerializeField] private Animation hintAnimation;

    #region Unity Callbacks
    private void Start()
    {
        // meshes, textures and headShapes are all indexed by the ChocolateShape value.
        // currentTexture keeps its serialized value here.
        int index = (int)currentShape;
        currentMesh = meshes[index];

        for (int i = 0; i < headShapes.Length; i++)
        {
            if (i == index)
            {
                headShapes[i].DOScale(1, 0.3f);
            }
            else
            {
                headShapes[i].DOScale(0, 0.3f);
            }
        }
    }
    #endregion

    #region Implemented Methods
    protected override void MachineEnteredInteractRange()
    {
        base.MachineEnteredInteractRange();

        ChocolateMachineShapeHead shapeHead = machine.GetEnabledHead() as ChocolateMachineShapeHead;

        if (shapeHead.CanSwitchHead())
        {
            // This will be used to swap with machine
            ChocolateShape machineCurrentShape = shapeHead.GetCurrentShape();

            // Example: this mold holds shape 1 and the head holds shape 3. The head receives shape
            // 1, then this mold loads meshes[3] and textures[3] and shows headShapes[3].
            shapeHead.SetShape(currentShape, currentMesh, currentTexture);

            // Then grab machine stuff to replace current
            int index = (int)machineCurrentShape;
            currentMesh = meshes[index];
            currentShape = machineCurrentShape;
            currentTexture = textures[index];

            for (int i = 0; i < headShapes.Length; i++)
            {
                if (i == index)
                {
                    headShapes[i].DOScale(1, 0.3f);
                }
                else
                {
                    headShapes[i].DOScale(0, 0.3f);
                }
            }

            if (currentShape == ChocolateShape.none)
            {
                (container as ChocolateUtilsContainerShape).Switch();
            }
        }
        // Reported even when no swap took place.
        container.Interacted();
    }
    #endregion

    #region Custom Methods
    public void ShowHint()
    {
        hintAnimation.Play("SwingShape");
    }
    #endregion
}
