/*
 * Spawns one candy prefab at its own stored position whenever any key or mouse button is pressed.
 */
using UnityEngine;

public class DrainCandySpawn : MonoBehaviour
{
    public GameObject candyPrefab;

    private void Start()
    {
    }

    private void Update()
    {
        if(Input.anyKeyDown)
        {
            Instantiate(candyPrefab);
        }
    }
}
