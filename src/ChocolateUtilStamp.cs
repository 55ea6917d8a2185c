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
        ChocolateStamp temp = (head as ChocolateMachineStampHead).GetCurrentStamp();
        (head as ChocolateMachineStampHead).SetStamp(stampType);

        stampType = (container as ChocolateUtilsContainerStamp).SetStamp(temp);
    }
    #endregion

    #region Custom Methods
    public void SetStamp(ChocolateStamp newStamp)
    {
        stampType = newStamp;
    }
    #endregion
}
