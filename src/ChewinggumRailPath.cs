/*
 * Rail that catches a fast gum entering its trigger roughly along its forward axis and tweens it
 * through waypoints above its track pieces, recolouring each piece as the gum passes. While
 * riding, the gum's physics and collider are off, and only one gum rides at a time. On arrival,
 * OnCompletedPath hands the gum and its entry speed to listeners, which decide where it goes next.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumRailPath : MonoBehaviour
{
    public delegate void PathHandler(Chewinggum gum, float velocity);
    public event PathHandler OnCompletedPath;

    [SerializeField]
    private ChewinggumRailTrack[] path;
    [SerializeField]
    private float maxDiffAngle = 30f;
    [SerializeField]
    private float minVelocity = 5f;
    [SerializeField]
    private float pathYOffset = 0.5f;
    [SerializeField]
    private Color[] colors;
    [SerializeField]
    private bool needGumCustomized;

    private int colorCounter;
    private int lastSegment = -1;
    private Vector3[] waypoints;
    private float pathLength;
    private float entranceVelocity;
    
    private Tween tween;
    private Chewinggum gum;

    #region Init
    void Awake()
    {
        waypoints = new Vector3[path.Length];
        for (int i = 0; i < path.Length; i++)
        {
            // Each waypoint sits pathYOffset along the track piece's up axis.
            waypoints[i] = path[i].MyTransform.position + path[i].MyTransform.up * pathYOffset;
            if (i < path.Length - 1)
                pathLength += (waypoints[i] - waypoints[i + 1]).magnitude;
        }

        // Average segment length rather than the total: pieces 2 and 4 units apart over three
        // tracks give 6 / 2 = 3.
        pathLength /= (path.Length - 1);
    }
    #endregion

    #region Events
    void OnTriggerEnter(Collider col)
    {
        // Proceeds only while no gum is riding this path.
        if (!gum)
        {

            Chewinggum gum = col.GetComponent<Chewinggum>();
            if (gum && !gum.IsBusy())
            {
                // Rejects a gum last grabbed more than 2 s ago.
                if (Time.time - gum.GetLastGrabTime() > 2)
                {
                    return;
                }

                if (needGumCustomized)
                {
                    // The customisation requirement applies only when both this path's flag and
                    // the FinishRailHelper flag are set.
                    if (FinishRailHelper.needGumCustomized && !gum.IsCustomised())
                    {
                        return;
                    }
                }

                Vector3 velocity = gum.MyRigidbody.velocity;

                // Speed must exceed minVelocity, and direction must lie within maxDiffAngle of the
                // trigger's forward axis.
                if (velocity.magnitude > minVelocity && Vector3.Angle(velocity, transform.forward) < maxDiffAngle)
                {
                    this.gum = gum;
                    FollowPath(this.gum);
                }
            }
        }
    }
    #endregion

    #region Internal
    void FollowPath(Chewinggum chewingGum)
    {
        entranceVelocity = gum.MyRigidbody.velocity.magnitude;
        // Duration comes from entry speed: pathLength 3 at 6 units/s gives 0.5 s.
        float duration = pathLength / entranceVelocity;
        lastSegment = -1;

        tween = chewingGum.MyTransform.DOPath(waypoints, duration, PathType.Linear).SetEase(Ease.Linear)
            .OnUpdate(MoveUpdate)
            .OnComplete(OnComplete);

        chewingGum.DisablePhysics();
        chewingGum.MyCollider.enabled = false;
        colorCounter = Random.Range(0, colors.Length);
        ChewinggumSounds.Play("Tube");
    }

    void MoveUpdate()
    {
        // Elapsed fraction times piece count, e.g. 5 pieces at 45% gives 2; lastSegment rises by
        // at most one per call, so skipped pieces are coloured on following frames.
        int newSegment = (int)(tween.ElapsedPercentage(true) * path.Length);
        if (newSegment > lastSegment)
        {
            lastSegment++;
            colorCounter++;
            if (colorCounter >= colors.Length)
            {
                colorCounter = 0;
            }
            if (lastSegment < path.Length)
                path[lastSegment].ChangeColor(colors[colorCounter], 0.3f);
        }
    }

    void OnComplete()
    {
        if (OnCompletedPath != null)
        {
            OnCompletedPath(gum, entranceVelocity);
        }

        // Cleared after listeners run, so the path accepts the next gum.
        gum = null;
    }
    #endregion
}
