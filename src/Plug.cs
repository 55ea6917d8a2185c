/*
 * A draggable plug that snaps into a socket. When a drag ends, a ray from the main camera through
 * the last touch point is tested against PlugDetector within 200 units. A hit locks the plug and
 * tweens it onto the detector over 0.3 s, then raises onPlugOn. Reset returns it to where it stood
 * in Start.
 */
using UnityEngine;
using ZenvoRix;
using DG.Tweening;

public class Plug : MonoBehaviour {
    public delegate void PlugEventHandler();

    public event PlugEventHandler onPlugOn;

    [SerializeField] Collider PlugDetector;

    DPDragOnPlane drag;
    Transform thisTransform;
    Vector3 startPosition;

    void Start() {
        drag = GetComponent<DPDragOnPlane>();
        drag.OnDragStop += HandleOnDragStop;
        thisTransform = GetComponent<Transform>();
        // Recorded once, so Reset always returns the plug to its position when the scene started.
        startPosition = thisTransform.position;
    }

    void HandleOnDragStop(DPDrag drag) {
        Ray ray = Camera.main.ScreenPointToRay(drag.currentTouch.touchPosition);
        RaycastHit hit;

        // On a miss, the plug stays where it was dropped and can be dragged again.
        if(PlugDetector.Raycast(ray, out hit, 200f)) {
            LockPlugOnDetector();
        }
    }

    public void Reset() {
        thisTransform.position = startPosition;
        drag.enabled = true;
        drag.GetComponent<Collider>().enabled = true;
    }

    void LockPlugOnDetector() {
        // Turning off dragging and the collider keeps the plug from being grabbed while it is
        // locked.
        drag.enabled = false;
        drag.GetComponent<Collider>().enabled = false;
        transform.DOMove(PlugDetector.GetComponent<Transform>().position, 0.3f).OnComplete(delegate {
            if(onPlugOn != null) {
                onPlugOn();
            }
        });
    }
}
