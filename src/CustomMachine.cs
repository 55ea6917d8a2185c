/*
 * Base for machines that hold a gum. It raises move-in and move-out completion events, exposes the
 * gum drop point, plays a coloured splash at a given spot and can release every child drag.
 */
using UnityEngine;

public class CustomMachine : MonoBehaviour 
{
    public delegate void TransferHandler();

    public event TransferHandler MachineMoveInFinished;
    public event TransferHandler MachineMoveOutFinished;

    [SerializeField] private Transform winegumPutDownPoint;

    [SerializeField] private SplashesControllInWinegum splash;

    #region Custom Method

    /// <summary>
    /// The base version raises the completion event at once, with nothing to animate.
    /// </summary>
    public virtual void MoveInScreen ()
    {
        if (MachineMoveInFinished != null)
        {
            MachineMoveInFinished();
        }
    }

    public virtual void MoveOutOfScreen()
    {
        if (MachineMoveOutFinished != null)
        {
            MachineMoveOutFinished();
        }

    }

    public virtual void SetWinegum (Winegum winegum) { }

    public virtual Transform GetWinegumPutDownPoint ()
    {
        return winegumPutDownPoint;
    }

    public virtual void SimulateSplashes (Transform pos, Color color)
    {
        splash.MyTransform.position = pos.position;
        splash.SetColor(color);
        splash.Simulate();
    }

    /// <summary>
    /// Any drag in progress is stopped before each collider is disabled, so no child stays held or
    /// can be picked up again.
    /// </summary>
    public virtual void DisableAndReleaseAllDrag ()
    {
        ZenvoRix.DPDragOnPlane[] drags = GetComponentsInChildren<ZenvoRix.DPDragOnPlane>();

        foreach(ZenvoRix.DPDragOnPlane d in drags)
        {
            if (d.userDragging)
            {
                d.StopDragging();
            }

            d.GetComponent<Collider>().enabled = false;            
        }
    }
    #endregion
}
