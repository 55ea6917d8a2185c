using UnityEngine;

/// <summary>
/// make the deskplane slightly larger than screen
/// </summary>
public class ResultScreenDesk : MonoBehaviour {

    [SerializeField]
    private ZenvoRix.DPPlaneController plane;

    void Start() {
        AdjustScreenSize();
    }

    private void AdjustScreenSize() {
        if (plane != null) {
            plane.width = plane.height * Screen.width / Screen.height * 1.1f;
        }
    }
}
