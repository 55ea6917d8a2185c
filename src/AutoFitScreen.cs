/*
 * Places this object at a given viewport position of a camera while keeping its depth; Awake does
 * it once with the serialized position, and FitScreen can repeat it.
 */
using UnityEngine;

public class AutoFitScreen : MonoBehaviour
{

    [SerializeField]
    Vector2 positionInView;
    [SerializeField]
    Camera overrideCamera;

	void Awake () {
        FitScreen();

	}

    /// <summary>
    /// Puts this object in the view port.
    /// </summary>
    /// <param name="viewPosition">See values explained in the Camera.ViewportToWorldPoint() help</param>
    public void FitScreen(Vector2? viewPosition = null)
    {
        Camera camera = Camera.main;
        
        if(viewPosition.HasValue == false)
            viewPosition = positionInView;
            
        // The override camera wins; otherwise the object tagged MainCamera is used.
        if(overrideCamera != null)
        {
            camera = overrideCamera;
        }
        else
        {
            GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
            camera = mainCamera != null ? mainCamera.GetComponent<Camera>() : null;
        }
            

        if (camera != null)
        {
            // Keeps the current viewport z so only x and y move; (0.5, 0.5) centres the object at
            // its present distance.
            Vector3 viewPos = new Vector3(viewPosition.Value.x, viewPosition.Value.y, camera.WorldToViewportPoint(transform.position).z);
            transform.position = camera.ViewportToWorldPoint(viewPos);
        }
        else
        {
            Debug.Log("AutoFitScreen: no camera found");
        }
    }
}
