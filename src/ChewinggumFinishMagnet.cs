/*
 * Each physics step pulls toward this object every gum that is not busy, has been out longer than
 * ChewinggumMagnet.timeToStartAttracting and lies in the gravitation area.
 */
using UnityEngine;

public class ChewinggumFinishMagnet : MonoBehaviour
{
    [SerializeField]
    private ChewinggumGravitationArea gravitationArea;
    [SerializeField]
    private float distanceToGrab = 1f;

    #region Updates
    void FixedUpdate()
    {
        foreach (Candy candy in CandyManager.GetAllActiveCandies())
        {
            Chewinggum chewinggum = candy as Chewinggum;
            float timerValue = chewinggum.GetTimer();
            if (!chewinggum.IsBusy() && timerValue > ChewinggumMagnet.timeToStartAttracting && gravitationArea.Contains(chewinggum))
            {
                Vector3 direction = transform.position - chewinggum.MyTransform.position;
                // The timer becomes a fraction of full attraction, clamped to 1, and is then
                // squared: timer 30 of 60 gives 0.5, then 0.25 × 9.81 ≈ 2.45, while any timer of
                // 60 or more gives the full force.
                float normValue = Mathf.Clamp(timerValue, 0f, ChewinggumMagnet.timeToFullyAttract) / ChewinggumMagnet.timeToFullyAttract;
                float force = Mathf.Pow(normValue, 2f) * ChewinggumMagnet.fullAttractingForce;
                chewinggum.MyRigidbody.AddForce(direction.normalized * force);
            }
        }
    }
    #endregion
}
