/*
 * Passes the door's closed moment on to OnDoorClosed subscribers through the private DoorClosed
 * method, doing nothing when no one has subscribed.
 */
using UnityEngine;

public class ChocolateSprinkleDoor : MonoBehaviour {
    public System.Action OnDoorClosed;

    #region Animations
    private void DoorClosed()
    {
        OnDoorClosed?.Invoke();
    }
    #endregion
}
