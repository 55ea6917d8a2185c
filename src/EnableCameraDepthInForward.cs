/*
 * Turns on the camera's depth texture at start only when it has none, leaving any mode already set
 * untouched.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour 
{

    public EnableCameraDepthInForward()
    {

    }

    void Start()
    {
        Set();
    }

    void Set()
    {
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
        {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
    }


}
