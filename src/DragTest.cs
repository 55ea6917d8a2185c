/*
 * Saves the starting local positions of this object and its DPDragOnPlane child, tweens this
 * object to the world origin and then enables dragging, and Reset restores both positions with
 * dragging off.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;
using DG.Tweening;
using ZenvoRix;

public class DragTest:MonoBehaviour 
{
  Transform thisTrans;
  Vector3 startPosition;
  Vector3 cubeStartPosition;
  Transform cubeTrans;
  DPDragOnPlane cubeDrag;

  void Start() {
    thisTrans= GetComponent<Transform>();
    startPosition= thisTrans.localPosition;

    cubeDrag= GetComponentInChildren<DPDragOnPlane>();
    cubeTrans= cubeDrag.GetComponent<Transform>();
    cubeStartPosition= cubeTrans.localPosition;
  }

  void Update() {
  }

  public void Move() {
    // Enabling waits for OnComplete, so dragging stays off during the two-second move.
    this.transform.DOMove(Vector3.zero, 2).OnComplete(()=> {
      cubeDrag.RefreshDragPlane();
      cubeDrag.enabled= true;
    });
  }

  public void Reset() {
    thisTrans.localPosition= startPosition;
    cubeDrag.enabled= false;
    cubeTrans.localPosition= cubeStartPosition;
  }
}
