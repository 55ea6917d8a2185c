/*
 * Records whether a board slot is empty or full; slots start full until SetEmpty is called.
 */
using UnityEngine;

public class SlotOnBoard : MonoBehaviour
{
    public enum State
    {
        empty,
        full
    }

    public State state = State.full;

    public void SetEmpty()
    {
        state = State.empty;
    }

    public void SetFull()
    {
        state = State.full;
    }

    public State GetState()
    {
        return state;
    }
}
