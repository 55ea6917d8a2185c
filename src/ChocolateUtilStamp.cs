/*
 * Represents a stamp slot that swaps stamps with the machine. On entering range it reads the
 * head's current stamp, installs its own stamp on the head, and keeps whatever stamp the container
 * returns for the head's old one.
 */
using UnityEngine;

public class ChocolateUtilStamp : ChocolateUtil {
    private ChocolateStamp stampType;

    #region Unity Callbacks
    #endregion

    #region Implemented Methods
    protected override void MachineEnteredInteractRange()
    {
        base.MachineEnteredInteractRange();

        ChocolateSounds.Play("StampMold");
        // The head's stamp must be read before SetStamp replaces it.
        ChocolateStamp machineStamp = (head as ChocolateMachineStampHead).GetCurrentStamp();
        (head as ChocolateMachineStampHead).SetStamp(stampType);

        stampType = (container as ChocolateUtilsContainerStamp).SetStamp(machineStamp);
    }
    #endregion

    #region Custom Methods
    public void SetStamp(ChocolateStamp newStamp)
    {
        stampType = newStamp;
    }
    #endregion
}
