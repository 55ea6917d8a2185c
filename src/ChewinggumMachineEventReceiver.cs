/*
 * Forwards its three public calls (wrap, unwrapped and exit) to the ChewinggumMachine found on
 * this object or a parent during Awake.
 */
using UnityEngine;

public class ChewinggumMachineEventReceiver : MonoBehaviour
{
    private ChewinggumMachine machine;

    void Awake()
    {
        machine = GetComponentInParent<ChewinggumMachine>();
    }

    public void MachineBigToSmall()
    {
        machine.Wrap();
    }

    public void TurnedBig()
    {
        machine.Unwrapped();
    }

    public void TurnedSmall()
    {
        machine.ExitMachine();
    }
}
