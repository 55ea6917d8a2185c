/*
 * Adds nothing to UnityButton; it only gives the close button its own component type.
 */
using UnityEngine;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class CloseButton : UnityButton
    {
    }
}
