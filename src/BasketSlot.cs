/*
 * Holds one basket position's empty-or-full flag, which the basket scans to find the next free
 * slot.
 */
using UnityEngine;

public class BasketSlot : MonoBehaviour
{
    public enum State
    {
        empty,
        full
    }

    public State state = State.empty;

    public State GetState()
    {
        return state;
    }

    public void SetState(State newState)
    {
        state = newState;
    }
}
