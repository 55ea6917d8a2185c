/*
 * Once anything collides with this floor, the belt texture starts scrolling by speed per second,
 * and it never stops afterwards. Every collision plays the drop sound.
 */
using UnityEngine;

public class ChocolateConveyorFloor : MonoBehaviour
{
    [SerializeField] private GameObject splash;
    [SerializeField] private Conveyor[] conveyorBelts;
    [SerializeField] private Vector2 speed;
    [SerializeField] private Renderer beltAnimation;
    bool chocolateEntered;

    void OnCollisionEnter(Collision collision)
    {
        chocolateEntered = true;
        ChocolateSounds.Play("ChocolateDrop");
    }

    private void Update()
    {
        if (chocolateEntered)
        {
            beltAnimation.material.mainTextureOffset += Time.deltaTime * speed;
        }
    }
}
