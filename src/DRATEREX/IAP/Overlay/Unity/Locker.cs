/*
 * Opens the DPParentsLockManager gate with the age-verification callback wrapped as a
 * UnityAction<bool>. ForceClose dismisses the gate through the same manager.
 */
using DRATEREX.IAP.Overlay.UI;
using DPParentsLock;
using JetBrains.Annotations;

namespace DRATEREX.IAP.Overlay.Unity
{
    [UsedImplicitly]
    public class Locker : ILocker
    {
        public void OpenUnlockable(System.Action<bool> onAgeVerificationResult)
        {
            var unityAction = new UnityEngine.Events.UnityAction<bool>(onAgeVerificationResult);
            DPParentsLockManager.Show(unityAction, false, false);
        }

        public void ForceClose()
        {
            DPParentsLockManager.ForceClose();
        }
    }
}
