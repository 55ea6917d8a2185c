/*
 * On Awake, gives every listed rail track the same start colour.
 */
using UnityEngine;

public class ChewinggumRailManager : MonoBehaviour
{
    [SerializeField]
    private ChewinggumRailTrack[] tracks;
    [SerializeField]
    private Color startColour;

    #region Init
    void Awake()
    {
        foreach (ChewinggumRailTrack track in tracks)
        {
            track.Initialise(startColour);
        }
    }
    #endregion
}
