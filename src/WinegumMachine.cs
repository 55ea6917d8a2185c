/*
 * A machine that can be chained to the next one. On exit, a winegum with a linked next machine
 * keeps physics off and is handed straight to it; otherwise physics is switched on. Either way its
 * rotation is reset. CanCandyExit allows the exit only when the next machine and the one after it
 * are both free.
 */
using UnityEngine;
using DG.Tweening;

public class WinegumMachine : BaseMachine
{
    [SerializeField]
    protected WinegumMachine attachedMachineOut;

    protected Winegum winegum
    {
        // The cast gives null when the stored candy is not a Winegum.
        get { return candyInside as Winegum; }
        set { candyInside = value; }
    }
    public override void EnterMachine(Candy candy)
    {
        base.EnterMachine(candy);
    }

    public override void ExitMachine()
    {
        base.ExitMachine();
        if (attachedMachineOut)
        {
            winegum.DisablePhysics();
            attachedMachineOut.EnterMachine(winegum);
        }
        else
            winegum.EnablePhysics();

        winegum.MyTransform.rotation = Quaternion.identity;
    }

    public bool CanCandyExit()
    {
        if(attachedMachineOut)
        {
            if (!attachedMachineOut.IsBusy() && !attachedMachineOut.IsAttachedMachineBusy())
                return true;
            else
                return false;
        }
        return true;
    }

    public bool IsAttachedMachineBusy()
    {
        return attachedMachineOut && attachedMachineOut.IsBusy();
    }

}
