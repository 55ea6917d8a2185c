/*
 * Works as a timed lock on a spawn point. UseEntryPoint marks it busy and Invoke frees it 0.7
 * seconds later, and IsEntryPointFree reports the current state.
 */
using UnityEngine;

/// <summary>
/// Screen system/Feeding/FieldCandyFactory/Candy/CandyEntryPoint.prefab
/// </summary>
public class CandyEntryPoint : MonoBehaviour {

    public enum entryState {
        Busy, Free
    }

    private entryState state = entryState.Free;

    public bool IsEntryPointFree() {
        if (state == entryState.Free) {
            return true;
        }
        return false;
    }

    public void UseEntryPoint() {
        state = entryState.Busy;
        Invoke("FreeEntryPoint", 0.7f);
    }

    private void FreeEntryPoint() {
        state = entryState.Free;
    }


}
