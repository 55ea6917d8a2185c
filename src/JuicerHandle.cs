using UnityEngine;

public class JuicerHandle : MonoBehaviour {
    public delegate void DragRotateHandler();

    public event DragRotateHandler OnDragRotate; //드래그 할 때.
    public event DragRotateHandler OnDragRotateStop; //드래그 멈출 때.

    DragRotate dragRotate;

    void Start() {
        dragRotate = GetComponent<DragRotate>();
        if(dragRotate != null) {
            dragRotate.OnDragMove += HandleOnDragMove;
            dragRotate.OnDragStopMove += HandleOnDragStopMove;
        }
    }

    void HandleOnDragStopMove(DragRotate dragRotate) {
        if(OnDragRotateStop != null)
        OnDragRotateStop();
    }

    void HandleOnDragMove(DragRotate dragRotate) {
        if(OnDragRotate != null)
        OnDragRotate();
    }
}
