/*
 * Draws on-screen buttons that move and turn the assigned camera while they are held. The buttons
 * form three groups, each with its own speed: moves along world axes scaled by frame time, turns
 * around world axes, and steps along the camera's facing.
 */
using UnityEngine;

public class VideoTest : MonoBehaviour {

    [SerializeField]
    Camera mainCamera;

    void OnGUI()
    {
        // Each true result moves Time.deltaTime times speed, so a deltaTime of 0.02 gives 0.04
        // units.
        float speed = 2.0f;

        // The else-if chain lets only one button in a group act per call.
        if (GUI.RepeatButton(new Rect(0, 200, 80, 50), "Left"))
        {
            mainCamera.transform.position += (Time.deltaTime * speed * Vector3.left);
        }
        else if (GUI.RepeatButton(new Rect(90, 200, 80, 50), "Right"))
        {
            mainCamera.transform.position += (Time.deltaTime * speed * Vector3.right);
        }
        else if (GUI.RepeatButton(new Rect(45, 140, 80, 50), "Up"))
        {
            mainCamera.transform.position += (Time.deltaTime * speed * Vector3.up);
        }
        else if (GUI.RepeatButton(new Rect(45, 260, 80, 50), "Down"))
        {
            mainCamera.transform.position += (Time.deltaTime * speed * Vector3.down);
        }
        
        // Turning reuses speed at 0.2, giving an angle of deltaTime times 0.2, so 0.02 gives
        // 0.004. A negative angle turns the other way.
        speed = 0.2f;

        if (GUI.RepeatButton(new Rect(0, 400, 80, 50), "Left Rotate"))
        {
            mainCamera.transform.RotateAround(Vector3.up, -Time.deltaTime * speed);
        }
        else if (GUI.RepeatButton(new Rect(90, 400, 80, 50), "Right Rotate"))
        {
            mainCamera.transform.RotateAround(Vector3.up, Time.deltaTime * speed);
        }
        else if (GUI.RepeatButton(new Rect(45, 340, 80, 50), "Up Rotate"))
        {
            mainCamera.transform.RotateAround(Vector3.right, -Time.deltaTime * speed);
        }
        else if (GUI.RepeatButton(new Rect(45, 460, 80, 50), "Down Rotate"))
        {
            mainCamera.transform.RotateAround(Vector3.right, Time.deltaTime * speed);
        }
    

        // Forward and Backward ignore frame time. Each true result steps 0.1 units along the
        // camera's current facing.
        speed = 0.1f;

        if (GUI.RepeatButton(new Rect(0, 520, 80, 50), "Forward"))
        {
            mainCamera.transform.position += mainCamera.transform.forward * speed;
        }
        else if (GUI.RepeatButton(new Rect(90, 520, 80, 50), "Backward"))
        {
            mainCamera.transform.position += mainCamera.transform.forward * -speed;
        }
    }


}
