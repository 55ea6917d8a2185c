/*
 * Component that holds a serialized hand model transform.
 */
using DG.Tweening;
using UnityEngine;

public class HandToGetWinegum : MonoBehaviour
{
    [SerializeField]
    private Transform handModel;

    public void GetWinegum()
    {

    }
}
