/*
 * While a gum is being drawn into a machine, this trigger ejects any other gum that enters it. The
 * gum is shrunk to nothing, moved to respawnPoint and grown back. Enable arms the checker for the
 * gum inside, and Disable disarms it once that gum has arrived. The gum's respawning flag keeps it
 * from being caught again while its tweens run.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumMachineChecker : MonoBehaviour
{
    [SerializeField]
    private Transform respawnPoint;
    [SerializeField]
    private float moveTime = 1f;

    private Chewinggum gumInMachine;
    Tween smallerTween;

    public void Enable(Chewinggum gum)
    {
        GetComponent<Collider>().enabled = true;
        gumInMachine = gum;
    }

    public void Disable()
    {
        GetComponent<Collider>().enabled = false;
        gumInMachine = null;
    }


    private void OnTriggerEnter(Collider col)
    {
        // gumInMachine is null while disarmed, so nothing is ejected then.
        if (gumInMachine)
        {
            Chewinggum gum = col.GetComponent<Chewinggum>();
            if (gum && gum != gumInMachine && !gum.IsBusy() && !gum.IsRespawning)
            {
                MoveGumOut(gum);
            }
        }
    }

    /// <summary>
    /// Repeated every physics step, so a gum that was busy or respawning when it entered is still
    /// ejected once it is free.
    /// </summary>
    private void OnTriggerStay(Collider col)
    {
        if (gumInMachine)
        {
            Chewinggum gum = col.GetComponent<Chewinggum>();
            if (gum && gum != gumInMachine && !gum.IsBusy() && !gum.IsRespawning)
            {
                MoveGumOut(gum);
            }
        }
    }

    private void MoveGumOut(Chewinggum gum)
    {
        // With its collider and physics off, the gum cannot collide or be pushed while it is
        // scaled down.
        gum.MyCollider.enabled = false;

        gum.DisablePhysics();
        
        // The original scale is captured before shrinking so the gum grows back to its own size.
        Vector3 startScale = gum.MyTransform.localScale;

        gum.SetRespawningState(true);
        // Each half of moveTime covers one phase: with the default of 1s, the gum shrinks for 0.5s
        // and grows for 0.5s.
        gum.MyTransform.DOScale(0, moveTime / 2).OnComplete(
            delegate ()
            {
                RespawnGum(startScale, gum);
            });


    }

    private void RespawnGum(Vector3 startScale, Chewinggum gum)
    {
        gum.MyTransform.position = respawnPoint.position;
        gum.MyCollider.enabled = true;
        SetGumBiggerAgain(startScale, gum);
    }

    private void SetGumBiggerAgain(Vector3 startScale, Chewinggum gum)
    {
        gum.MyTransform.DOScale(startScale, moveTime / 2).OnComplete(
            delegate () {
        // Respawning ends only once the gum is back at full size.
        gum.SetRespawningState(false);
        gum.EnablePhysics(); }
        );

    }

    private void OnDestroy()
    {
        smallerTween.Kill();
    }

}
