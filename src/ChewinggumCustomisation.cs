/*
 * Switches every collider in its serialized list on or off together through Enable and Disable; an
 * empty list makes both calls do nothing.
 */
using UnityEngine;

public class ChewinggumCustomisation : MonoBehaviour
{
    [SerializeField]
    private Collider[] colliders;

    #region Interface
    public void Enable()
    {
        foreach (Collider col in colliders)
        {
            col.enabled = true;
        }
    }

    public void Disable()
    {
        foreach (Collider col in colliders)
        {
            col.enabled = false;
        }
    }
    #endregion
}
