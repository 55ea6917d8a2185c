/*
 * Candy subclass that tracks a chocolate colour type and the start, current and previous colours,
 * delegating customisation to a serialized ChocolateCustomizationManager. The physics overrides
 * set the mesh collider opposite to the rigidbody: off while physics runs, on while kinematic.
 */
using UnityEngine;

public class Chocolate : Candy
{
    [SerializeField]
    private ChocolateCustomizationManager customizationManager;

    [SerializeField]
    private ChocolateColour chocolateColour = ChocolateColour.Milk;

    [SerializeField]
    private MeshCollider meshCol;

    [SerializeField]
    private Color startColor;
    private Color currentColour;
    private Color previousColour;

    private bool isCustomized;

    protected override void Awake()
    {
        // base.Awake runs first, so registration and the Sweet taste are set before the manager is
        // initialised.
        base.Awake();

        customizationManager.Initialise(this);

        SetChocolateColour(chocolateColour, startColor);
        
        // SetChocolateColour just copied the default current colour into previousColour, so both
        // fields are reset to startColor here.
        currentColour = startColor;
        previousColour = startColor;
    }

    public ChocolateCustomizationManager GetCustomizationManager()
    {
        return customizationManager;
    }

    public override void EnablePhysics()
    {
        base.EnablePhysics();
        meshCol.enabled = false;
    }

    public override void DisablePhysics()
    {
        base.DisablePhysics();
        meshCol.enabled = true;
    }

    public void CleanTheChocolate()
    {
        customizationManager.DisableMeshCollider();
        customizationManager.FinishedCustomising();
    }

    public void SetCustomized()
    {
        isCustomized = true;
    }

    public bool IsCustomized()
    {
        return isCustomized;
    }

    public void SetChocolateColour(ChocolateColour newChocolateColour, Color newColor)
    {
        // The replaced colour becomes previousColour: after changing A to B and then B to C,
        // previous is B.
        previousColour = currentColour;

        chocolateColour = newChocolateColour;
        currentColour = newColor;
        SetColor(newColor);
    }

    public ChocolateColour GetChocolateColour()
    {
        return chocolateColour;
    }

    public Color GetStartColor()
    {
        return startColor;
    }

    public Color GetPreviousColor()
    {
        return previousColour;
    }

	public int GetNumberOfFruitsNuts()
	{
		return customizationManager.GetFruitsNuts().Count;
	}
}
