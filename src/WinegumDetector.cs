/*
 * Turns trigger entry and exit of any collider with a ShapeObject into events that carry the
 * Winegum on that collider's parent. The shape's collider must therefore sit directly under its
 * winegum.
 */
using UnityEngine;

public class WinegumDetector : MonoBehaviour {

    public delegate void WinegumDetectEvent(Winegum winegum);

    public event WinegumDetectEvent OnWinegumDetected;
    public event WinegumDetectEvent OnWinegumRelease;

    void OnTriggerEnter(Collider col)
    {
        if(col.GetComponent<ShapeObject>()!=null)
        {
            if (OnWinegumDetected != null)
                OnWinegumDetected(col.transform.parent.GetComponent<Winegum>());
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.GetComponent<ShapeObject>() != null)
        {
            if (OnWinegumRelease != null)
                OnWinegumRelease(col.transform.parent.GetComponent<Winegum>());
        }
    }
}
