/*
 * Activates one shape object, hides the rest and returns the active one. Cube maps to element 0,
 * Heart to 1 and any other WinegumShape to 2, so the list needs at least three entries in that
 * order.
 */
using UnityEngine;
using System.Collections.Generic;

public class WinegumShapeHolder : MonoBehaviour
{
    public List<GameObject> shapes;
    WinegumShape currentShape;

    public GameObject ChangeShape(WinegumShape shape)
    {
        currentShape = shape;
        for (int i = 0; i < shapes.Count; i++)
        {
            shapes[i].SetActive(false);
        }
        switch (currentShape)
        {
            case WinegumShape.Cube:
                shapes[0].SetActive(true);
                return shapes[0];
            case WinegumShape.Heart:
                shapes[1].SetActive(true);
                return shapes[1];
            default:
                shapes[2].SetActive(true);
                return shapes[2];
        }
    }
}
