/*
 * Adds a horizontal kick and a quick punch of the visual on top of a ChewinggumBumper's push.
 * Initialise has to be called before the bumper responds, because it caches the positions and the
 * force and subscribes to OnBumped.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(ChewinggumBumper))]
[SelectionBase]
public class ChewinggumRoundBumper : MonoBehaviour
{
    [SerializeField]
    private Transform visual;

    private Transform _transform; 

    private Vector3 visualOffPosition;
    private Vector3 visualOnPosition;

    private ChewinggumRoundBumperManager manager;
    private Vector3 force;
    

    public void Initialise(ChewinggumRoundBumperManager _manager, float bumpDistance, float _force)
    {
        manager = _manager;
        _transform = GetComponent<Transform>();
        visualOffPosition = visual.position;
        // Both positions are captured in world space at initialisation, so the visual animates
        // between those two points.
        visualOnPosition = visualOffPosition + _transform.forward * bumpDistance;
        // The stored impulse points along the bumper's forward direction.
        force = _transform.forward.CopyChangeY(0) * _force;

        GetComponent<ChewinggumBumper>().OnBumped += OnBumped;
    }

    private void OnBumped(Chewinggum gum)
    {
        // Runs before ChewinggumBumper adds its own contact impulse, so both impulses apply in the
        // same step.
        gum.MyRigidbody.AddForce(force, ForceMode.Impulse);
        MoveVisual();
        ChewinggumSounds.Play("BallBounceOrange");
    }

    public void MoveVisual()
    {
        // Out in 0.05s and back in 0.05s, a 0.1s punch.
        visual.DOMove(visualOnPosition, .05f).OnComplete(() => visual.DOMove(visualOffPosition, .05f));
    }

    private void OnDestroy()
    {
        GetComponent<ChewinggumBumper>().OnBumped -= OnBumped;
    }
}
