/*
 * Hands the shared bumpDistance and force, and itself, to every listed round bumper in Awake.
 */
using UnityEngine;

public class ChewinggumRoundBumperManager : MonoBehaviour {
   
    [SerializeField]
    private ChewinggumRoundBumper[] roundBumpers;
    [SerializeField]
    private float bumpDistance;
    [SerializeField]
    private float force;

    private void Awake()
    {

        foreach (ChewinggumRoundBumper bumper in roundBumpers)
        {
            bumper.Initialise(this, bumpDistance, force);
        }
    }

}
