/*
 * Passes the drag and drag-stop notifications of a DPDragRotate on the same object on as its own
 * parameterless events, so listeners only need this component.
 */
using UnityEngine;
using ZenvoRix;

public class JuicerHandle : MonoBehaviour {
    public delegate void DragRotateHandler();

    public event DragRotateHandler OnDragRotate; //드래그 할 때.
    public event DragRotateHandler OnDragRotateStop; //드래그 멈출 때.

    DPDragRotate dragRotate;

    void Start() {
        dragRotate = GetComponent<DPDragRotate>();
        // Without that component, neither event is ever raised.
        if(dragRotate != null) {
            dragRotate.OnDrag += HandleOnDragMove;
            dragRotate.OnDragStop += HandleOnDragStopMove;
        }
    }

    void HandleOnDragStopMove(DPDragRotate dragRotate) {
        if(OnDragRotateStop != null)
        OnDragRotateStop();
    }

    void HandleOnDragMove(DPDragRotate dragRotate) {
        if(OnDragRotate != null)
        OnDragRotate();
    }
}
