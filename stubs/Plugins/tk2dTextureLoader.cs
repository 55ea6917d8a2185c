// Stand-in for the 2D Toolkit atlas loader (tk2dTextureLoader), a third-party plug-in: it stands in a scene
// and loads that scene's sprite atlases. Nothing is loaded here; the loader counts as done once it has run
// its first frame.
using UnityEngine;

public class tk2dTextureLoader : MonoBehaviour
{
    private bool doneLoading;

    private void Start() => doneLoading = true;

    public bool isDoneLoading() => doneLoading;
}
