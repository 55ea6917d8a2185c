using UnityEngine;

/// <summary>
/// A machine's water surface: switched on, its collider holds up what floats on it and its look shows;
/// switched off, both are gone.
/// </summary>
public class Water : MonoBehaviour
{
    public void Enable()
    {
        Switch(true);
    }

    public void Disable()
    {
        Switch(false);
    }

    void Switch(bool on)
    {
        foreach (Collider c in GetComponents<Collider>())
        {
            c.enabled = on;
        }
        foreach (Renderer r in GetComponents<Renderer>())
        {
            r.enabled = on;
        }
    }
}
