/*
 * Slides the car along its local X axis to one of three marker points with a 0.8 second OutCubic
 * tween, leaving Y and Z unchanged.
 */
using UnityEngine;
using DG.Tweening;

public class TableCar : MonoBehaviour
{
    [SerializeField] Transform centrePoint, rightPoint, leftPoint;
    Transform _transform;
    /// <summary>
    /// Looks up the Transform on first access and caches it for later calls.
    /// </summary>
    public Transform MyTransform
    {
        get
        {
            if(_transform == null)
            {
                _transform = GetComponent<Transform>();
            }
            return _transform;
        }
    }

    public void MoveToLeftPoint()
    {
        MyTransform.DOLocalMoveX(leftPoint.localPosition.x,0.8f).SetEase(Ease.OutCubic);
    }

    public void MoveToRightPoint()
    {
        MyTransform.DOLocalMoveX(rightPoint.localPosition.x, 0.8f).SetEase(Ease.OutCubic);
    }

    public void MoveToCentrePoint()
    {
        MyTransform.DOLocalMoveX(centrePoint.localPosition.x, 0.8f).SetEase(Ease.OutCubic);
    }
}
