/*
 * Gives every listed renderer the same material and steps through the list every six seconds,
 * wrapping at the end; matInt picks the first one shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoMaterialSwap : MonoBehaviour
{
    public List<Material> materials;
    public List<Renderer> cubes;

    public int matInt;

    private void Awake()
    {
        SycleMaterial();
    }
  

    void SycleMaterial()
    {
        for (int i = 0; i < cubes.Count; i++)
        {
            cubes[i].material = materials[matInt];
        }

        matInt++;
        if (matInt >= materials.Count)
        {
            matInt = 0;
        }
        // The method reschedules itself to keep the cycle going; with 3 materials matInt runs 0,
        // 1, 2, 0.
        Invoke("SycleMaterial", 6);
    }
}
