/*
 * Takes gums off one rail path and moves them in a straight line to exitPosition at their entry
 * speed. It then hands them back to physics, moving along the exit's forward axis at half that
 * speed.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumSwapRail : MonoBehaviour
{
    [SerializeField]
    private ChewinggumRailPath path;
    [SerializeField]
    private Transform exitPosition;

    #region Init
    void Awake()
    {
        path.OnCompletedPath += OnCompletedPath;
    }

    void OnDestroy()
    {
        path.OnCompletedPath -= OnCompletedPath;
    }
    #endregion

    #region Events
    void OnCompletedPath(Chewinggum gum, float entranceVelocity)
    {
        // Time is distance over speed, e.g. 3 units at 6 units/s gives 0.5 s.
        float duration = (exitPosition.position - gum.MyTransform.position).magnitude / entranceVelocity;
        gum.MyTransform.DOMove(exitPosition.position, duration)
            .SetEase(Ease.Linear)
            .OnComplete(() => Move(gum, entranceVelocity));
    }

    void Move(Chewinggum gum, float velocity)
    {
        // Turned back on here because the rail path switched physics and the collider off for the
        // ride.
        gum.EnablePhysics();
        gum.MyCollider.enabled = true;
        gum.MyRigidbody.velocity = exitPosition.forward * velocity / 2f;
    }
    #endregion
}
