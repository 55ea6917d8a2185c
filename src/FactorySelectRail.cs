/*
 * Plays the rail's up animation whenever a collider enters its trigger and the down animation
 * whenever one leaves, and lowers it once two seconds after start.
 */
using UnityEngine;

public class FactorySelectRail : MonoBehaviour
{
    [SerializeField] private new Animation animation;

    void Start()
    {
        Invoke("MoveDown", 2);
    }

     void OnTriggerEnter(Collider collider)
    {
        MoveUp();
    }

    void OnTriggerExit(Collider collider)
    {
        MoveDown();
    }

    void MoveUp()
    {
        animation.Play("RailMoveUp");
    }

    void MoveDown()
    {
        animation.Play("RailMoveDown");
    }

}
