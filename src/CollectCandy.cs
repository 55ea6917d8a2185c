/*
 * Finds a TubeInResultScreen among its children on Start and keeps it in tube.
 */
using UnityEngine;

public class CollectCandy : MonoBehaviour {

    public enum CandyType {
        Sphere,
        Cube,
        Cylinder
    }

    private TubeInResultScreen tube;

    void Start() {
        tube = GetComponentInChildren<TubeInResultScreen>();
    }

    public void SimulateCandyFall() {

    }
}
