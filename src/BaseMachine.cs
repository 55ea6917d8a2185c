/*
 * Tracks the candy inside a machine: EnterMachine marks it busy and tells the candy, and
 * ExitMachine tells the candy it left only while busy.
 */
using UnityEngine;

using ZenvoRix;

[RequireComponent(typeof(DPRaycastReceiver))]
[SelectionBase]
public class BaseMachine : MonoBehaviour
{
    private bool isBusy;
    protected Candy candyInside;

    public virtual void EnterMachine(Candy candy)
    {
        isBusy = true;

        candyInside = candy;
        candyInside.EnteredMachine(this);
    }

    public virtual void ExitMachine()
    {
        if (isBusy)
        {
            isBusy = false;

            candyInside.LeftMachine(this);
        }
    }

    public bool IsBusy()
    {
        return isBusy;
    }
}
