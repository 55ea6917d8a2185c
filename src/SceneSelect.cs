/*
 * Initializes remote settings first, because the event flag decides which startup scene loads by
 * enum name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Unity Scenes
/// </summary>
public class SceneSelect : MonoBehaviour {

    void Start() {
        DPRemoteSettings.Initialize();
        SceneManager.LoadScene((DPRemoteSettings.IsHalloweenEventEnabled ? SceneType.Startup_Halloween : SceneType.Startup_Default).ToString());
    }
}
