/*
 * Gives a block a fixed colour that other objects can read.
 */
using UnityEngine;

public class Jelly : MonoBehaviour
{
    [SerializeField]
    private JellyColour colour;

    public JellyColour GetColour()
    {
        return colour;
    }
}
